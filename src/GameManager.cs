/*
 * A persistent singleton that, on Awake, turns the serialized mission list into a name-keyed
 * dictionary and localizes each entry. It also holds the mission manager and the grapple point
 * manager that other objects register with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : Singleton<GameManager> 
{
	MissionManager MissionManager;
	GrapplePointStateManager GrapplePointManager;

	[SerializeField]
    List<MissionDataContainer> MissionData = new List<MissionDataContainer>();
    Dictionary<string,MainMenuMissionData> _MissionData = new Dictionary<string, MainMenuMissionData>();

    void Awake()
    {
        MakePersistent();
        PopulateDictionary();
    }

    void PopulateDictionary()
    {
        for(int i = 0; i < MissionData.Count; i++)
        {
            // Dictionary.Add throws on a duplicate key, so every mission Name in the list must be
            // unique.
            _MissionData.Add(MissionData[i].Name, MissionData[i].Data);
            _MissionData[MissionData[i].Name].Localize();
        }
    }

    public MainMenuMissionData GetMissionData(string LevelName)
    {
        // The indexer throws KeyNotFoundException for an unknown name; callers can check
        // MissionExists first.
        return _MissionData[LevelName];
    }

    public bool MissionExists(string LevelName)
    {
        return _MissionData.ContainsKey(LevelName);
    }

	public void RegisterGrapplePointManager(GrapplePointStateManager InGrapplePointManager)
	{
		GrapplePointManager = InGrapplePointManager;
	}

	public void RegisterMissionManager(MissionManager InMissionManager)
	{
		MissionManager = InMissionManager;
	}

	public GrapplePointStateManager GetGrapplePointManager()
	{
		return GrapplePointManager;
	}

	public MissionManager GetMissionManager()
	{
		return MissionManager;
	}
}
