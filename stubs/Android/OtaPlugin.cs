// Stand-in for the com.pellato.otaplugin.OTA Android plugin: finds the BRIDAVIK controller's bootloader, connects to it and uploads the firmware file the game wrote, its progress advanced from real time on each call.
using System;
using System.IO;
using UnityEngine;

namespace Devices
{
    internal class OtaPlugin
    {
        // The game's OTAPluginState numbers.
        const int StateIdle = 0;
        const int StateScanStart = 1;
        const int StateScanning = 2;
        const int StateScanFinished = 3;
        const int StateUpdateStart = 4;
        const int StateUpdating = 5;
        const int StateUpdateFinished = 6;
        const int StateError = 9;

        const float ScanTime = 5f;
        const float ConnectTime = 1f;
        const float UploadSetupTime = 2f;
        const float BytesPerSecond = 20000f;

        static readonly string[] BootloaderNames = { "BRIDAVIK_B1", "BRIDAVIK_B2", "BRIDAVIK_BX", "BRIDAVIK_BL" };

        string firmwarePath = string.Empty;
        string firmwareName = string.Empty;
        int state;
        int errorCode;
        string errorString = string.Empty;
        float stepStart;
        string deviceName = string.Empty;
        string deviceAddress = string.Empty;
        Action linkLost;
        bool lostDevice;
        float uploadTime;
        float percent;
        int printedQuarter;

        /// <summary>Made with the player's activity, which it does not need here.</summary>
        public OtaPlugin(AndroidJavaObject activity)
        {
        }

        public bool InitPlugin()
        {
            CloseLink();
            state = StateIdle;
            percent = 0f;
            deviceName = string.Empty;
            deviceAddress = string.Empty;
            ResetErrorCode();
            return true;
        }

        public void SetFirmwarePath(string path)
        {
            firmwarePath = path;
        }

        public void SetFirmwareFileName(string name)
        {
            firmwareName = name;
        }

        /// <summary>Scans for a bootloader and, once found, connects and uploads the firmware file to it.</summary>
        public bool ScanForDevices(int id)
        {
            CloseLink();
            state = StateScanStart;
            stepStart = Time.unscaledTime;
            percent = 0f;
            deviceName = string.Empty;
            deviceAddress = string.Empty;
            Debug.Print("ota", "scanning");
            return true;
        }

        public bool CheckFirmwareVersion(string build)
        {
            Advance();
            return deviceAddress.Length > 0;
        }

        public bool UpdateFirmware(string gameObjectName, string address, string firmwareFile, int id)
        {
            Advance();
            BridavikController device = BridavikController.Instance;
            if (state == StateUpdateStart || state == StateUpdating || !device.inBootloader || address != device.address)
            {
                return false;
            }
            firmwareName = firmwareFile;
            StartUpload(device);
            return true;
        }

        public float GetPercentDone()
        {
            Advance();
            return percent;
        }

        public string GetDeviceName()
        {
            Advance();
            return deviceName;
        }

        public string GetDeviceHardwareAddress()
        {
            Advance();
            return deviceAddress;
        }

        public int GetState()
        {
            Advance();
            return state;
        }

        public int GetErrorCode()
        {
            Advance();
            return errorCode;
        }

        public string GetErrorString()
        {
            return errorString;
        }

        public void ResetErrorCode()
        {
            // Also leaves a finished scan that found nothing.
            if (errorCode != 0 || state == StateError)
            {
                state = StateIdle;
            }
            errorCode = 0;
            errorString = string.Empty;
        }

        public string GetPluginVersion()
        {
            return "1.0";
        }

        void Advance()
        {
            float now = Time.unscaledTime;
            BridavikController device = BridavikController.Instance;
            switch (state)
            {
                case StateScanStart:
                    state = StateScanning;
                    break;

                case StateScanning:
                    if (device.isOn && Array.IndexOf(BootloaderNames, device.advertisedName) >= 0)
                    {
                        deviceName = device.advertisedName;
                        deviceAddress = device.address;
                        state = StateScanFinished;
                        stepStart = now;
                        Debug.Print("ota", "found " + deviceName);
                    }
                    else if (now - stepStart >= ScanTime)
                    {
                        // The scan ends without a device: the error rides on the finished scan.
                        state = StateScanFinished;
                        errorCode = 1;
                        errorString = "device not found";
                        Debug.Print("ota", "error 1 device not found");
                    }
                    break;

                case StateScanFinished:
                    if (deviceAddress.Length > 0 && now - stepStart >= ConnectTime)
                    {
                        StartUpload(device);
                    }
                    break;

                case StateUpdateStart:
                    state = StateUpdating;
                    break;

                case StateUpdating:
                    if (lostDevice)
                    {
                        Fail(3, "device disconnected");
                        break;
                    }
                    // Finishes on the call after the one that reported the whole image sent.
                    bool sent = percent >= 1f;
                    percent = Mathf.Clamp01((now - stepStart) / uploadTime);
                    int quarter = Mathf.FloorToInt(percent * 4f);
                    if (quarter > printedQuarter && quarter < 4)
                    {
                        printedQuarter = quarter;
                        Debug.Print("ota", (quarter * 25) + "%");
                    }
                    if (sent)
                    {
                        CloseLink();
                        state = StateUpdateFinished;
                        Debug.Print("ota", "done");
                        device.InstallFirmware(firmwareName);
                    }
                    break;
            }
        }

        void StartUpload(BridavikController device)
        {
            string file = Path.Combine(firmwarePath, firmwareName + ".zip");
            if (!File.Exists(file))
            {
                Fail(2, "firmware file not found: " + file);
                return;
            }
            lostDevice = false;
            Action lost = () => lostDevice = true;
            if (!device.Connect(device.address, lost))
            {
                Fail(1, "device not found");
                return;
            }
            linkLost = lost;
            uploadTime = UploadSetupTime + new FileInfo(file).Length / BytesPerSecond;
            stepStart = Time.unscaledTime;
            percent = 0f;
            printedQuarter = 0;
            state = StateUpdateStart;
        }

        void CloseLink()
        {
            if (linkLost != null)
            {
                BridavikController.Instance.Disconnect(linkLost);
                linkLost = null;
            }
        }

        void Fail(int code, string text)
        {
            CloseLink();
            state = StateError;
            errorCode = code;
            errorString = text;
            Debug.Print("ota", "error " + code + " " + text);
        }
    }
}
