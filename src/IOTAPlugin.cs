using UnityEngine;

/// <summary>
/// Each bool call reports only that the request was sent. Results come later through GetState,
/// GetPercentDone and the error calls.
/// </summary>
internal interface IOTAPlugin
{
    // Function returns bool if call was sent successfully. Not if wwhatever you called for worked.
    bool	InitPlugin();		// Allow app owner to configure plugin

    bool    ScanForDevices(int id); // start scanning for devices.

    /// <summary>
    /// The return value says only that the request was sent. No version string is returned here.
    /// </summary>
    bool	CheckFirmwareVersion(string bleIDfDdevice); // Returns the build version of the firmware on the device as a string. This can then be compated to the string value of the firmware be uploaded
    bool	UpdateFirmware(string bleIDfDdevice, string firmwareFile, int id);

    /// <summary>
    /// Ranges from 0.0 to 1.0. For example, 0.25 means a quarter of the upload is done.
    /// </summary>
    float	GetPercentDone(); // returns how close the firmware upload is to being finished. value is from 0.0 to 1.0.
    string	GetDeviceName(); // returns the human readable name of the device.
    string	GetDeviceHardwareAddress(); // returns the address of the bluetooth device. when OS talks to the BTLE chip, this is the ID it uses.
    /// <summary>
    /// The returned int maps onto OTAPluginState.
    /// </summary>
    int		GetState(); // returns the current state of the OTA plugin. Index from the enum can be found below

    int		GetErrorCode(); // an int that corrisponds to an error in the plugin. More details can be found in GetErrorString(). works like it does in many different languages.
    string	GetErrorString(); // a long error message that tries to describe the issue which raised the error code
    void	ResetErrorCode(); // returns the plugin to a non error state.

    void SetFirmwarePath(string path);
    void SetFirmwareFileName(string theName, string OriginalName);

    string	GetPluginVersion(); // gets the version # of the plugin.
}

// States of the OTA plugin
public enum OTAPluginState
{
    /// <summary>
    /// Values are explicit because GetState returns them as a plain int.
    /// </summary>
    State_doNothing = 0,
    State_scanForDevicesStart = 1,
    State_scanForDevicesInProgress = 2,
    State_scanForDevicesFinished = 3,
    State_firmwareUpdateStart = 4,
    State_firmwareUpdateInProgress = 5,
    State_firmwareUpdateFinished = 6,
    State_deviceDisconnecting = 7,
    State_deviceDisconnected = 8,
    State_error = 9,
}
