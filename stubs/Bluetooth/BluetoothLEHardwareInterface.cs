// Stand-in for the Unity Bluetooth LE plugin: scan, connect, subscribe, write and disconnect against the BRIDAVIK controller model, every callback run from the receiver's Update on the main thread.
using System;
using System.Collections.Generic;
using Devices;
using UnityEngine;

public enum BLE_STATE
{
    UNKNOWN,
    POWERED_OFF,
    POWERED_ON
}

public class BluetoothInfo
{
    public string name;
    public string uuid;
    public int rssi;
}

/// <summary>The object the plugin creates to receive its native callbacks and run them on the main thread.</summary>
public class BluetoothDeviceScript : MonoBehaviour
{
    const float NotifyInterval = 1f / 60f;

    public List<BluetoothInfo> DiscoveredDeviceList = new List<BluetoothInfo>();

    internal readonly List<Action> pending = new List<Action>();
    internal string[] wantedNames = new string[0];
    internal string[] scanServices;
    internal Action<int, string, string, string> scanAction;

    internal string linkedAddress;
    internal Action linkLost;
    internal Action<int, string> disconnectAction;
    internal string notifyCharacteristic;
    internal Action<string, byte[]> notifyAction;
    internal float nextNotify;

    void Update()
    {
        Action[] due = pending.ToArray();
        pending.Clear();
        foreach (Action a in due)
        {
            a();
        }

        if (scanAction != null)
        {
            Scan();
        }

        float now = Time.unscaledTime;
        if (notifyAction != null && BridavikController.Instance.isNotifying && now + NotifyInterval * 0.25f >= nextNotify)
        {
            nextNotify += NotifyInterval;
            if (nextNotify <= now)
            {
                nextNotify = now + NotifyInterval;
            }
            notifyAction(notifyCharacteristic, BridavikController.Instance.Notification());
        }
    }

    void Scan()
    {
        BridavikController device = BridavikController.Instance;
        if (!device.advertising || !Wanted(device.advertisedName) || !Offered(device.advertisedService))
        {
            return;
        }
        foreach (BluetoothInfo known in DiscoveredDeviceList)
        {
            if (known.uuid == device.address && known.name == device.advertisedName)
            {
                return;
            }
        }
        BluetoothInfo info = new BluetoothInfo { name = device.advertisedName, uuid = device.address, rssi = device.rssi };
        DiscoveredDeviceList.Add(info);
        scanAction(0, info.uuid, info.name, info.rssi.ToString());
    }

