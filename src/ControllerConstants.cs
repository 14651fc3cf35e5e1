/// <summary>
/// Constants for device kinds, sensor packet contents, peripheral commands and sensor schemas, each
/// member with an explicit value.
/// </summary>
public enum Device
{
    DEFAULT = 0,
    ALTERGAZE = 1,
    CARDBOARD = 2,
    FREEFLY_VR = 3,
    BRIDAVIK = 4,
    VR_ONE = 5
};

/// <summary>
/// Each member is one bit, so members combine with | and are tested with &amp;; quaternion | gyro
/// is 16 + 128 = 144.
/// </summary>
[System.Flags]
public enum PacketContents
{
    beanacc = (1 << 0),
    temp = (1 << 1),
    battery = (1 << 2),
    counter = (1 << 3),
    quaternion = (1 << 4),
    linearacc = (1 << 5),
    acc = (1 << 6),
    gyro = (1 << 7),
    magnet = (1 << 8),
    data16bit = (1 << 9),
    data8bit = (1 << 10),
    data1bit = (1 << 11)
};

public enum PeripheralCmd
{
    none = 0x0,
    ryan_set_led_states = 0x1,
    ryan_set_status_led = 0x2,
    ryan_vibrate = 0x3,
    ryan_set_sensor_schema = 0x4,
    ryan_mag_enable = 0x5,
    ryan_set_mag_cal = 0x6,
    CONTROLLER_REBOOT_TO_BOOTLOADER = 0x9,
}

public enum PeripheralSchema
{
    none = 0x0,
    ryansaber = 6,
    /// <summary>
    /// An alias with the same value 6, so it compares equal to ryansaber.
    /// </summary>
    default_schema = PeripheralSchema.ryansaber
}
