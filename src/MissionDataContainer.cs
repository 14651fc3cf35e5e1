using UnityEngine;

//This contains all the missions data in a mission.
[System.Serializable]
public struct MissionDataContainer
{
	/// <summary>
	/// Name labels the mission data in the inspector list.
	/// </summary>
	public string Name;
	public MainMenuMissionData Data;
}

[System.Serializable]
public struct Mission
{
	public string NameKey;
    public EMissionType EMT_Type;
	public MissionParameter[] Parameters;
}
