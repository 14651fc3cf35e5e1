/*
 * Runs a single Unity component that drives one Bluetooth LE controller through
 * BluetoothLEHardwareInterface. Update is a polled state machine that initialises the plugin,
 * scans, picks a device, connects, then writes pending commands and subscribes to the notify
 * characteristic. BleSubscribeDataAction copies each notification into a shared 20-byte buffer,
 * and every getter (orientation, acceleration, buttons, gestures, magnetometer flags, battery,
 * game ID, versions) decodes fields from that buffer according to iSchema. Commands wait in one
 * slot (iCmd, two parameters and bSendCmd), and busy_timeout, set by Update and by the plugin
 * callbacks, pauses the state machine. The connected device's name decides whether it is handled
 * as a bootloader, which changes the game-ID and update checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToyBLE : Singleton<ToyBLE>
{
    /// <summary>
    /// Values are bit positions in the 16-bit gesture words read from bytes 1–4. For example,
    /// GESTURE_STAB is 5, so it tests mask 0x20. ProcessGestureData does not check
    /// GESTURE_NO_MOTION (0) or GESTURE_LIST_END (15).
    /// </summary>
    public enum GestureList
    {
        GESTURE_NO_MOTION = 0,
        GESTURE_SWIPE_UP,
        GESTURE_SWIPE_DOWN,
        GESTURE_SWIPE_LEFT,
        GESTURE_SWIPE_RIGHT,

        GESTURE_STAB,
        GESTURE_HORIZONTAL_SPIN,
        GESTURE_VERTICAL_SPIN,
        GESTURE_RADIAL_HOTSPOT,  // same as BUTTON_ACTION
        GESTURE_THRUSTING_UP,
        GESTURE_SHAKING,
        GESTURE_NO_HOLD_ATTITUDE,
        GESTURE_HOLD_SIDEWAYS_ATTITUDE,
        GESTURE_HOLD_VERTICAL_ATTITUDE,
        GESTURE_HOLD_DOWN_ATTITUDE,
        GESTURE_LIST_END
    };


    /// <summary>
    /// Values are bit positions in the status byte that ProcessMagStatusData copies from buffer
    /// index 18. For example, MAG_SATURATED is 3, so it tests mask 0x08.
    /// </summary>
    public enum MagStatusList
    {
        MAG_ENABLED = 0,    //mag enabled
        MAG_CALIBRATED,     //mag good calibration
        MAG_DATA_OK,        //mag communications good
        MAG_SATURATED,      //Mag values saturated
        MAG_UNUSED_4,
        MAG_UNUSED_5,
        MAG_UNUSED_6,
        MAG_UNUSED_7,
        MAG_STATUS_LIST_END
    }

    /// <summary>
    /// The numbers match the two-bit field that GetBatteryStatus takes from bits 4–5 of byte 0.
    /// </summary>
    public enum BatteryStatus
    {
        BS_CRITICALLY_LOW = 0,
        BS_33_PERCENT = 1,
        BS_66_PERCENT = 2,
        BS_FULL = 3
    }

    public const PeripheralSchema default_schema = PeripheralSchema.ryansaber;

    /// <summary>
    /// Being protected, the constructor cannot be called with new from outside the class hierarchy,
    /// so access goes through the Singleton base's Instance, as IsBootLoaderUpdateAvailable does.
    /// </summary>
    protected ToyBLE() : base() { }

    /// <summary>
    /// Seconds that must pass with no new scan result before Update may connect.
    /// BleScanForPeripheralsWithServicesAction restores this value on every result.
    /// </summary>
    const float SCAN_TIMEOUT = 2.0f;

    /// <summary>
    /// Size of last_ble_characteristics. Longer notifications are cut to this length, and
    /// GetLastCharacteristicsByte throws for any index at or above it.
    /// </summary>
    const uint CHARACTERISTICS_BUFFER_SIZE = 20;

    /// <summary>
    /// Bit masks tested against the byte from GetButtons. The D-pad masks are bits 4–7 (0x10, 0x20,
    /// 0x40, 0x80).
    /// </summary>
    const byte BUTTON_RESET = 1;
    const byte BUTTON_ACTION = 2;
    const byte DPadLeft = 64;
    const byte DPadRight = 128;
    const byte DPadUp = 16;
    const byte DPadDown = 32;

    /// <summary>
    /// Bits 4 and 5 of byte 18, tested by IsMagError. They lie above bits 0–3, which MagStatusList
    /// reads from the same byte.
    /// </summary>
    const byte FLAG_MAGS_DEAD = 16;
    const byte FLAG_MAG_BMM_BAD = 32;

    /// <summary>
    /// Controller name prefixes. They are matched case-insensitively against the start of
    /// advertised names.
    /// </summary>
    static string ble_device_prefixPellaTo = "PellaTo_HC";
    static string ble_device_prefixBRIDAVIK = "BRIDAVIK_Controller";

    /// <summary>
    /// Bootloader advertised names. The scan filter matches them as prefixes, but the
    /// bootloader-mode checks compare last_ble_device_name with them exactly.
    /// </summary>
    static string ble_device_bootLoaderGame = "BRIDAVIK_B1";
    static string ble_device_bootLoaderBoth = "BRIDAVIK_B2";

    static string ble_device_bootLoaderNew = "BRIDAVIK_BX";
    static string ble_device_bootLoaderOld = "BRIDAVIK_BL";

    /// <summary>
    /// Scan filter list. It is filled in Start, joined with '|' for the plugin, and checked by
    /// prefix in CheckBluetoothNameWithWantedDevices. Because it is static, every instance shares
    /// it.
    /// </summary>
    static List<string> wantedDevicesList = new List<string>();
    /// <summary>
    /// Names that IsInNewBootloaderMode treats as new-style bootloaders. The list is also added to
    /// or removed from the scan filter as a group.
    /// </summary>
    static List<string> bootLoaderNewDevices = new List<string> { ble_device_bootLoaderNew, ble_device_bootLoaderGame, ble_device_bootLoaderBoth };

    static List<string> controllerDevices = new List<string> { ble_device_prefixPellaTo, ble_device_prefixBRIDAVIK };

    /// <summary>
    /// Bootloader names that carry no game identity, so GetBootloaderGameID answers with
    /// CachedGameID for them.
    /// </summary>
    static List<string> NonGameSpecficBootLoaders = new List<string> { ble_device_bootLoaderNew, ble_device_bootLoaderOld };

    /// <summary>
    /// DoesCurrentBootloaderNeedToBeUpdated reports true when the firmware minor version is below
    /// this value. For example, 15 gives true and 16 gives false.
    /// </summary>
    static int MinorVersionForBootLoaderUpgrade = 16;

    /// <summary>
    /// Connection ids passed to the plugin: idnum for connect, disconnect and unsubscribe,
    /// idnum_ch1 for subscribe, and idnum_ch2 for writes.
    /// </summary>
    const int idnum = 0;
    const int idnum_ch1 = 1;
    const int idnum_ch2 = 2;

    const string BLE_UUID_TO_USE = "77AE0001-719E-B8BE-E611-DC493E2E5058";

    const string advertisedUUID = "77AE0001-719E-B8BE-E611-DC493E2E5058";

    /// <summary>
    /// Update writes commands to characteristicUUID and subscribes to notifications on
    /// RcharacteristicUUID, both within serviceUUID.
    /// </summary>
    const string serviceUUID = "77AE0001-719E-B8BE-E611-DC493E2E5058";
    const string characteristicUUID = "77AE0002-719E-B8BE-E611-DC493E2E5058";
    const string RcharacteristicUUID = "77AE0003-719E-B8BE-E611-DC493E2E5058";

    /// <summary>
    /// The scan filter lists this UUID together with serviceUUID, so devices advertising either one
    /// are reported.
    /// </summary>
    const string BootloaderUUID = "0000fe59-0000-1000-8000-00805f9b34fb";

    /// <summary>
    /// Count of valid bytes from the latest notification. Bytes beyond it keep values from earlier,
    /// longer packets.
    /// </summary>
    protected byte last_ble_characteristics_sz;
    protected byte[] last_ble_characteristics = new byte[CHARACTERISTICS_BUFFER_SIZE];
    /// <summary>
    /// Time.time of the latest notification. WaitForBLEData also watches it to detect the first
    /// packet of a new link.
    /// </summary>
    protected float last_ble_time;
    protected float last_ble_fps;

    /// <summary>
    /// Chooses the decoding path in GetGyro, GetLinearAccel, GetRawAccel and GetRawOrientation. It
    /// changes only through SetSchema.
    /// </summary>
    protected PeripheralSchema iSchema = PeripheralSchema.ryansaber;
    /// <summary>
    /// Single pending-command slot. bSendCmd starts true, so the first connected Update pass writes
    /// a command before any subscription is made.
    /// </summary>
    protected PeripheralCmd iCmd;
    protected int iCmdParam1 = 1;
    protected int iCmdParam2 = 1;
    /// <summary>
    /// Counts writes that BleSentDataAction reports as complete.
    /// </summary>
    protected int nSentCmd;
    /// <summary>
    /// While positive, Update only ticks its timers and returns. Each plugin callback sets it to
    /// its own value.
    /// </summary>
    protected float busy_timeout;

    protected bool is_initialised;
    protected bool is_scanning;
    protected bool is_connected;
    protected bool isSubscribed;
    protected bool ble_data_received;
    protected bool bSendCmd = true;
    protected string errmsg;
    /// <summary>
    /// Counts down every frame. Update connects only once it reaches zero or below.
    /// </summary>
    protected float scan_timeout = SCAN_TIMEOUT;
    /// <summary>
    /// Watchdog for resubscribing when no data arrives after subscribing. Disconnect raises it to
    /// 10 s.
    /// </summary>
    protected float resubscribe_timeout_delay = 0.5f;
    protected string last_ble_device_name;
    protected string last_ble_device_UUID;
    /// <summary>
    /// PlayerPrefs key for the last connected device name. BleConnectAction writes it and
    /// TryReconnect reads it back.
    /// </summary>
    private string lastDeviceKey = "BridavikController.LastDevice";
    protected string connected_UUID;
    protected string connected_name;

    /// <summary>
    /// Three-byte write buffer, created on first use and reused for every command.
    /// </summary>
    protected byte[] data_ble;

    /// <summary>
    /// Byte offsets into the packet for the non-default schema. assume_schema overwrites them for
    /// the default schema.
    /// </summary>
    protected int ch_acc;
    protected int ch_quat;
    protected int ch_linear = 8;
    protected int ch_data8bit = 14;
    protected int ch_digital = 16;

    /// <summary>
    /// Values kept by the getters for debug display.
    /// </summary>
    Quaternion DebugQ = new Quaternion();
    Vector3 DebugA = new Vector3();
    Vector3 DebugG = new Vector3();
    Vector3 DebugL = new Vector3();
    String DebugStr;

    /// <summary>
    /// Tracks whether the adapter is powered on, not whether a device link exists.
    /// </summary>
    private bool IsBluetoothConnected = false;

    /// <summary>
    /// Last battery level seen, so OnControllerBatteryIsDying fires only on the change into
    /// BS_CRITICALLY_LOW.
    /// </summary>
    private BatteryStatus CurrentBatteryStatus = BatteryStatus.BS_FULL;

    /// <summary>
    /// Static calibration flags shared by all instances. Only CalibrationComplete clears them.
    /// </summary>
    private static bool CalibrationRecommended = false;
    private static bool ShouldCalibrateSent = false;
    public delegate void CalibrationRecommendedHandler();
    public CalibrationRecommendedHandler ShouldCalibrate;  // listeners can register for this. Should only trigger if the mag calibration would produce better results

    // We cache game ID for bootloaders if it's universal because we're forcing them, in an attempt to allow them to upgrade without user interaction if they just pop out the battery
    private byte CachedGameID = BluetoothInterfaceCodes.UNIVERSAL_CODE;

    /// <summary>
    /// Smoothed frame time, moved 10% toward each new unscaled delta.
    /// </summary>
    private float prevDeltaTime = 0;
    public bool showgui = true;

    /// <summary>
    /// Frames are counted over 0.5 s windows, so lastfps_count is frames per half second.
    /// </summary>
    private float fps_time;
    private int fps_count;
    private int lastfps_count;

    /// <summary>
    /// Sets channel offsets only for the default schema. Any other schema keeps whatever offsets
    /// are already set, which before any switch are the field values (quaternion at 0, linear at 8,
    /// analog at 14, digital at 16).
    /// </summary>
    private void assume_schema(PeripheralSchema schema)
    {
        // this can be overridden / corrected when we get the first packet.
        PacketContents contents = PacketContents.beanacc | PacketContents.quaternion | PacketContents.linearacc | PacketContents.data1bit;
        if (schema == PeripheralSchema.ryansaber)
        {
            ch_acc = 15;
            ch_quat = 7;
            ch_linear = 8;
            ch_data8bit = 14;
            ch_digital = 5;
            contents = PacketContents.quaternion | PacketContents.acc | PacketContents.data1bit;
        }
    }

    /// <summary>
    /// Builds the scan filter from the controller prefixes. Because IsBootloaderCheckEnabled
    /// returns true, all bootloader names are added as well.
    /// </summary>
    void IntializeWantedDevicesList()
    {
        wantedDevicesList.AddRange(controllerDevices);
        if (IsBootloaderCheckEnabled())
        {
            wantedDevicesList.AddRange(bootLoaderNewDevices);
            wantedDevicesList.Add(ble_device_bootLoaderOld);
        }
    }

    /// <summary>
    /// Removes every bootloader name and pushes the new joined filter to the plugin, so only
    /// controller prefixes remain wanted. List.Remove drops only the first matching entry.
    /// </summary>
    public void RemoveBootLoaderSSIDs()
    {
        for (int i = 0; i < bootLoaderNewDevices.Count; i++)
        {
            wantedDevicesList.Remove(bootLoaderNewDevices[i]);
        }

        wantedDevicesList.Remove(ble_device_bootLoaderOld);

        string WantedDevicesString = CreateWantedDevicesString();
        BluetoothLEHardwareInterface.SetWantedDevices(WantedDevicesString);
    }

    /// <summary>
    /// Re-adds the bootloader names and sends the rebuilt filter string to the plugin.
    /// </summary>
    public void AddBootloaderSSIDS()
    {
        if (IsBootloaderCheckEnabled())
        {
            for (int i = 0; i < bootLoaderNewDevices.Count; i++)
            {
                wantedDevicesList.AddUnique(bootLoaderNewDevices[i]);
            }

            wantedDevicesList.AddUnique(ble_device_bootLoaderOld);

            string WantedDevicesString = CreateWantedDevicesString();
            BluetoothLEHardwareInterface.SetWantedDevices(WantedDevicesString);
        }
    }

    /// <summary>
    /// The order matters: the filter list must exist before the first Update passes its joined
    /// string to Initialize, and the schema offsets must be set before any getter runs.
    /// </summary>
    void Start()
    {
        last_ble_device_name = ble_device_prefixBRIDAVIK;
        IntializeWantedDevicesList();
        LogStart();
        assume_schema(iSchema);
        InitDebug();
    }

    public float GetLastCharacteristicsUpdateTime()
    {
        return last_ble_time;
    }

    public float GetLastCharacteristicsUpdateFPS()
    {
        return last_ble_fps;
    }

    /// <summary>
    /// The index is checked against the buffer size, not against last_ble_characteristics_sz, so it
    /// can return bytes left over from an older packet.
    /// </summary>
    public byte GetLastCharacteristicsByte(uint _index)
    {
        if (_index < CHARACTERISTICS_BUFFER_SIZE)
        {
            return last_ble_characteristics[_index];
        }
        else
        {
            throw new System.Exception("GetLastCharacteristicsByte: _index out of range");
        }
    }
    public byte GetLastCharacteristicsSize() { return last_ble_characteristics_sz; }

    /// <summary>
    /// For non-default schemas, the raw quaternion is rotated 90° about X and then y and w are
    /// negated. The default schema is returned unchanged.
    /// </summary>
    public Quaternion GetGyro()
    {
        Quaternion q = GetRawOrientation();

        if (iSchema != PeripheralSchema.ryansaber)
        {
            q = Quaternion.Euler(90, 0, 0) * q;
            q.y = -q.y;
            q.w = -q.w;
        }
        return q;
    }

    /// <summary>
    /// For the default schema, the orientation's y and w are negated and it is rotated −90° about
    /// X. Gravity is then taken from the usual unit-quaternion terms 2(xz−wy), 2(wx+yz) and
    /// w²−x²−y²+z², stored into y, z and x in that order. Gravity is subtracted and z is negated.
    /// For example, an identity result gives gravity (1,0,0). Other schemas return GetRawAccel
    /// unchanged, since fgAccel is 1.
    /// </summary>
    public Vector3 GetLinearAccel()
    {
        float fgAccel = 1.0f;
        Vector3 linearacc = GetRawAccel() * fgAccel;
        if (iSchema == PeripheralSchema.ryansaber)
        {
            Quaternion q = GetRawOrientation();
            DebugQ = q;  // save for debug display
            q.y = -q.y; q.w = -q.w;
            q = Quaternion.Euler(-90, 0, 0) * q;  // sensor oriented to normal (early rev B)
            Vector3 gravityvector = Vector3.zero;
            gravityvector.y = 2.0f * (q.x * q.z - q.w * q.y);
            gravityvector.z = 2.0f * (q.w * q.x + q.y * q.z);
            gravityvector.x = q.w * q.w - q.x * q.x - q.y * q.y + q.z * q.z;
            DebugG = gravityvector;
            linearacc -= gravityvector;
            linearacc.z = -linearacc.z;
        }
        DebugL = linearacc;
        return linearacc;
    }

    /// <summary>
    /// In the default schema, three 12-bit two's-complement values are packed into bytes 15–19, and
    /// 1024 counts make 1.0.
    /// </summary>
    public Vector3 GetRawAccel()
    {
        if (iSchema == PeripheralSchema.ryansaber)
        {
            // Example: byte 15 = 0x00 and byte 16 = 0xF0 give ax = 0xF00. Bit 11 is set, so ax
            // becomes 0xF00 − 0x1000 = −256, which is −0.25.
            int ax = last_ble_characteristics[15] | ((last_ble_characteristics[16] & 0xF0) << 4);
            int ay = (last_ble_characteristics[16] & 0xF) | (last_ble_characteristics[17] << 4);
            int az = last_ble_characteristics[18] | ((last_ble_characteristics[19] & 0xF) << 8);
            if ((ax & 0x800) != 0) ax -= 0x1000;
            if ((ay & 0x800) != 0) ay -= 0x1000;
            if ((az & 0x800) != 0) az -= 0x1000;
            Vector3 GravityFromAccelOut = Vector3.zero;
            GravityFromAccelOut.Set(ax / 1024.0f, ay / 1024.0f, az / 1024.0f);
            DebugA = GravityFromAccelOut;
            return GravityFromAccelOut;
        }

        // Otherwise, three big-endian signed 16-bit values start at ch_linear, scaled by 8192. The
        // sbyte cast keeps the sign: 0x20,0x00 gives 1.0 and 0xE0,0x00 gives −1.0.
        int x = ((sbyte)last_ble_characteristics[ch_linear]) << 8;
        int y = ((sbyte)last_ble_characteristics[ch_linear + 2]) << 8;
        int z = ((sbyte)last_ble_characteristics[ch_linear + 4]) << 8;
        x |= last_ble_characteristics[ch_linear + 1];
        y |= last_ble_characteristics[ch_linear + 3];
        z |= last_ble_characteristics[ch_linear + 5];

        Vector3 outAccelVector = Vector3.zero;
        outAccelVector.Set(x / 8192.0f, y / 8192.0f, z / 8192.0f);
        return outAccelVector;
    }

    public Quaternion GetRawOrientation()
    {
        if (iSchema == PeripheralSchema.ryansaber)
        {

            // Four little-endian signed 16-bit words sit at bytes 7–14, with the high byte cast to
            // sbyte so its sign carries. For example, bytes 13 = 0x00 and 14 = 0x40 give w =
            // 16384, which scales to 1.0.
            int x = ((sbyte)last_ble_characteristics[8]) << 8;
            int y = ((sbyte)last_ble_characteristics[10]) << 8;
            int z = ((sbyte)last_ble_characteristics[12]) << 8;
            int w = ((sbyte)last_ble_characteristics[14]) << 8;
            x |= last_ble_characteristics[7];
            y |= last_ble_characteristics[9];
            z |= last_ble_characteristics[11];
            w |= last_ble_characteristics[13];

            // Masking with 0xffff makes negative words print as four hex digits instead of
            // sign-extended ones.
            DebugStr = "Q1=" + (x & 0xffff).ToString("X4") + " Q2=" + (y & 0xffff).ToString("X4") + " Q3=" + (z & 0xffff).ToString("X4") + " Q0=" + (w & 0xffff).ToString("X4");

            Quaternion q = Quaternion.identity;
            q.Set(-x / 16384.0f, z / 16384.0f, y / 16384.0f, w / 16384.0f);  // sensor oriented to normal (early rev B)

            // Normalisation runs only when the squared length is above 0.001, so an all-zero
            // buffer returns a zero quaternion, not a division by zero.
            float norm = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (norm > 0.001f)
            {
                norm = 1.0f / Mathf.Sqrt(norm);
                q.x *= norm; q.y *= norm; q.z *= norm; q.w *= norm;
            }

            return q;
        }
        else
        {
            // Big-endian words starting at ch_quat. The first word ends up in q.w, and this path
            // skips normalisation.
            int x = ((sbyte)last_ble_characteristics[ch_quat]) << 8;
            int y = ((sbyte)last_ble_characteristics[ch_quat + 2]) << 8;
            int z = ((sbyte)last_ble_characteristics[ch_quat + 4]) << 8;
            int w = ((sbyte)last_ble_characteristics[ch_quat + 6]) << 8;
            x |= last_ble_characteristics[ch_quat + 1];
            y |= last_ble_characteristics[ch_quat + 3];
            z |= last_ble_characteristics[ch_quat + 5];
            w |= last_ble_characteristics[ch_quat + 7];

            Quaternion q = Quaternion.identity;
            q.Set(y / 16384.0f, z / 16384.0f, w / 16384.0f, x / 16384.0f);  // for pellato, swap from gyro space to native space
            return q;
        }
    }

    /// <summary>
    /// For the default schema, ch_digital is 5. The D-pad helpers mask this byte.
    /// </summary>
    public byte GetButtons()
    {
        return last_ble_characteristics[ch_digital];
    }

    /// <summary>
    /// idx is not range-checked, so an offset past byte 19 throws from the array access.
    /// </summary>
    public byte GetAnalog(int idx)
    {
        return last_ble_characteristics[ch_data8bit + idx];
    }

    public bool isDeviceConnected
    {
        get { return is_connected; }
    }

    public string connectedName
    {
        get { return connected_name; }
    }

    public void SetSchema(PeripheralSchema schema)
    {
        iSchema = schema;
        assume_schema(schema);
    }

    /// <summary>
    /// Each command helper overwrites the same pending slot. If two are called before Update
    /// writes, only the last one is sent.
    /// </summary>
    public void SendCommand(PeripheralCmd cmd)
    {
        iCmd = cmd;
        iCmdParam1 = 0;
        iCmdParam2 = 0;
        bSendCmd = true;
    }
    /// <summary>
    /// Only this command is written with three bytes. vib is truncated to a byte, so 300 is sent as
    /// 44.
    /// </summary>
    public void PlayHaptic(int vib)
    {
        iCmd = PeripheralCmd.ryan_vibrate;
        iCmdParam1 = vib;
        iCmdParam2 = 0;
        bSendCmd = true;
    }

    public void StartMagCal()
    {
        iCmd = PeripheralCmd.ryan_set_mag_cal;
        iCmdParam1 = 0;
        iCmdParam2 = 0;
        bSendCmd = true;
    }
    /// <summary>
    /// Clears the saturation latch so IsMagnetometerCalibrated can report true again once the
    /// firmware's calibrated bit is set.
    /// </summary>
    public void EndMagCal()
    {
        IsSaturated = false;
        iCmd = PeripheralCmd.ryan_set_mag_cal;
        iCmdParam1 = 1;
        iCmdParam2 = 0;
        bSendCmd = true;
    }
    /// <summary>
    /// Update writes just the first two bytes, the command value and parameter 1.
    /// </summary>
    public void SendConnectCommand()
    {
        bSendCmd = true;
        iCmd = PeripheralCmd.none;
        iCmdParam1 = 1;
        iCmdParam2 = 1;
    }

    // this enables the magnetometer flags in the gesture packet which enables the extended character driver
    // this 'automagically' habdles the recalibration of the orientation internally in the firmware and is independent of the actual calibration process
    public void EnableMag()
    {
        iCmd = PeripheralCmd.ryan_mag_enable;
        iCmdParam1 = 1;
        iCmdParam2 = 0;
        bSendCmd = true;
    }

    public void DisableMag()
    {
        iCmd = PeripheralCmd.ryan_mag_enable;
        iCmdParam1 = 0;
        iCmdParam2 = 0;
        bSendCmd = true;
    }

    public void SwitchControllerToBootMode()
    {
        iCmd = PeripheralCmd.CONTROLLER_REBOOT_TO_BOOTLOADER;
        iCmdParam1 = 1;
        iCmdParam2 = 0;
        bSendCmd = true;
    }

    /// <summary>
    /// Compares the start of Name with each wanted entry, ignoring case. For example, with an entry
    /// "AB", the name "ab12" matches. An empty list matches nothing, and callers must keep Name
    /// non-null.
    /// </summary>
    bool CheckBluetoothNameWithWantedDevices(string Name)
    {
        for (int i = 0; i < wantedDevicesList.Count; i++)
        {
            if (Name.StartsWith(wantedDevicesList[i], System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Joins entries with '|'. For example, ["A","B"] gives "A|B" and an empty list gives an empty
    /// string.
    /// </summary>
    private string CreateWantedDevicesString()
    {
        string result = string.Empty;

        for (int i = 0; i < wantedDevicesList.Count; i++)
        {
            if (i != 0) result += "|";
            result += wantedDevicesList[i];
        }

        return result;
    }

    bool CheckIfAuthorizedBluetoothInfo(BluetoothInfo Info)
    {
        return Info.name != null && CheckBluetoothNameWithWantedDevices(Info.name);
    }

    /// <summary>
    /// busy_timeout is set before the scan starts so Update idles while it begins. connected_UUID
    /// is cleared so the connected branches stay off until BleConnectAction.
    /// </summary>
    void SetupForScanForPeripherals()
    {
        busy_timeout = 1.5f; // leave a little time for the scan to kick off
        is_scanning = true;
        BluetoothLEHardwareInterface.Log("BLE scanning");
        connected_UUID = null;
        BluetoothLEHardwareInterface.ScanForPeripheralsWithServices(false, new string[] { BootloaderUUID, serviceUUID }, BleScanForPeripheralsWithServicesAction);
    }

    void Update()
    {
        // Example: a smoothed 0.016 with a 0.026 frame becomes 0.017.
        prevDeltaTime += (Time.unscaledDeltaTime - prevDeltaTime) * 0.1f;

        UpdateCurrentBatteryStatus();

        // Fps display
        fps_time -= Time.unscaledDeltaTime;
        fps_count += 1;
        if (fps_time < 0)
        {
            fps_time += 0.5f;
            lastfps_count = fps_count;
            fps_count = 0;
        }

        // Always update timeout
        if (scan_timeout > 0.0f)
        {
            // This tick comes before the busy return, so the scan window also shrinks during busy
            // periods.
            scan_timeout -= Time.unscaledDeltaTime;
        }

        if (busy_timeout > 0.0f)
        {
            busy_timeout -= Time.unscaledDeltaTime;
            return; // dont process while busy.
        }


        // When the plugin object is absent (first run or after RestartBLE), it is created with the
        // current filter string and kept across scene loads. Scanning then waits for
        // BleInitializeAction to set is_initialised.
        if (BLEdata.bluetoothDeviceScript == null)
        {
            is_initialised = false;
            busy_timeout = 1.0f;
            scan_timeout = SCAN_TIMEOUT; // flag that at least one scan is needed before connectiong to aanything.
            var WantedDevicesString = CreateWantedDevicesString();
            BLEdata.bluetoothDeviceScript = BluetoothLEHardwareInterface.Initialize(true, false, BleInitializeAction, BleInitializeErrorAction, WantedDevicesString, BleBluetoothStatusChangedAction);
            GameObject.DontDestroyOnLoad(BLEdata.bluetoothDeviceScript);
            return;
        }

        // first stage : start a BLE scan and just wait for 2 seconds.
        if (is_initialised && (!is_scanning) && (!is_connected))
        {
            // SetupForScanForPeripherals sets is_scanning, so this branch runs once per scan until
            // a disconnect or restart clears it.
            SetupForScanForPeripherals();
            return;
        }

        if (!is_connected)
        {
            //check scan list for anything useful..
            string uuid_best = null;
            // Starting at −990 lets any authorised device with a uuid win at first. Using >= means
            // a later device with equal RSSI replaces an earlier one. For example, −70 then −55
            // picks the second.
            int rssi_best = -990;

            if (BLEdata.bluetoothDeviceScript != null && BLEdata.bluetoothDeviceScript.DiscoveredDeviceList != null && BLEdata.bluetoothDeviceScript.DiscoveredDeviceList.Count > 0)
            {
                foreach (BluetoothInfo Info in BLEdata.bluetoothDeviceScript.DiscoveredDeviceList)
                {
                    if (CheckIfAuthorizedBluetoothInfo(Info))
                    {
                        // A name equal to the last connected device wins at once, whatever its
                        // RSSI. In that case rssi_best may still be −990 in the log below.
                        if (Info.name != null && Info.name == last_ble_device_name)
                        {
                            //best match possible : the last device we connected to.
                            uuid_best = Info.uuid;
                            break;
                        }
                        else if (Info.uuid != null && Info.rssi >= rssi_best)
                        {
                            // this one is better.
                            rssi_best = Info.rssi;
                            uuid_best = Info.uuid;
                        }
                    }
                }
            }
            else
            {
                connected_UUID = null;
            }

            // Connecting waits until scan results have been quiet for scan_timeout. A connect
            // command is queued so it becomes the first write, and 3 s is left for
            // BleConnectAction.
            if (uuid_best != null && scan_timeout <= 0.0f)
            {
                busy_timeout = 3.0f;
                SendConnectCommand();
                isSubscribed = false;
                BluetoothLEHardwareInterface.Log("BLE connecting to " + uuid_best + " RSSI " + rssi_best.ToString());
                BluetoothLEHardwareInterface.ConnectToPeripheral(idnum, uuid_best, BleConnectAction, null, null);
                return;
            }
        }


        if (is_connected && is_scanning)
        {
            BluetoothLEHardwareInterface.Log("BLE Stop Scan (connected)");
            BluetoothLEHardwareInterface.StopScan();
            is_scanning = false;
        }


        // Once subscribed, if no data has arrived by the end of the delay, isSubscribed is cleared
        // so the next block subscribes again. ble_data_received stays true until disconnect or
        // TryReconnect, so this watchdog stops after the first packet.
        if (isSubscribed && is_connected && (connected_UUID != null) && (!ble_data_received) && (resubscribe_timeout_delay > 0.0f))
        {
            resubscribe_timeout_delay -= Time.unscaledDeltaTime;
            if (resubscribe_timeout_delay <= 0.0f)
            {
                resubscribe_timeout_delay = 0.0f;
                isSubscribed = false;
            }
        }

        // send command?
        if (bSendCmd == false && isSubscribed == false && is_connected && (connected_UUID != null))
        {
            isSubscribed = true;
            BluetoothLEHardwareInterface.Log("BLE Subscribing");
            if (IsInAnyBootLoaderMode() == false)
            {
            BluetoothLEHardwareInterface.SubscribeCharacteristic(idnum_ch1, connected_UUID, serviceUUID, RcharacteristicUUID, BleSubscribeNotificationAction, BleSubscribeDataAction);
            }
            resubscribe_timeout_delay = 1.0f; // resubscribe if nothing received within a second.
            return;
        }
        else if (bSendCmd && is_connected && (connected_UUID != null))
        {
            // The flag is cleared before the write. The 1 s busy period lasts until
            // BleSentDataAction cuts it to 0.1 s.
            bSendCmd = false;

            if (data_ble == null)
            {
                data_ble = new byte[3];
            }
            // Each cast keeps only the low byte of the enum or parameter.
            data_ble[0] = (byte)iCmd;
            data_ble[1] = (byte)iCmdParam1;
            data_ble[2] = (byte)iCmdParam2;

            int length = 2;
            if (iCmd == PeripheralCmd.ryan_vibrate)
            {
                length = 3;
            }

            busy_timeout = 1.0f;
            BluetoothLEHardwareInterface.Log("BLE cmd writing " + iCmd.ToString());
            BluetoothLEHardwareInterface.WriteCharacteristic(idnum_ch2, connected_UUID, serviceUUID, characteristicUUID, data_ble, length, true, BleSentDataAction);
            return;
        }
        else if (is_connected && (connected_UUID != null))
        {
            // update from the command buffer..
            ProcessGestureData();
        }
        
        // update mag status from the command buffer..
        if (is_connected && (connected_UUID != null))
        {
            // Runs on every connected frame that reaches this point, so saturation streaks count
            // frames that get here.
            ProcessMagStatusData();
            CheckCalibration();
        }
    }

    void ConditionalStopScanning()
    {
        // Guarded so StopScan is called only while a scan is active.
        if (is_scanning)
        {
            BluetoothLEHardwareInterface.Log("Destroy: BLE Stop Scan");
            BluetoothLEHardwareInterface.StopScan();
            is_scanning = false;
        }
    }

    void ConditionalUnsubscribe()
    {
        // Skipped when no device UUID is known.
        if (connected_UUID != null)
        {
            // Uses idnum instead of idnum_ch1.
            BluetoothLEHardwareInterface.UnSubscribeCharacteristic(idnum, connected_UUID, serviceUUID, RcharacteristicUUID, null);
        }
    }

    /// <summary>
    /// is_connected is cleared later, by BleDisconnectAction. Removing the entry keeps Update from
    /// picking the stale device again before it is rediscovered.
    /// </summary>
    public void DisconnectController()
    {
        BluetoothLEHardwareInterface.DisconnectPeripheral(idnum, connected_UUID, BleDisconnectAction);
        is_scanning = false;
        RemoveDeviceFromDiscoveredList(connected_UUID);
    }

    /// <summary>
    /// The index advances only when nothing was removed, so consecutive matches are all dropped.
    /// Matching ignores case, so [A, a, B] with "A" becomes [B].
    /// </summary>
    private void RemoveDeviceFromDiscoveredList(string DeviceUUID)
    {
        int i = 0;
        while (i < BLEdata.bluetoothDeviceScript.DiscoveredDeviceList.Count)
        {
            BluetoothInfo Info = BLEdata.bluetoothDeviceScript.DiscoveredDeviceList[i];
            if (string.Equals(Info.uuid, DeviceUUID, System.StringComparison.OrdinalIgnoreCase))
            {
                BLEdata.bluetoothDeviceScript.DiscoveredDeviceList.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// Setting the script to null makes the next Update that gets past busy_timeout initialise the
    /// plugin again.
    /// </summary>
    private void RestartBLE()
    {
        BluetoothLEHardwareInterface.DeInitialize(null);
        is_initialised = false;
        is_connected = false;
        BLEdata.bluetoothDeviceScript = null;
    }

    void OnDestroy()
    {
        // Unsubscribe and stop scanning run while the plugin is still initialised, before
        // RestartBLE tears it down.
        ConditionalUnsubscribe();
        ConditionalStopScanning();
        busy_timeout = 1.0f;
        RestartBLE();
    }

    void LogStart()
    {
        // Logs only when the plugin object survived from earlier, and reports just the first
        // discovered device.
        if (BLEdata.bluetoothDeviceScript != null)
        {
            BluetoothLEHardwareInterface.Log("BLE already initialised");
            string uuid = null;
            if ((BLEdata.bluetoothDeviceScript.DiscoveredDeviceList != null) && (BLEdata.bluetoothDeviceScript.DiscoveredDeviceList.Count > 0))
            {
                BluetoothInfo Info = BLEdata.bluetoothDeviceScript.DiscoveredDeviceList[0];
                if (Info != null)
                {
                    uuid = Info.uuid;
                    if (uuid != null)
                    {
                        BluetoothLEHardwareInterface.Log("BLE discovered: " + uuid);
                    }
                }
            }
        }
    }
    public void BleSentDataAction(string characteristic)
    {
        nSentCmd++;
        // Update resumes 0.1 s after a completed write instead of waiting out the 1 s set when
        // writing.
        busy_timeout = 0.1f;
        BluetoothLEHardwareInterface.Log("BLE cmd written.");
    }

    public void BleSubscribeNotificationAction(string characteristic)
    {
        BluetoothLEHardwareInterface.Log("BleSubscribeNotificationAction " + characteristic);
    }

    public void BleBluetoothStatusChangedAction(BLE_STATE ID)
    {
        // Power-on starts a scan directly from the callback. Any other state only clears the flag.
        if (ID == BLE_STATE.POWERED_ON)
        {
            IsBluetoothConnected = true;
            SetupForScanForPeripherals();
        }
        else
        {
            IsBluetoothConnected = false;
        }
    }

    public void BleSubscribeDataAction(string characteristic, byte[] data)
    {
        // Any packet rearms the watchdog, marks data as received and ends a busy wait.
        resubscribe_timeout_delay = 0.5f;
        ble_data_received = true;
        busy_timeout = 0.0f;

        // data is transient, always copy.
        uint sz = Math.Min((uint)data.Length, CHARACTERISTICS_BUFFER_SIZE);
        for (uint i = 0; i < sz; ++i)
        {
            last_ble_characteristics[i] = data[i];
        }

        last_ble_characteristics_sz = (byte)sz;

        // update framerate..
        float dt = Time.time - last_ble_time;
        if (dt > 0)
        {
            last_ble_fps = 1.0f / dt;
            last_ble_time = Time.time;
        }
        else
        {
            last_ble_fps = 99.9f;
            last_ble_time += 0.01f;
        }
    }

    public void BleConnectAction(int idnum, string uuid)
    {

        is_connected = true;
        busy_timeout = 1.5f;
        // Uses the advertised name when the uuid is still in the discovered list, and otherwise
        // the uuid itself. That value becomes the preferred device for later scans and is saved to
        // PlayerPrefs.
        BluetoothInfo info = BLEdata.bluetoothDeviceScript.DiscoveredDeviceList.Find(delegate (BluetoothInfo info_) { return info_.uuid == uuid; });
        if (info != null)
        {
            connected_name = info.name;
        }
        else
        {
            connected_name = uuid;
        }

        last_ble_device_name = connected_name;
        connected_UUID = uuid;
        BluetoothLEHardwareInterface.Log("BLE connected to " + uuid);
        PlayerPrefs.SetString(lastDeviceKey, last_ble_device_name);

        // The parameter idnum shadows the class constant, so the disconnect handler registers with
        // the id the plugin reported.
        BluetoothLEHardwareInterface.OnDisconnectPeripheral(idnum, BleDisconnectAction);
        bDataReceived = false;
        StartCoroutine(WaitForBLEData());
    }

    IEnumerator WaitForBLEData()
    {
        // Waits for the link's first packet: last_ble_time keeps the earlier link's last stamp (0
        // before any) until BleSubscribeDataAction sets it, and only then are the calibration
        // listeners and bDataReceived updated.
        float earlierLinkTime = GetLastCharacteristicsUpdateTime();
        // yield return 0 resumes on the next frame. A link that never delivers data leaves this
        // loop running.
        while (GetLastCharacteristicsUpdateTime() == earlierLinkTime)
        {
            yield return 0;
        }
        if (OnControllerCanBeCalibrated != null)
        {
            OnControllerCanBeCalibrated();
        }
        bDataReceived = true;
    }

    public delegate void OnControllerConnectedDelegate();
    /// <summary>
    /// Invoked once per connection, after its first packet arrives.
    /// </summary>
    public OnControllerConnectedDelegate OnControllerCanBeCalibrated;
    /// <summary>
    /// UpdateCurrentBatteryStatus reads the battery only while this is true.
    /// </summary>
    public bool bDataReceived = false;

    public delegate void OnControllerErrorDelegate();
    public OnControllerErrorDelegate OnControllerDisconnected;

    public delegate void OnControllerBatteryIsDyingDelegate();
    public OnControllerBatteryIsDyingDelegate OnControllerBatteryIsDying;

    public void BleDisconnectAction(int idnum, string uuid)
    {
        // Clears link state so Update goes back to scanning. The 10 s resubscribe delay is
        // replaced on the next subscription.
        is_connected = false;
        isSubscribed = false;
        ble_data_received = false;
        busy_timeout = 0.0f;
        resubscribe_timeout_delay = 10.0f;
        if (OnControllerDisconnected != null)
        {
            OnControllerDisconnected();
        }
        RemoveDeviceFromDiscoveredList(uuid);
    }

    public void BleInitializeAction()
    {
        BluetoothLEHardwareInterface.Log("BLE initialised");
        // Waits 1 s before Update starts the first scan.
        is_initialised = true;
        busy_timeout = 1.0f;
    }

    public void BleInitializeErrorAction(string error)
    {
        busy_timeout = 0.0f;
        // is_initialised stays false, so the scan branch in Update does not run after this.
        errmsg = "Initialisation Failure:" + error;
    }

    public void BleScanForPeripheralsWithServicesAction(int idnum, string uuid, string deviceName, string rssi)
    {
        // Every result pushes scan_timeout back to 2 s, so Update connects only once results stop
        // arriving, unless the name matches the previous device.
        is_scanning = true;
        busy_timeout = 0.0f;
        scan_timeout = SCAN_TIMEOUT;

        // When the advertised name matches the last device, the connect step runs at once.
        if (last_ble_device_name == deviceName)
        {
            scan_timeout = 0.0f; // don't wait to scan to find the device we previously connected to, act immediately 
            BluetoothLEHardwareInterface.Log("BLE scan: " + uuid + "," + deviceName + " = Previous Device");
        }
        else
        {
            BluetoothLEHardwareInterface.Log("BLE scan: " + uuid + "," + deviceName);
        }
    }

    public void LongVib()
    {
    }

    public GUIStyle guistyle;
    int TextOffset = 0;
    int TextStartLocation;
    bool FPSOnly = false;

    void InitDebug()
    {
        // Creates a default style only when none was assigned in the inspector.
        if (guistyle == null)
        {
            guistyle = new GUIStyle();
        }

    }

    private void PrintText(string InText)
    {
        // Draws the label in black, restores the colour, draws it again at the same rect, then
        // moves down one 32-pixel row.
        Color OldTextColor = guistyle.normal.textColor;
        guistyle.normal.textColor = Color.black;
        GUI.Label(new Rect(16, TextStartLocation + (32 * TextOffset), 512, 32), InText, guistyle);
        guistyle.normal.textColor = OldTextColor;
        GUI.Label(new Rect(16, TextStartLocation + (32 * TextOffset), 512, 32),  InText, guistyle);
        TextOffset += 1;
    }

    public bool IsDPadLeftPressed()
    {
        // Each D-pad check masks one bit of the GetButtons byte.
        return (GetButtons() & DPadLeft) != 0;
    }

    public bool IsDPadRightPressed()
    {
        return (GetButtons() & DPadRight) != 0;
    }

    public bool IsDPadUpPressed()
    {
        return (GetButtons() & DPadUp) != 0;
    }

    public bool IsDpadDownPressed()
    {
        return (GetButtons() & DPadDown) != 0;
    }

    int GetDiscoveredDeviceCount()
    {
        // Returns 0 when either the plugin object or its list is null.
        if (BLEdata.bluetoothDeviceScript == null)
        {
            return 0;
        }

        if (BLEdata.bluetoothDeviceScript.DiscoveredDeviceList == null)
        {
            return 0;
        }

        return BLEdata.bluetoothDeviceScript.DiscoveredDeviceList.Count;
    }

    public void TryReconnect()
    {
        // Uses GetDiscoveredDeviceCount so the log still works while the plugin object is null.
        Debug.Log("TryReconnect: is_scanning: " +is_scanning +
            " is_connected: " + is_connected +
            " last_ble_device_name: " + last_ble_device_name +
            " resubscribe_timeout_delay: " + resubscribe_timeout_delay +
            " connected_UUID: " + connected_UUID +
            " connected_name: " + connected_name +
            " ble_data_received: " + ble_data_received +
            " BLEdata.bluetoothDeviceScript.DiscoveredDeviceList: " + GetDiscoveredDeviceCount()
            );

        ConditionalUnsubscribe();
        ConditionalStopScanning();
        busy_timeout = 1.0f;
        is_scanning = false;
        // Reloads the preferred device name saved by BleConnectAction so the next scan favours it.
        last_ble_device_name = PlayerPrefs.GetString(lastDeviceKey);
        resubscribe_timeout_delay = 0.5f;
        connected_UUID = null;
        connected_name = null;
        ble_data_received = false;
        bDataReceived = false;
        // Clearing the discovered list drops stale entries, and RestartBLE forces a full
        // re-initialise on a later Update.
        if (BLEdata.bluetoothDeviceScript != null)
        {
            BLEdata.bluetoothDeviceScript.DiscoveredDeviceList.Clear();
        }
        RestartBLE();
    }

    string OrientationText;
    public void SetOrientationText(string Text)
    {
        OrientationText = Text;
    }

    void PrintOrientation()
    {
        if (OrientationText.Length > 0)
        {
            PrintText(OrientationText);
        }
    }

    void OnGesture(GestureList InGesture)
    {
        // Both logging switches start false, so gestures and magnetometer states are not logged
        // unless they are changed.
        if (LogGestures == true)
        {
            Debug.Log(InGesture);
        }
    }

    void ProcessGestureData()
    {
        // Bytes 1–2 form the current gesture word and bytes 3–4 the previous one, each low byte
        // first. For example, byte 1 = 0x20 and byte 2 = 0x00 give 0x0020, so GESTURE_STAB is
        // reported.
        cur_gestures = (ushort)(last_ble_characteristics[1] | (last_ble_characteristics[2] << 8));
        last_gestures = (ushort)(last_ble_characteristics[3] | (last_ble_characteristics[4] << 8));
        ProcessGesture(GestureList.GESTURE_SWIPE_UP);
        ProcessGesture(GestureList.GESTURE_SWIPE_DOWN);
        ProcessGesture(GestureList.GESTURE_SWIPE_LEFT);
        ProcessGesture(GestureList.GESTURE_SWIPE_RIGHT);
        ProcessGesture(GestureList.GESTURE_STAB);
        ProcessGesture(GestureList.GESTURE_HORIZONTAL_SPIN);
        ProcessGesture(GestureList.GESTURE_VERTICAL_SPIN);
        ProcessGesture(GestureList.GESTURE_RADIAL_HOTSPOT);
        ProcessGesture(GestureList.GESTURE_THRUSTING_UP);
        ProcessGesture(GestureList.GESTURE_SHAKING);
        ProcessGesture(GestureList.GESTURE_NO_HOLD_ATTITUDE);
        ProcessGesture(GestureList.GESTURE_HOLD_SIDEWAYS_ATTITUDE);
        ProcessGesture(GestureList.GESTURE_HOLD_VERTICAL_ATTITUDE);
        ProcessGesture(GestureList.GESTURE_HOLD_DOWN_ATTITUDE);
    }

    void ProcessGesture(GestureList InGesture)
    {
        if (IsCurGestureTrue(InGesture))
        {
            OnGesture(InGesture);
        }
    }

    public bool IsCurGestureTrue(GestureList gesturetocheck)
    {
        // Shifts right by the enum value and tests bit 0. For example, GESTURE_SWIPE_UP (1) checks
        // mask 0x0002.
        return ((cur_gestures >> (ushort)gesturetocheck) & 0x1) != 0;
    }

    public bool IsLastGestureTrue(GestureList gesturetocheck)
    {
        return ((last_gestures >> (ushort)gesturetocheck) & 0x1) != 0;
    }

    void OnMagStatus(MagStatusList InMagStatus)
    {
        if (LogMagStatus == true)
        {
            Debug.Log(InMagStatus);
        }
    }

    void ProcessMagStatus(MagStatusList InMagStatus)
    {
        if (IsMagStatusTrue(InMagStatus))
        {
            OnMagStatus(InMagStatus);
        }
    }

    public bool IsMagnetometerOn()
    {
        return IsMagStatusTrue(MagStatusList.MAG_ENABLED);
    }

    public bool IsMagnetometerCalibrated()
    {
        // Combines the firmware's calibrated bit with the IsSaturated latch, which
        // TriggerMagSaturated sets and EndMagCal clears.
        return IsMagStatusTrue(MagStatusList.MAG_CALIBRATED) && !IsSaturated;
    }

    public bool StartupIsMagnetometerCalibrated() //a special function for the startup flow that doesn't check Saturation
    {
        return IsMagStatusTrue(MagStatusList.MAG_CALIBRATED) && !IsMagStatusTrue(MagStatusList.MAG_SATURATED);
    }

    public bool IsMagnetometerDataOK()
    {
        return IsMagStatusTrue(MagStatusList.MAG_DATA_OK);
    }

    public bool IsMagnetometerSaturated()
    {
        // True once MagSaturatedStreak, which grows by one per qualifying Update, reaches
        // MagSaturationThreshold.
        return MagSaturatedStreak >= MagSaturationThreshold;
    }

    bool LogGestures = false;
    bool LogMagStatus = false;
    ushort cur_gestures = 0;
    ushort last_gestures = 0;
    byte cur_mag_status = 0;

    private bool IsSaturated;
    private int MagSaturatedStreak;
    const int MagSaturationThreshold = 20000000;
    public OnControllerErrorDelegate OnMagnetometerSaturated;

    void TriggerMagSaturated()
    {
        // Called only after ProcessMagStatusData has confirmed a listener exists. It latches
        // IsSaturated and restarts the streak.
        OnMagnetometerSaturated();
        IsSaturated = true;
        MagSaturatedStreak = 0;
    }

    void ProcessMagStatusData()
    {
        // Byte 18 holds the magnetometer status bits read by IsMagStatusTrue.
        cur_mag_status = last_ble_characteristics[18];

        // Counts consecutive frames where the magnetometer is both enabled and saturated. Any
        // other frame resets the count to 0. With no listener registered, the count keeps growing
        // past the threshold.
        if (IsMagnetometerOn() && IsMagStatusTrue(MagStatusList.MAG_SATURATED))
        {
            MagSaturatedStreak++;

            if (IsMagnetometerSaturated() && OnMagnetometerSaturated != null)
            {
                TriggerMagSaturated();
            }
        }
        else
        {
            MagSaturatedStreak = 0;
        }

        ProcessMagStatus(MagStatusList.MAG_ENABLED);
        ProcessMagStatus(MagStatusList.MAG_CALIBRATED);
        ProcessMagStatus(MagStatusList.MAG_DATA_OK);
        ProcessMagStatus(MagStatusList.MAG_SATURATED);
    }

    public bool IsMagStatusTrue(MagStatusList magstatustocheck)
    {
        // Example: a status byte of 0x05 reports MAG_ENABLED and MAG_DATA_OK.
        return ((cur_mag_status >> (byte)magstatustocheck) & 0x1) != 0;
    }

    byte GetBootloaderGameID()
    {
        // Generic bootloaders answer with the cached ID. The game bootloader answers GAME_CODE.
        // Any other name, including the both-games bootloader, answers UNIVERSAL_CODE. All
        // comparisons are exact.
        if (NonGameSpecficBootLoaders.Contains(last_ble_device_name))
        {
            return CachedGameID;
        }
        else
        {
            if (last_ble_device_name == ble_device_bootLoaderGame)
            {
                return BluetoothInterfaceCodes.GAME_CODE;
            }
            else
            {
                return BluetoothInterfaceCodes.UNIVERSAL_CODE;
            }
        }
    }

    public byte GetGameID()
    {
        if (IsInAnyBootLoaderMode())
        {
            return GetBootloaderGameID();
        }

        // In normal mode the game ID is byte 19 of the latest packet.
        return GetLastCharacteristicsByte(19);
    }
    
    bool IsBootloaderCheckEnabled()
    {
        // Always true, so Start and AddBootloaderSSIDS always include the bootloader names.
        return true;
    }

    public bool IsInNewBootloaderMode()
    {
        // Exact comparison, so a name that only starts with a bootloader name passes the scan
        // filter but is not treated as a bootloader here.
        return bootLoaderNewDevices.Contains(last_ble_device_name);
    }

    public bool IsInOldBootLoaderMode()
    {
        return ble_device_bootLoaderOld == last_ble_device_name;
    }

    public bool IsInAnyBootLoaderMode()
    {
        return IsInNewBootloaderMode() || IsInOldBootLoaderMode();
    }

    // this function is the new all seeing eye to asking if we should let the player play the game
    public bool IsCompatibleGameID()
    {
        // Accepts only the game's own code or the universal code, whether it comes from the packet
        // or from the bootloader name.
        byte game_id = GetGameID();
        Debug.Log("IsCompatibleGameID: " + game_id);

        return game_id == BluetoothInterfaceCodes.GAME_CODE || game_id == BluetoothInterfaceCodes.UNIVERSAL_CODE;
    }

    public BatteryStatus GetBatteryStatus()
    {
        // Example: byte 0 = 0x25 gives (0x25 & 0x30) >> 4 = 2, which is BS_66_PERCENT.
        byte StatusByte = GetLastCharacteristicsByte(0);
        // extract the field at 0x30 in byte 0.
        StatusByte = (byte) ((StatusByte & 0x30) >> 4);
        return (BatteryStatus)StatusByte;

    }

    private void UpdateCurrentBatteryStatus()
    {
        // Runs every frame before the busy gate. Since CurrentBatteryStatus starts at BS_FULL, the
        // dying event fires on the first change into BS_CRITICALLY_LOW and again only after the
        // level has risen.
        if (is_connected == true && bDataReceived == true)
        {
            // Battery Is Dead! Sad! :D
            if (CurrentBatteryStatus != BatteryStatus.BS_CRITICALLY_LOW && GetBatteryStatus() == BatteryStatus.BS_CRITICALLY_LOW)
            {
                if (OnControllerBatteryIsDying != null)
                {
                    OnControllerBatteryIsDying();
                }
            }

            CurrentBatteryStatus = GetBatteryStatus();
        }
    }

    public bool IsBluetoothEnabled()
    {
        return IsBluetoothConnected;
    }

    public string GetConnectedUUID()
    {
        return connected_UUID;
    }

    public string GetConnectedName()
    {
        return connected_name;
    }

    /** Calibration Functions */
    public static void CalibrationComplete()
    {
        // Resetting both flags lets the next CheckCalibration that finds a need notify listeners
        // again.
        CalibrationRecommended = false;
        ShouldCalibrateSent = false;
    }

    public void CheckCalibration()
    {

        // CalibrationRecommended stays true once set. ShouldCalibrate fires at most once until
        // CalibrationComplete resets both flags.
        bool CalibrationNeeded = (!IsMagnetometerCalibrated() || IsMagnetometerSaturated());

        CalibrationRecommended = CalibrationRecommended || CalibrationNeeded;

        if (CalibrationNeeded && ShouldCalibrateSent == false)
        {
            ShouldCalibrateSent = true;

            if (ShouldCalibrate != null)
            {
                ShouldCalibrate();
            }
        }
    }

    public static bool IsCalibrateRecommended()
    {
        return CalibrationRecommended;
    }

    public void GetFirmwareVersion(out byte OutMajorVersion, out byte OutMinorVersion)
    {
        // Both values are zero until UpdateFirmwareVersionFromPacket has run.
        OutMajorVersion = MajorVersion;
        OutMinorVersion = MinorVersion;
    }

    public void UpdateFirmwareVersionFromPacket()
    {
        // Reads bytes 4 and 5 of whichever packet is current, so the caller chooses when the
        // buffer holds version data.
        MajorVersion = GetLastCharacteristicsByte(4);
        MinorVersion = GetLastCharacteristicsByte(5);
        Debug.Log("UpdateFirmwareVersionFromPacket: " + GetFirmwareString());
    }

    private string GetFirmwareString()
    {
        return MajorVersion + "." + MinorVersion;
    }

    private byte MajorVersion;
    private byte MinorVersion;

    public byte GetSchemaVersion()
    {
        // The low nibble of byte 0. For example, 0x26 gives 6, which satisfies IsSchema6.
        return (byte)(GetLastCharacteristicsByte(0) & 15);
    }

    public bool IsMagError()
    {
        byte MagStatus = GetLastCharacteristicsByte(18);


        return (MagStatus & FLAG_MAGS_DEAD) != 0 || (MagStatus & FLAG_MAG_BMM_BAD) != 0;
    }

    public bool IsSchema6()
    {
        return GetSchemaVersion() == 6;
    }

    public bool IsSchema3()
    {
        return GetSchemaVersion() == 3;
    }

    public void SwitchToSchema6()
    {
        SwitchToSchema(6);
    }

    public void SwitchToSchema3()
    {
        SwitchToSchema(3);
    }

    void SwitchToSchema(int Schema)
    {
        // Only queues the command for the device. iSchema and the channel offsets stay as they
        // are.
        Debug.Log("SwitchToSchema: " + Schema);
        bSendCmd = true;
        iCmd = PeripheralCmd.ryan_set_sensor_schema;
        iCmdParam1 = Schema;
        iCmdParam2 = 0;
    }

    public int GetMinorVersionForBootLoaderUpgrade()
    {
        return MinorVersionForBootLoaderUpgrade;
    }

    public bool IsFirmwareUpdateAvailable(byte InMajorVersion, byte InMinorVersion)
    {
        // Compares major first, then minor. For example, a file version of 2.3 against a device at
        // 2.1 gives true, against 1.9 gives true, and against 3.0 gives false.
        return BRIDAVIKFirmwareFilename.MajorVersion > InMajorVersion ||
               (BRIDAVIKFirmwareFilename.MajorVersion == InMajorVersion && BRIDAVIKFirmwareFilename.MinorVersion > InMinorVersion);
    }

    public bool IsBootLoaderUpdateAvailable(byte InMinorVersion)
    {
        // Strict less-than against MinorVersionForBootLoaderUpgrade, read through the singleton
        // instance.
        return InMinorVersion < ToyBLE.Instance.GetMinorVersionForBootLoaderUpgrade();
    }
	
    public bool IsFirmwareUpdateAvailable()
    {
        byte CurrentMajorVersion, CurrentMinorVersion;
        GetFirmwareVersion(out CurrentMajorVersion, out CurrentMinorVersion);
        // Also true in any new-style bootloader mode, whatever the stored version.
        return IsFirmwareUpdateAvailable(CurrentMajorVersion, CurrentMinorVersion) || IsInNewBootloaderMode();
    }

    public bool IsBootloaderUpdateAvailable()
    {
        return IsInOldBootLoaderMode();
    }

    public bool DoesCurrentBootloaderNeedToBeUpdated()
    {
        byte CurrentMajorVersion, CurrentMinorVersion;
        GetFirmwareVersion(out CurrentMajorVersion, out CurrentMinorVersion);
        // Uses the stored minor version only, so the result depends on
        // UpdateFirmwareVersionFromPacket having run.
        return IsBootLoaderUpdateAvailable(CurrentMinorVersion);
    }

    public bool IsAnyUpdateAvailable()
    {
        return IsFirmwareUpdateAvailable() || IsBootloaderUpdateAvailable();
    }

    public void SetCachedGameID(byte ID)
    {
        // GetBootloaderGameID returns this value for generic bootloaders.
        CachedGameID = ID;
    }
}
