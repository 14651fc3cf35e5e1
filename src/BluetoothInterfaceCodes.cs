/// <summary>
/// Holds two mutable static byte codes, named universal and game.
/// </summary>
class BluetoothInterfaceCodes
{
	public static byte UNIVERSAL_CODE = 0x02;
	public static byte GAME_CODE = 0x01;
}
