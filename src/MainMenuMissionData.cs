/*
 * Asset describing one menu mission: its level name, type, equipment images and stats, playlists
 * and display strings. Localize fills the four display strings from the localization table. Three
 * of the keys are LevelName with a suffix, and MissionTypeOverride is used as a key by itself.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Batman/Main Menu Mission Data")]
public class MainMenuMissionData : ScriptableObject {

	//Data
	public string LevelName;
	public EMissionType MissionType;

	// Unique
	public Material EquipmentImageLocked;
	public Material EquipmentImageUnlocked;
	public string MissionTypeOverride;
	public int EqupimentHealth;
	public int EquipmentMeleeAttackPower;
	public int EquipmentRangedAttackPower;

    public bool IsLeaderboard;

    //  Playlists 
    public string ExplorationPlaylist;
	public string CombatPlaylist;
	public string MenuPlaylist;
	public string DeathPlaylist;

	// Localized strings mostly because their being all caps messs with UI
	public string MissionNameString;
	public string MissionStoryString;
	public string MissionObjectiveString;
	public string MissionOverrideString;

	public void Localize()
	{
		// For LevelName "Level1", the key looked up is "Level1_Title".
		MissionNameString = I2.Loc.ScriptLocalization.Get(LevelName + "_Title");
		MissionStoryString = I2.Loc.ScriptLocalization.Get(LevelName + "_Story");
		MissionObjectiveString = I2.Loc.ScriptLocalization.Get(LevelName + "_Objectives");
		MissionOverrideString = I2.Loc.ScriptLocalization.Get(MissionTypeOverride);
	}

}