    bool Wanted(string name)
    {
        if (wantedNames.Length == 0)
        {
            return true;
        }
        foreach (string wanted in wantedNames)
        {
            if (wanted.Length > 0 && name.StartsWith(wanted, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    bool Offered(string service)
    {
        if (scanServices == null || scanServices.Length == 0)
        {
            return true;
        }
        foreach (string s in scanServices)
        {
            // A 16-bit service id stands for its place in the Bluetooth base UUID.
            string full = s.Length == 4 ? "0000" + s + "-0000-1000-8000-00805f9b34fb" : s;
            if (string.Equals(full, service, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    void OnDestroy()
    {
        CloseLink();
    }

    internal void OnLinkLost(int id, string address)
    {
        linkedAddress = null;
        linkLost = null;
        notifyAction = null;
        if (disconnectAction != null)
        {
            Action<int, string> action = disconnectAction;
            pending.Add(() => action(id, address));
        }
    }

    internal void CloseLink()
    {
        if (linkLost != null)
        {
            BridavikController.Instance.Disconnect(linkLost);
        }
        linkedAddress = null;
        linkLost = null;
        notifyAction = null;
    }
}

public static class BluetoothLEHardwareInterface
{
    static BluetoothDeviceScript receiver;

    /// <summary>
    /// asCentral, asPeripheral and errorAction are ignored in this stub, so no error is ever
    /// reported. The plugin passes the roles on to the native side and reports its errors through
    /// errorAction.
    /// </summary>
    public static BluetoothDeviceScript Initialize(bool asCentral, bool asPeripheral, Action action, Action<string> errorAction, string wantedDevices, Action<BLE_STATE> statusChangedAction)
    {
        if (receiver != null)
        {
            DeInitialize(null);
        }
        receiver = new GameObject("BluetoothLEReceiver").AddComponent<BluetoothDeviceScript>();
        SetWantedDevices(wantedDevices);
        if (action != null)
        {
            receiver.pending.Add(action);
        }
        // The phone's Bluetooth is on.
        if (statusChangedAction != null)
        {
            // POWERED_ON is fixed in this stub. The plugin reports the adapter's actual state,
            // which can be POWERED_OFF.
            receiver.pending.Add(() => statusChangedAction(BLE_STATE.POWERED_ON));
        }
        return receiver;
    }

    public static void DeInitialize(Action action)
    {
        if (receiver != null)
        {
            receiver.CloseLink();
            UnityEngine.Object.Destroy(receiver.gameObject);
        }
        receiver = null;
        if (action != null)
        {
            action();
        }
    }

    /// <summary>Goes to the phone's system log, not to the screen.</summary>
    public static void Log(string message)
    {
    }

    public static void SetWantedDevices(string wantedDevices)
    {
        if (receiver != null)
        {
            receiver.wantedNames = string.IsNullOrEmpty(wantedDevices) ? new string[0] : wantedDevices.Split('|');
        }
    }

    /// <summary>Each device is reported once per scan; a new scan starts with an empty list.</summary>
    public static void ScanForPeripheralsWithServices(bool allowDuplicates, string[] serviceUUIDs, Action<int, string, string, string> action)
    {
        if (receiver == null)
        {
            return;
        }
        // allowDuplicates is ignored here, so a device is reported only once per scan. With
        // allowDuplicates true, the plugin keeps reporting a device as its advertisements arrive.
        receiver.DiscoveredDeviceList.Clear();
        receiver.scanServices = serviceUUIDs;
        receiver.scanAction = action ?? delegate { };
    }

    public static void StopScan()
    {
        if (receiver != null)
        {
            receiver.scanAction = null;
        }
    }

    public static void ConnectToPeripheral(int id, string uuid, Action<int, string> connectAction, Action<int, string, string> serviceAction, Action<int, string, string, string> characteristicAction)
    {
        BluetoothDeviceScript r = receiver;
        if (r == null || r.linkedAddress != null)
        {
            return;
        }
        Action lost = () => r.OnLinkLost(id, uuid);
        if (!BridavikController.Instance.Connect(uuid, lost))
        {
            // Nothing answers at that address.
            return;
        }
        r.linkedAddress = uuid;
        r.linkLost = lost;
        if (connectAction != null)
        {
            r.pending.Add(() => connectAction(id, uuid));
        }
        if (serviceAction != null)
        {
            r.pending.Add(() => serviceAction(id, uuid, BridavikController.Instance.advertisedService));
        }
        if (characteristicAction != null && !BridavikController.Instance.inBootloader)
        {
            r.pending.Add(() => characteristicAction(id, uuid, BridavikController.ServiceUUID, BridavikController.CommandUUID));
            r.pending.Add(() => characteristicAction(id, uuid, BridavikController.ServiceUUID, BridavikController.NotifyUUID));
        }
    }

    public static void OnDisconnectPeripheral(int id, Action<int, string> disconnectAction)
    {
        if (receiver != null)
        {
            receiver.disconnectAction = disconnectAction;
        }
    }

    public static void DisconnectPeripheral(int id, string uuid, Action<int, string> action)
    {
        BluetoothDeviceScript r = receiver;
        if (r == null || r.linkedAddress == null || !string.Equals(r.linkedAddress, uuid, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }
        r.CloseLink();
        Action<int, string> done = action ?? r.disconnectAction;
        if (done != null)
        {
            r.pending.Add(() => done(id, uuid));
        }
    }

    public static void SubscribeCharacteristic(int id, string uuid, string serviceUUID, string characteristicUUID, Action<string> notificationAction, Action<string, byte[]> dataAction)
    {
        BluetoothDeviceScript r = receiver;
        if (!Linked(r, uuid) || BridavikController.Instance.inBootloader || !string.Equals(characteristicUUID, BridavikController.NotifyUUID, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }
        BridavikController.Instance.SetNotify(true);
        r.notifyCharacteristic = characteristicUUID;
        r.notifyAction = dataAction;
        r.nextNotify = Time.unscaledTime + 1f / 60f;
        if (notificationAction != null)
        {
            r.pending.Add(() => notificationAction(characteristicUUID));
        }
    }

    public static void UnSubscribeCharacteristic(int id, string uuid, string serviceUUID, string characteristicUUID, Action<string> action)
    {
        BluetoothDeviceScript r = receiver;
        if (!Linked(r, uuid) || r.notifyAction == null)
        {
            return;
        }
        r.notifyAction = null;
        BridavikController.Instance.SetNotify(false);
        if (action != null)
        {
            r.pending.Add(() => action(characteristicUUID));
        }
    }

    /// <summary>
    /// withResponse is ignored in this stub. The plugin uses it to choose between a write with
    /// response and one without.
    /// </summary>
    public static void WriteCharacteristic(int id, string uuid, string serviceUUID, string characteristicUUID, byte[] data, int length, bool withResponse, Action<string> action)
    {
        BluetoothDeviceScript r = receiver;
        if (!Linked(r, uuid))
        {
            return;
        }
        byte[] sent = new byte[Math.Min(length, data.Length)];
        Array.Copy(data, sent, sent.Length);
        // A command that reboots the controller cuts the link before its response comes back.
        if (BridavikController.Instance.Write(characteristicUUID, sent) && r.linkedAddress != null && action != null)
        {
            r.pending.Add(() => action(characteristicUUID));
        }
    }

    static bool Linked(BluetoothDeviceScript r, string uuid)
    {
        return r != null && r.linkedAddress != null && string.Equals(r.linkedAddress, uuid, StringComparison.OrdinalIgnoreCase);
    }
}
