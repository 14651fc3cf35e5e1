using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "FirmwareUpdate": the controller's firmware update screen, the OTA plugin's bridge and the
/// OTAController with the UI it drives. Choosing Update (look, secondary) picks and writes the
/// image, reboots the controller into its bootloader and updates it over the air.
/// </summary>
public static class FirmwareScene
{
    public const string Name = "FirmwareUpdate";

    public static void Build()
    {
        // MainMenu fades the screen in once the (empty) scene list has loaded, as on the main menu.
        MultiSceneLoader loader = Editor.Object("MultiSceneLoader").AddComponent<MultiSceneLoader>();
        loader.SceneList = Editor.Asset<BriveLor.BuildSceneList>("FirmwareUpdateScenes");
        GameObject camera = Editor.Object("FirmwareCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        Editor.Set(Editor.Object("FirmwareMenu").AddComponent<MainMenu>(), "MainMenuCamera", camera);

        GameObject screen = Editor.Object("FirmwareUpdateScreen", (Transform)null, new Vector3(0f, 1.6f, 3f));
        Text battery = Editor.Text("BatteryText", screen.transform);
        OTAPlugin plugin = Editor.Object("OTAPlugin").AddComponent<OTAPlugin>();
        plugin.batteryText = battery;
        plugin.debugText = Editor.Text("DebugText", screen.transform);

        OTAController ota = Editor.Object("OTAController").AddComponent<OTAController>();
        ota.UsingUI = true;
        ota.outputText = Editor.Text("OutputText", screen.transform);
        ota.amountCompleteText = Editor.Text("AmountCompleteText", screen.transform);
        ota.percentBar = Editor.Object("PercentBar", screen).AddComponent<Image>();
        ota.percentBar.fillAmount = 0f;
        ota.batteryText = battery;
        ota.deviceInfoText = Editor.Text("DeviceInfoText", screen.transform);

        GameObject update = MainMenuScene.Item("UpdateButton", screen, Vector3.zero, true, true);
        ota.updateButton = update.AddComponent<Button>();
        SelectableUIObject press = update.GetComponent<SelectableUIObject>();
        Editor.On(press, "OnSecondaryInputPressedEvent", ota.EnableOTAUpdate);
        Editor.On(press, "OnSecondaryInputPressedEvent", ota.ScanAndUpdateController);
        // Off until EnableOTAUpdate turns it on.
        ota.enabled = false;
    }

    /// <summary>The main menu's item that opens this screen.</summary>
    internal static GameObject MenuItem(GameObject screen, MainMenu menu)
    {
        GameObject item = MainMenuScene.Item("FirmwareUpdate", screen, new Vector3(0f, -1.2f, 0f), true, true);
        Editor.On(item.GetComponent<SelectableUIObject>(), "OnSecondaryInputPressedEvent", () => menu.LoadScene(Name));
        return item;
    }
}
