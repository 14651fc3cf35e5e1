using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The MainMenuMissionData assets and GameManager's list of them, keyed by mission identifier.
/// </summary>
public static class Missions
{
    public const string Story = "Docks_Mission_1";

    public static List<MissionDataContainer> Data()
    {
        return new List<MissionDataContainer>
        {
            Entry("Main_Menu", Mission("Main_Menu", EMissionType.EMT_NOT_PRESENT)),
            Entry(Story, Mission(Story, EMissionType.EMT_DEFEAT_THE_GUARDS)),
        };
    }

    static MissionDataContainer Entry(string name, MainMenuMissionData data)
    {
        return new MissionDataContainer { Name = name, Data = data };
    }

    static MainMenuMissionData Mission(string levelName, EMissionType type)
    {
        MainMenuMissionData data = Editor.Asset<MainMenuMissionData>(levelName);
        data.LevelName = levelName;
        data.MissionType = type;
        data.ExplorationPlaylist = "Exploration_Music";
        data.CombatPlaylist = "Combat_Music";
        data.MenuPlaylist = "Menu_Music";
        data.DeathPlaylist = "Death_Music";
        return data;
    }
}
