/*
 * Checks over-the-air controller updates: started from the main menu, retried while the controller
 * is off, run with no screen UI, and with the image chosen from game ID and the linked device.
 * Each test works through Host input and asserts the logged order, the downloaded zip in
 * persistentDataPath and OTAController's finish state.
 */
using System.IO;
using Devices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FirmwareTests
{
    /// <summary>
    /// The expected log line, the saved zip and the controller's firmware version must all carry
    /// this image name.
    /// </summary>
    const string AppImage = "fw_bridavik_01762_pd_15542_dfu_app";

    /// <summary>From the main menu to the firmware screen, then Update chosen (look, secondary).</summary>
    static void ChooseUpdate()
    {
        Host.Start();
        // Lines go to Host.Input one at a time; the first look and secondary press open the
        // firmware screen, the second choose Update.
        foreach (string line in new[] { "wait 5", "look 0 22", "wait 1", "press secondary", "wait 0.2", "release secondary", "wait 3", "look 0 0", "wait 1", "press secondary", "wait 0.2", "release secondary" })
        {
            Host.Input(line);
        }
    }

    [Fact]
    public void TheControllerIsUpdatedOverTheAirFromTheMainMenu()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                ChooseUpdate();
                Host.Input("wait 15");

                // Progress runs 0%, boot mode, scan, device found, 50%, firmware written, then
                // complete.
                Play.InOrder("[scene] FirmwareUpdate loaded", "[ui] AmountCompleteText: 0%", "[controller] boot mode", "[ui] OutputText: Scanning for device in DFU Mode",
                    "[ota] found BRIDAVIK_B1", "[ui] OutputText: Firmware can be updated, starting", "[ui] AmountCompleteText: 50%",
                    "[controller] firmware " + AppImage, "[ui] OutputText: Firmware update complete");
                Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, AppImage + ".zip")));
                Assert.Equal(AppImage, BridavikController.Instance.firmwareVersion);
                Assert.True(Object.FindObjectOfType<OTAController>().DidFinishSuccesfully());
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void WithTheControllerOffNoDeviceIsFoundAndTheScanIsTriedAgain()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                ChooseUpdate();
                // Disconnected before the scan runs, so the first scan finds nothing.
                Host.Input("disconnect");
                Host.Input("wait 13");

                // A failed scan reports error 1 and the no-device text, then a new scan starts.
                Play.InOrder("[ota] scanning", "[ota] error 1 device not found", "[ui] OutputText: No valid device was found.", "[ui] OutputText: Scanning for device in DFU Mode", "[ota] scanning");
                Assert.DoesNotContain("[controller] boot mode", Debug.Lines);
                Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("[ui] DeviceInfoText: Found Device"));
                // The update is not finished while the device stays missing.
                Assert.False(Object.FindObjectOfType<OTAController>().IsFinished());

                // Switched on again, the next try finds it and updates it.
                Host.Input("connect");
                Host.Input("wait 25");
                Play.InOrder("[ui] OutputText: No valid device was found.", "[controller] boot mode", "[ota] found BRIDAVIK_B1", "[ui] OutputText: Firmware update complete");
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void WithoutItsUITheUpdateIsToldInTheLog()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");
                SceneManager.LoadScene(FirmwareScene.Name);
                Host.Input("wait 1");
                // The controller is added to a plain object with no UI, so its output appears as
                // SetOutputText log lines.
                OTAController ota = Editor.Object("PlainOTAController").AddComponent<OTAController>();

                // EnableOTAUpdate chooses the image first; ScanAndUpdateController then runs the
                // update with it.
                ota.EnableOTAUpdate();
                ota.ScanAndUpdateController();
                Host.Input("wait 15");
                Play.InOrder("[log] SetOutputText: Scanning for device in DFU Mode", "[ota] found BRIDAVIK_B1", "[log] SetOutputText: Firmware update complete");
                Assert.True(ota.DidFinishSuccesfully());
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TheImageIsChosenByTheBootloaderAndTheGameId()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // The game ID is set before the scene loads, so the first image choice already
                // uses it.
                BridavikController.Instance.gameId = 0x02;
                Host.Input("wait 5");
                SceneManager.LoadScene(FirmwareScene.Name);
                Host.Input("wait 1");
                OTAController ota = Object.FindObjectOfType<OTAController>();

                ota.EnableOTAUpdate();
                // Game ID 2 chooses the app image, with BothFirmware as the original firmware
                // name.
                Assert.Contains("[log] EnableOTAUpdate, Game ID: 2 flashFileName: " + AppImage + " OriginalFirmwareName: BothFirmware", Debug.Lines);

                // Linked to an old bootloader, its own image comes first.
                Editor.Set(Singleton<ToyBLE>.Instance, "last_ble_device_name", "BRIDAVIK_BL");
                // Calling EnableOTAUpdate again redoes the choice with the new device name.
                ota.EnableOTAUpdate();
                Assert.Contains("[log] SetFirmwareFileName, read from: Bootloader", Debug.Lines);
                // The bootloader's own image is downloaded to persistentDataPath.
                Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "fw_bridavik_01762_pd_15542_dfu_bl.zip")));
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
