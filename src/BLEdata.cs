/// <summary>
/// Keeps the Bluetooth plugin's object, which outlives ToyBLE.
/// </summary>
public static class BLEdata
{
    public static BluetoothDeviceScript bluetoothDeviceScript;
}
