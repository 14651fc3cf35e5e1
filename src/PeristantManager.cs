/*
 * A persistent singleton holding the loaded save data and values derived from it. SetSaveData
 * builds the equipment bonuses from the completed levels through the unlock table. The other
 * members query or update balloons, finished levels, controller type and the endless leaderboard,
 * and remember the last endless score with its place. Some members guard against missing save
 * data; the balloon, leaderboard, started and completed queries need SetSaveData first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PeristantManager : Singleton<PeristantManager>
{
    public BatmanUnlockTable ProgressionUnlockTable;
    BatmanSaveData SaveData;
    BatmanStats BatmanEquipmentBonsues;

    int CurrentScoreIndex;
    int CurrentScore;

	void Start () {
	    
	}
	
	void Update () {
	
	}

    void Awake()
    {
        MakePersistent();
    }

    public void SetSaveData(object InObject)
    {
        // The cast throws InvalidCastException unless the object is a BatmanSaveData.
        SaveData = (BatmanSaveData)InObject;
        ProgressionUnlockTable.Intialize();
        BatmanEquipmentBonsues = ProgressionUnlockTable.GetBatmanBonuses(SaveData.CompletedLevels);
    }

    public BatmanStats GetEquipmentBonus()
    {
        return BatmanEquipmentBonsues;
    }

    public BatmanUpgradeData GetMissionUpgrade(string MissionName)
    {
        // A finished mission yields an upgrade of type None with value 0.
        if(CheckIfItemIsUnlocked(MissionName))
        {
            return new BatmanUpgradeData(UpgradeType.None, 0);
        }

        return ProgressionUnlockTable.GetLevelUpgrade(MissionName);
    }

    public void OnBallonDestroyed(string BallonName)
    {
        SaveData.AddBallonToSaveData(BallonName);
    }

    public bool IsBallonDestroyed(string BallonName)
    {
        return SaveData.CheckIfBallonIsDestroyed(BallonName);
    }

    public void LevelFinished(string LevelName)
    {
        if(SaveData != null)
        {
            SaveData.AddCompletedLevel(LevelName);
        }
    }

    public void AddNewHighScore(int Score)
    {
        if (SaveData != null)
        {
            // The index is reset to -1 before the lookup; without save data, the score and index
            // keep their previous values.
            CurrentScoreIndex = -1;
            CurrentScore = Score;
            SaveData.CheckIfNewHighScore(Score);
            CurrentScoreIndex = SaveData.FindScorePlace(Score);
        }
    }

    public bool CheckIfItemIsUnlocked(string LeveLName)
    {
        if(SaveData != null)
        {
            return SaveData.CheckIfLevelFinished(LeveLName);
        }
        return false;
    }

    /// <summary>
    /// Every level name from SaveManager must be finished. The first true result sets CompletedGame
    /// and saves; later calls skip the save.
    /// </summary>
    public bool CheckIfGameCompleted()
    {
        // We can cache this value if people think this function call is slow
        string[] AllLevels = Singleton<SaveManager>.Instance.GetAllLevelNames();
        for (int i = 0; i < AllLevels.Length; i++ )
        {
            if (!SaveData.CheckIfLevelFinished(AllLevels[i]))
            {
                return false;
            }
        }
        if (!SaveData.CompletedGame)
        {
            SaveData.CompletedGame = true;
            Singleton<SaveManager>.Instance.Save(false);
        }
        return true;
    }

    public bool HasGameStarted()
    {
        return SaveData.CompletedLevels.Count != 0;
    }

    public bool HasGameBeenCompleted()
    {
        return SaveData.CompletedGame;
    }

    public List<int> GetLeaderboards()
    {
        return SaveData.EndlessLeaderboard;
    }

    public int GetCurrentScore()
    {
        return CurrentScore;
    }

    public int GetCurrentScoreIndex()
    {
        return CurrentScoreIndex;
    }

    public void SetControllerType(byte GameID)
    {
        if (SaveData != null)
        {
            SaveData.SetControllerType(GameID);
        }
    }

    public byte GetControllerType()
    {
        if (SaveData != null)
        {
            return SaveData.GetControllerType();
        }
        // Without save data, the universal controller code is returned.
        return BluetoothInterfaceCodes.UNIVERSAL_CODE;
    }
}
