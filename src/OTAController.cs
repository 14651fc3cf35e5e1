/*
 * Runs an over-the-air firmware update through the OTAPlugin singleton. EnableOTAUpdate enables
 * the component and picks the flash file and firmware name from what ToyBLE reports;
 * ScanAndUpdateController then puts the controller into boot mode and starts a device scan. Update
 * polls the plugin state every frame: it retries the scan when no device is found, checks the
 * firmware version, shows progress and sets the finished or failed flag that callers read through
 * IsFinished and DidFinishSuccesfully. With UsingUI off, text goes to the log and the UI fields
 * are not touched.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OTAController : MonoBehaviour
{
    // error codes for returns at top level function calls
    const int ErrorCode_none = 0;
    /// <summary>
    /// Compared against OTAPlugin.GetErrorCode after a scan finishes.
    /// </summary>
    const int ErrorCode_deviceNotFound = 1;

    // Values controlled by the outer class.
    public bool UsingUI = false;
    public Text outputText;
    public Text amountCompleteText;
    public Image percentBar;
    public Text batteryText;
    public Text deviceInfoText;
    public Button updateButton;

    // current state of the update
    OTAPluginState state;

    // used to know if the plugin state likely changed
    OTAPluginState PluginOldState;

    //Whether the update has finished
    bool FinishedUpdate = false;
    bool FailedUpdate = false;
    /// <summary>
    /// Progress as a fraction from 0 to 1; it only rises during one update run.
    /// </summary>
    float UpdatePercentDone = 0;


    string baseFlashFileName = BRIDAVIKFirmwareFilename.Name;
    /// <summary>
    /// Appended to the base name: bootloader updates flash the base name plus "_bl", application
    /// updates plus "_app".
    /// </summary>
    string BootLoaderExt = "_bl";
    string FirmwareExt = "_app";

    public void EnableOTAUpdate()
    {
        enabled = true;

        ResetState();
        EnableButtons(false);

        OTAPlugin.Instance.InitPlugin();
        OTAPlugin.Instance.SetFirmwarePath(Application.persistentDataPath+"/");

        string currentFirmwareName = string.Empty;
        string flashFileName = string.Empty;
        
        // A bootloader update takes priority over a firmware update; if neither is available both
        // names stay empty.
        if(Singleton<ToyBLE>.Instance.IsBootloaderUpdateAvailable())
        {
            currentFirmwareName = OTAFirmwareVersionInfo.Bootloader;
            flashFileName = baseFlashFileName + BootLoaderExt;
        }
        else if (Singleton<ToyBLE>.Instance.IsFirmwareUpdateAvailable())
        {
            byte GameID = Singleton<ToyBLE>.Instance.GetGameID();
            // A controller with the universal game ID gets the BothFirmware name, any other ID the
            // game-specific one.
            if(GameID == BluetoothInterfaceCodes.UNIVERSAL_CODE)
                currentFirmwareName = OTAFirmwareVersionInfo.BothFirmware;
            else
                currentFirmwareName = OTAFirmwareVersionInfo.GameSpecificFirmware;

            flashFileName = baseFlashFileName + FirmwareExt;
        }
        Debug.Log("EnableOTAUpdate, Game ID: " + Singleton<ToyBLE>.Instance.GetGameID() + " flashFileName: " + flashFileName + " OriginalFirmwareName: "  + currentFirmwareName );
        FailedUpdate = false;
        FinishedUpdate = false;
        OTAPlugin.Instance.SetFirmwareFileName(flashFileName, currentFirmwareName);

        UpdatePercentDone = 0f;
    }

    void SetDeviceInfoText(string DeviceInfoText)
    {
        if (UsingUI)
        {
            deviceInfoText.text = DeviceInfoText;
        }
        else
        {
            Debug.Log("SetDeviceInfoText: " + DeviceInfoText);
        }
    }

    void SetOutputText(string OutputText)
    {
        if (UsingUI)
        {
            outputText.text = OutputText;
        }
        else
        {
            Debug.Log("SetOutputText: " + OutputText);
        }
    }

    public bool IsFinished()
    {
        return FinishedUpdate || FailedUpdate;
    }

    public bool DidFinishSuccesfully()
    {
        return FinishedUpdate;
    }
    // Update is called once per frame
    void Update()
    {
        OTAPluginState pluginState = (OTAPluginState)OTAPlugin.Instance.GetState();

        if(pluginState != PluginOldState)
        {
            PluginOldState = pluginState;
            Debug.Log("========>>>>>>state changed to " + pluginState.ToString());

            // Failure is recorded once, on the frame the plugin enters the error state.
            if(PluginOldState == OTAPluginState.State_error)
            {
                FailedUpdate = true;
                Debug.Log("OTAPlugin state changed to error. Code:" + OTAPlugin.Instance.GetErrorCode() + " String: " + OTAPlugin.Instance.GetErrorString());
            }
        }

        switch (pluginState)
        {
            // Both scan states show the device found so far; only the finished state decides what
            // happens next.
            case OTAPluginState.State_scanForDevicesInProgress:
            case OTAPluginState.State_scanForDevicesFinished:
                    string devName = OTAPlugin.Instance.GetDeviceName();
                    if (UsingUI && !devName.Equals(string.Empty))
                    {
                        SetDeviceInfoText("Found Device: " + OTAPlugin.Instance.GetDeviceName() + " - " + OTAPlugin.Instance.GetDeviceHardwareAddress());
                    }

                // See if we can stop searching for devices
                    if (pluginState == OTAPluginState.State_scanForDevicesFinished)
                    {
                        // No device: the buttons are re-enabled and the scan is retried through
                        // ScanAndUpdateController, which waits 3 seconds before scanning again.
                        if (OTAPlugin.Instance.GetErrorCode() == ErrorCode_deviceNotFound)
                        {
                            SetOutputText("No valid device was found.");
                            OTAPlugin.Instance.ResetErrorCode();
                            SetDeviceInfoText(string.Empty);
                            EnableButtons(true);
                            //Try again
                            ScanAndUpdateController();
                        }
                        else
                        {
                            // A failed version check marks the update failed without flashing.
                            if (!OTAPlugin.Instance.CheckFirmwareVersion(baseFlashFileName))
                            {
                                FailedUpdate = true;
                                SetOutputText("Firmware version wrong.");
                                OTAPlugin.Instance.ResetErrorCode();
                                EnableButtons(true);
							}
                            else
                            {
                                SetOutputText("Firmware can be updated, starting");
                                state = OTAPluginState.State_firmwareUpdateStart;
                            }
                        }
                    }
                break;

            case OTAPluginState.State_firmwareUpdateStart:
				UpdatePercentFinished ();
				break;

			case OTAPluginState.State_firmwareUpdateInProgress:
				UpdatePercentFinished ();
				break;

			case OTAPluginState.State_firmwareUpdateFinished:
				// The plugin stays in the finished state across frames, so this guard runs the
				// completion work once.
				if (!FinishedUpdate)
				{
					FinishedUpdate = true;
					SetOutputText("Firmware update complete");
					EnableButtons(true);
					OTAPlugin.Instance.ResetErrorCode();

                    if (UsingUI)
                    {
                        percentBar.fillAmount = 0;
                    }
				}
                break;

            default:
                {
                    // Nothing
                    break;
                }
        }
    }

    void UpdatePercentFinished()
	{
		float amountDone = OTAPlugin.Instance.GetPercentDone();
		// Lower readings are ignored, so the bar never moves backward; e.g. 0.427 shows as "42%"
		// after Floor(42.7).
		if (amountDone > UpdatePercentDone)
		{
			UpdatePercentDone = amountDone;
			if (UsingUI)
			{
				amountCompleteText.text = Mathf.Floor(UpdatePercentDone*100) + "%";
				percentBar.fillAmount = UpdatePercentDone;
			}
		}
	}

    /// <summary>
    /// Clears the plugin error code and device text and sets the progress label to 0%, but leaves
    /// UpdatePercentDone as is.
    /// </summary>
    void ResetState()
    {
        OTAPlugin.Instance.ResetErrorCode();
        SetDeviceInfoText(string.Empty);
        state = OTAPluginState.State_doNothing;
        if (UsingUI)
        {
            amountCompleteText.text = "0" + "%";
        }
    }

    /// <summary>
    /// The parameter shadows the component's enabled property, so this only changes the button.
    /// </summary>
    void EnableButtons(bool enabled = true)
    {
        if (UsingUI)
        {
            updateButton.interactable = enabled;
        }
    }

    public void ScanAndUpdateController()
    {
        StartCoroutine(ScanAndUpdateRoutine());
	}

    /// <summary>
    /// Waits 1 second, switches the controller to boot mode, waits 2 more seconds, then clears the
    /// error code and starts the scan that Update watches.
    /// </summary>
    IEnumerator ScanAndUpdateRoutine()
    {
        yield return new WaitForSeconds(1.0f);
        Singleton<ToyBLE>.Instance.SwitchControllerToBootMode();
        yield return new WaitForSeconds(2.0f);


        OTAPlugin.Instance.ResetErrorCode();
        SetOutputText("Scanning for device in DFU Mode");
        state = OTAPluginState.State_scanForDevicesInProgress;
        OTAPlugin.Instance.ScanForDevices(0);

        UpdatePercentDone = 0;
    }

    #region Debug Ui


    /// <summary>
    /// Writes to the plugin's debug text when one is set, and always to the console.
    /// </summary>
    public void Log(string message)
    {
        if (OTAPlugin.Instance.debugText != null)
        {
            OTAPlugin.Instance.debugText.text = message;
        }

        Debug.Log(message);
    }

    #endregion

    public void DisableOTA()
    {
        ResetState();
        // Disabling the component stops Update from polling the plugin.
        enabled = false;
    }
}

#region Extensions

public class OTAFirmwareVersionInfo
{
    /// <summary>
    /// Names passed as the current firmware name to SetFirmwareFileName.
    /// </summary>
    public static string GameSpecificFirmware = "GameFirmware", BothFirmware = "BothFirmware", Bootloader = "Bootloader";
}

#endregion
