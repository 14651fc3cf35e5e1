/*
 * Wraps a Java over-the-air firmware plugin and exposes it to Unity through a static instance.
 * Awake gets the current Android activity from UnityPlayer, builds the Java plugin object with it
 * and calls InitPlugin. The remaining methods forward their arguments to Java methods of the same
 * name and return the results. SetFirmwareFileName also copies firmware bytes from a Resources
 * text asset into persistent storage before it names the file to the plugin. AndroidJavaClass and
 * AndroidJavaObject only work in an Android player.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class OTAPlugin : MonoBehaviour, IOTAPlugin
{
    public Text batteryText;
    public Text debugText;

    /// <summary>
    /// Set in Awake, so the last OTAPlugin to wake replaces any earlier one.
    /// </summary>
    protected static OTAPlugin instance;
    public static OTAPlugin Instance
    {
        get
        {
            return instance;
        }
    }

    AndroidJavaClass javaUnityPlayer;
    private AndroidJavaObject currentActivity;
    private AndroidJavaObject otaPlugin;

    private void Awake()
    {
        Debug.Log("OTAPlugin Awake!");
        instance = this;

        javaUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = javaUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        otaPlugin = new AndroidJavaObject("com.pellato.otaplugin.OTA", currentActivity);
        if (otaPlugin == null)
        {
            Debug.LogError("OTA Plugin is null");
        }
        else
        {
            Debug.Log("OTA Plugin found!");
        }
        // The boolean result of initialization is discarded here, and callers can call InitPlugin
        // again to read it.
        InitPlugin();
    }

    public bool InitPlugin()
    {
        return otaPlugin.Call<bool>("InitPlugin", new object[] { });
    }

    public void SetFirmwarePath(string thePath)
    {
        Debug.Log("SetFirmwarePath: " + thePath);
        thePath = Application.persistentDataPath + "/";
        otaPlugin.Call("SetFirmwarePath", thePath);
    }

    /// <summary>
    /// The file goes to persistentDataPath/&lt;basename&gt;.zip. A basename of "fw" gives
    /// ".../fw.zip".
    /// </summary>
    public void SetFirmwareFileName(string FirmwareBasename, string FirmwareOriginalName)
    {
        Debug.Log("SetFirmwareFileName, read from: " + FirmwareOriginalName);
        TextAsset FirmwareAsset = Resources.Load(FirmwareOriginalName) as TextAsset;
        // The asset must be a TextAsset, because any other loaded type or a missing resource makes
        // this test fail.
        if (FirmwareAsset)
        {
            string storagePath = Application.persistentDataPath + "/" + FirmwareBasename + ".zip";
            System.IO.File.WriteAllBytes(storagePath, FirmwareAsset.bytes);
            Debug.Log("Writing Firmware File To: " + storagePath);
        }
        else
        {
            Debug.Log("Could not find firmware filename: " + FirmwareOriginalName);
        }
        // The plugin is told the basename even when no file was written.
        otaPlugin.Call("SetFirmwareFileName", FirmwareBasename);
    }

    public bool ScanForDevices(int id = 0)
    {
        //NOTE: Must pass 0 if only one device.  Will return device id 0 only
        return otaPlugin.Call<bool>("ScanForDevices", id);
    }

    public bool CheckFirmwareVersion(string bleIDfDdevice)
    {
        return otaPlugin.Call<bool>("CheckFirmwareVersion", bleIDfDdevice);
    }

    public bool UpdateFirmware(string bleIDfDdevice, string firmwareFile, int id = 0)
    {
        //NOTE: Must pass 0 if only one device.  Will only update device id 0
        return otaPlugin.Call<bool>("UpdateFirmware", gameObject.name, bleIDfDdevice, firmwareFile, id);
    }

    public float GetPercentDone()
    {
        return otaPlugin.Call<float>("GetPercentDone");
    }

    public string GetDeviceName()
    {
        return otaPlugin.Call<string>("GetDeviceName");
    }

    public string GetDeviceHardwareAddress()
    {
        return otaPlugin.Call<string>("GetDeviceHardwareAddress");
    }

    /// <summary>
    /// The plugin returns state and error codes as plain ints that are passed through unchanged.
    /// </summary>
    public int GetState()
    {
        return otaPlugin.Call<int>("GetState");
    }

    public int GetErrorCode()
    {
        return otaPlugin.Call<int>("GetErrorCode");
    }

    public string GetErrorString()
    {
        return otaPlugin.Call<string>("GetErrorString");
    }

    public void ResetErrorCode()
    {
        otaPlugin.Call("ResetErrorCode");
    }

    public string GetPluginVersion()
    {
        return otaPlugin.Call<string>("GetPluginVersion");
    }
}
