using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The MainMenuMissionData assets and GameManager's list of them, keyed by mission identifier.
/// Each asset is made once per start of the program, so the menu's items and GameManager point at
/// the same asset, as scenes share an asset file in the editor.
/// </summary>
public static class Missions
{
    public const string Story = "Docks_Mission_1";
    public const string Locked = "Docks_Mission_2";
    public const string Endless = "Endless";
    public const string Tutorial = "Tutorial";

    static readonly string[] Names = { "Main_Menu", Story, Locked, Endless, Tutorial };
    static readonly EMissionType[] Types = { EMissionType.EMT_NOT_PRESENT, EMissionType.EMT_ESTABLISH_COMM_RADIO, EMissionType.EMT_RESCUE_THE_HOSTAGES, EMissionType.EMT_ENDLESS, EMissionType.EMT_DEFEAT_THE_GUARDS };
    static readonly Dictionary<string, MainMenuMissionData> assets = new Dictionary<string, MainMenuMissionData>();

    public static List<MissionDataContainer> Data()
    {
        List<MissionDataContainer> data = new List<MissionDataContainer>();
        foreach (string name in Names)
        {
            data.Add(new MissionDataContainer { Name = name, Data = Get(name) });
        }
        return data;
    }

    public static MainMenuMissionData Get(string levelName)
    {
        MainMenuMissionData data;
        if (!assets.TryGetValue(levelName, out data) || data == null)
        {
            data = Mission(levelName, Types[System.Array.IndexOf(Names, levelName)]);
            assets[levelName] = data;
        }
        return data;
    }

    static MainMenuMissionData Mission(string levelName, EMissionType type)
    {
        MainMenuMissionData data = Editor.Asset<MainMenuMissionData>(levelName);
        data.LevelName = levelName;
        data.MissionType = type;
        data.IsLeaderboard = type == EMissionType.EMT_ENDLESS;
        data.ExplorationPlaylist = "Exploration_Music";
        data.CombatPlaylist = "Combat_Music";
        data.MenuPlaylist = "Menu_Music";
        data.DeathPlaylist = "Death_Music";
        return data;
    }
}
