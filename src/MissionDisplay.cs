/*
 * Fills mission texts from a MainMenuMissionData and switches between an objective view and an
 * endless-mode leaderboard. Localized labels for the leaderboard and four mission types are
 * fetched once in Awake through I2 Localization, so they use the language active at that moment.
 * SetMissionDisplay shows the objective text and the leaderboard as opposites.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDisplay : MonoBehaviour {

	public Text MissionName;
	public Text MissionStory;
	public Text MissionTypeString;
	public Text MissionObjectiveString;
	public Leaderboard EndlessLeaderboard;

	string LeaderboardString;
	string EMT_ESTABLISH_COMM_RADIO;
	string EMT_DESTROY_THE_WEAPON_CRATES;
	string EMT_DEFEAT_THE_GUARDS;
	string EMT_RESCUE_THE_HOSTAGES;

	// Use this for initialization
	void Awake () 
	{	
		LeaderboardString = I2.Loc.ScriptLocalization.Get ("LEADERBOARD");
		EMT_ESTABLISH_COMM_RADIO = I2.Loc.ScriptLocalization.Get ("EMT_ESTABLISH_COMM_RADIO");
		EMT_DESTROY_THE_WEAPON_CRATES = I2.Loc.ScriptLocalization.Get ("EMT_DESTROY_THE_WEAPON_CRATES");
		EMT_DEFEAT_THE_GUARDS = I2.Loc.ScriptLocalization.Get ("EMT_DEFEAT_THE_GUARDS");
		EMT_RESCUE_THE_HOSTAGES = I2.Loc.ScriptLocalization.Get ("EMT_RESCUE_THE_HOSTAGES");
	}

	void SetMissionDisplay( bool bEnable )
	{
		MissionObjectiveString.gameObject.SetActive(bEnable);
		EndlessLeaderboard.gameObject.SetActive (!bEnable);
	}

	public void DisplayNewMissionData( MainMenuMissionData InData )
	{
		// The objective text is set even for leaderboard entries, where it is then hidden.
		MissionName.text = InData.MissionNameString;
		MissionStory.text = InData.MissionStoryString;
		MissionObjectiveString.text = InData.MissionObjectiveString;

		if (!InData.IsLeaderboard) 
		{
			SetMissionDisplay (true);
			// A null or empty MissionTypeOverride makes the label come from the localized mission
			// type; otherwise MissionOverrideString is shown.
			if (InData.MissionTypeOverride == null || InData.MissionTypeOverride.Length == 0) {
				MissionTypeString.text = GetMissionTypeString (InData.MissionType);
			} else {
				MissionTypeString.text = InData.MissionOverrideString;
			}
		} else 
		{
			MissionTypeString.text = LeaderboardString;
			SetMissionDisplay (false);
			// The entry texts are reloaded from saved scores each time a leaderboard item is
			// displayed.
			EndlessLeaderboard.UpdateLeaderboards ();
		}
	}

	string GetMissionTypeString( EMissionType MissionType )
	{
		// EMT_NOT_PRESENT, EMT_ALL_MISSIONS and any value without a case return an empty string.
		string OutputString = string.Empty;
		switch( MissionType )
		{
		case EMissionType.EMT_NOT_PRESENT:
			break;
		case EMissionType.EMT_ESTABLISH_COMM_RADIO:
			OutputString = EMT_ESTABLISH_COMM_RADIO;
			break;
		case EMissionType.EMT_DESTROY_THE_WEAPON_CRATES:
			OutputString = EMT_DESTROY_THE_WEAPON_CRATES;
			break;
		case EMissionType.EMT_DEFEAT_THE_GUARDS:
			OutputString = EMT_DEFEAT_THE_GUARDS;
			break;
		case EMissionType.EMT_RESCUE_THE_HOSTAGES:
			OutputString = EMT_RESCUE_THE_HOSTAGES;
			break;
		case EMissionType.EMT_ALL_MISSIONS:
			break;
		}

		return OutputString;
	}
}
