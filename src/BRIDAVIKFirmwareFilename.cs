/*
 * Holds a firmware base name and a major and minor version as public static fields that other code
 * can read and change.
 */
using System;

public class BRIDAVIKFirmwareFilename
{
    public static string Name = "fw_bridavik_01762_pd_15542_dfu";
    public static Byte MajorVersion = 1;
    public static Byte MinorVersion = 19;
}
