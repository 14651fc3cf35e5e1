using UnityEngine;

//enums
public enum EMissionType
{
    /// <summary>
    /// NOT_PRESENT comes first, so a default value means no mission. ALL_MISSIONS comes after every
    /// real type.
    /// </summary>
    EMT_NOT_PRESENT,
    EMT_ESTABLISH_COMM_RADIO,
    EMT_DESTROY_THE_WEAPON_CRATES,
    EMT_DEFEAT_THE_GUARDS,
    EMT_RESCUE_THE_HOSTAGES,
	EMT_ENDLESS,
    EMT_ALL_MISSIONS,
}

//For the Unlock table
public enum UpgradeType
{
	Armor,
	Melee_Attack,
	Ranged_Attack,
	None,
}

//State of the game
public enum GameState
{
	/// <summary>
	/// WhimsyParameters treats GS_None as "no playlist change".
	/// </summary>
	GS_None,
	GS_Gameplay_Exploration,			//You exploring
	GS_Gameplay_Combat,					//In combat mode
	GS_Paused_Menu,						//Paused Player Is In Menu
	GS_Paused_Disconnect,				//Paused Player Disconnected
	GS_Paused_Recalibrate,				//Paused Player Recalibrating
	GS_Mission_Complete,				//Mission Complete
	GS_GameOver,						//Player Is Dead
}
