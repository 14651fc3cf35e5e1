// Stand-in for the BRIDAVIK Bluetooth controller: advertises while on, acts on the game's writes and builds its 20-byte notifications from its buttons, orientation, battery and game id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Devices
{
    public class BridavikController
    {
        public const string ServiceUUID = "77AE0001-719E-B8BE-E611-DC493E2E5058";
        public const string CommandUUID = "77AE0002-719E-B8BE-E611-DC493E2E5058";
        public const string NotifyUUID = "77AE0003-719E-B8BE-E611-DC493E2E5058";
        public const string BootloaderServiceUUID = "0000fe59-0000-1000-8000-00805f9b34fb";

        const string AppAddress = "C4:4F:33:0A:17:52";
        const string BootloaderAddress = "C4:4F:33:0A:17:53";  // bootloaders advertise on the next address
        const float HalfRoot2 = 0.70710678f;
        const float SwingPerPacket = 15f;  // a quick hand: 900 degrees a second

        /// <summary>
        /// How the motion sensor sits in the handle: a half turn about the line between the handle's
        /// left and its front (ControlSaber's SensorEuler turns it back into the saber's pose).
        /// </summary>
        static readonly Quaternion Mounting = new Quaternion(-HalfRoot2, 0f, HalfRoot2, 0f);

        /// <summary>The controller in reach of the phone; the host may put a fresh one here.</summary>
        public static BridavikController Instance = new BridavikController();

        public int rssi = -50;
        public byte gameId = 0x01;
        public string firmwareVersion = "factory";

        bool on = true;
        bool bootloader;
        bool magEnabled = true;
        bool magCalibrating;
        bool notifying;
        byte schema = 6;
        byte buttons;
        int battery = 3;
        Quaternion orientation = Quaternion.identity;  // the handle now
        Quaternion held = Quaternion.identity;  // where the hand takes it
        readonly List<Action> links = new List<Action>();

        public bool isOn
        {
            get { return on; }
        }

        public bool inBootloader
        {
            get { return bootloader; }
        }

        public Quaternion rotation
        {
            get { return orientation; }
        }

        // Host side: the player's hands on the controller.

        public void Press(string button)
        {
            buttons |= ButtonBit(button);
        }

        public void Release(string button)
        {
            buttons &= (byte)~ButtonBit(button);
        }

        /// <summary>
        /// The hand swings the handle to this orientation in the player's frame, Euler degrees as
        /// Unity's: 0 0 0 is level and pointing ahead; x pitches it down, y turns it right, z rolls
        /// it left.
        /// </summary>
        public void Tilt(float x, float y, float z)
        {
            held = Quaternion.Euler(x, y, z);
        }

        public void SetBattery(int level)
        {
            battery = Mathf.Clamp(level, 0, 3);
        }

        public void PowerOff()
        {
            on = false;
            DropLinks();
        }

        /// <summary>Boots the application firmware, also when it was switched off in its bootloader.</summary>
        public void PowerOn()
        {
            on = true;
            bootloader = false;
        }

        static byte ButtonBit(string button)
        {
            switch (button)
            {
                case "secondary": return 0x01;
                case "primary": return 0x02;
                case "home": return 0x04;
                case "up": return 0x10;
                case "down": return 0x20;
                case "left": return 0x40;
                case "right": return 0x80;
            }
            throw new ArgumentException("no button " + button);
        }

        // Radio side, used by the phone's Bluetooth and OTA stand-ins.

        internal bool advertising
        {
            get { return on && links.Count == 0; }
        }

        internal string advertisedName
        {
            get
            {
                if (!bootloader)
                {
                    return "BRIDAVIK_Controller";
                }
                return gameId == 0x02 ? "BRIDAVIK_B2" : "BRIDAVIK_B1";
            }
        }

        internal string advertisedService
        {
            get { return bootloader ? BootloaderServiceUUID : ServiceUUID; }
        }

        internal string address
        {
            get { return bootloader ? BootloaderAddress : AppAddress; }
        }

        /// <summary>
        /// A link from the phone: while advertising, or joining the phone's link that is already up
        /// (clients on one phone share it). onLinkLost runs when the controller drops the link.
        /// </summary>
        internal bool Connect(string toAddress, Action onLinkLost)
        {
            if (!on || !string.Equals(toAddress, address, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            links.Add(onLinkLost);
            return true;
        }

        /// <summary>The phone closes its link; the controller advertises again when no link is left.</summary>
        internal void Disconnect(Action onLinkLost)
        {
            links.Remove(onLinkLost);
            notifying = notifying && links.Count > 0;
        }

        void DropLinks()
        {
            Action[] lost = links.ToArray();
            links.Clear();
            notifying = false;
            foreach (Action a in lost)
            {
                a();
            }
        }

        /// <summary>A write to one of its characteristics; false when it has no such characteristic.</summary>
        internal bool Write(string characteristic, byte[] data)
        {
            if (!on || bootloader || !string.Equals(characteristic, CommandUUID, StringComparison.OrdinalIgnoreCase) || data.Length == 0)
            {
                return false;
            }
            byte param = data.Length > 1 ? data[1] : (byte)0;
            switch (data[0])
            {
                case 0x00:
                    Debug.Print("controller", "connect");
                    break;
                case 0x03:
                    Debug.Print("haptic", param.ToString());
                    break;
                case 0x04:
                    schema = param;
                    Debug.Print("controller", "schema " + param);
                    break;
                case 0x05:
                    magEnabled = param != 0;
                    Debug.Print("controller", "magnetometer " + (magEnabled ? "on" : "off"));
                    break;
                case 0x06:
                    magCalibrating = param == 0;
                    Debug.Print("controller", "magnetometer calibration " + (magCalibrating ? "start" : "end"));
                    break;
                case 0x09:
                    if (param == 1)
                    {
                        Debug.Print("controller", "boot mode");
                        bootloader = true;
                        DropLinks();
                    }
                    break;
                default:
                    Debug.Print("controller", "unknown command 0x" + data[0].ToString("X2"));
                    break;
            }
            return true;
        }

        internal bool isNotifying
        {
            get { return notifying; }
        }

        /// <summary>The phone turns its notifications on or off (the characteristic's client configuration).</summary>
        internal void SetNotify(bool enable)
        {
            if (on && links.Count > 0 && enable != notifying)
            {
                notifying = enable;
                Debug.Print("controller", "notifications " + (enable ? "on" : "off"));
            }
        }

        /// <summary>The bootloader has received a whole image: it reboots into it.</summary>
        internal void InstallFirmware(string version)
        {
            firmwareVersion = version;
            bootloader = false;
            DropLinks();
            Debug.Print("controller", "firmware " + version);
        }

        internal byte[] Notification()
        {
            byte[] p = new byte[20];
            p[0] = (byte)((schema & 0x0F) | (battery << 4));
            p[5] = buttons;

            // The handle swings on toward where it is held; its sensor's rotation goes out in the
            // sensor's own axes: x to the left, y ahead, z up.
            orientation = Quaternion.RotateTowards(orientation, held, SwingPerPacket);
            Quaternion q = orientation * Mounting;
            PutShort(p, 7, -q.x);
            PutShort(p, 9, q.z);
            PutShort(p, 11, q.y);
            PutShort(p, 13, q.w);

            // Magnetometer status bits: 0 enabled, 1 calibrated, 2 data good.
            p[18] = (byte)((magEnabled ? 1 : 0) | (magCalibrating ? 0 : 2) | 4);
            p[19] = gameId;
            return p;
        }

        static void PutShort(byte[] p, int index, float value)
        {
            int v = Mathf.Clamp(Mathf.RoundToInt(value * 16384f), short.MinValue, short.MaxValue);
            p[index] = (byte)v;
            p[index + 1] = (byte)(v >> 8);
        }
    }
}
