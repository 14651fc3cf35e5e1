/*
 * Keeps this game's player progress on top of ToysSaveData: names of completed levels and
 * collected balloons, a six-slot endless-mode score table, a game-completed flag and a controller
 * code. The constructor starts the score table full of descending default scores and sets the
 * controller to the universal code. Completing a level, posting a score and changing the
 * controller each call SaveManager.Save(false) right after updating state. Adding a balloon does
 * not save by itself.
 */
using System;
using System.Collections.Generic;

public class BatmanSaveData : ToysSaveData
{
  /// <summary>
  /// Capacity of EndlessLeaderboard. CheckIfNewHighScore appends while there are fewer entries than
  /// this, and replaces the lowest entry once the table is exactly full.
  /// </summary>
  private const int MAX_LEADERBOARDENTRIES = 6;

  public List<string> CompletedLevels;
  public List<string> CollectedBallons;
  public List<int> EndlessLeaderboard;
  public bool CompletedGame;
  public byte Controller;

  public BatmanSaveData() : base()
  {
    CompletedLevels = new List<string>();
    CollectedBallons = new List<string>();

    // Seeded with six descending defaults, so a fresh save is already full and a score must beat
    // 1000 to get in.
    EndlessLeaderboard = new List<int>(MAX_LEADERBOARDENTRIES)
    {
      50000,
      40000,
      30000,
      20000,
      10000,
      1000
    };

    Controller = BluetoothInterfaceCodes.UNIVERSAL_CODE;
  }

  /// <summary>
  /// Returns true for an empty requirement list. Each requirement is a linear Contains over
  /// CompletedLevels.
  /// </summary>
  public bool CheckIfLevelsFinished(List<string> UnlockList)
  {
    // Loop through all requirements for this challenge
		for (int i = 0; i < UnlockList.Count; ++i)
		{
			// All requirements were not finished
			if (!CompletedLevels.Contains(UnlockList[i]))
			{
				return false;
			}
		}
		
		// All were met, proceed.
		return true;
  }

  public bool CheckIfLevelFinished(string LevelName)
  {
    return CompletedLevels.Contains(LevelName);
  }

  public bool CheckIfBallonIsDestroyed(string BallonName)
  {
    return CollectedBallons.Contains(BallonName);
  }

  public void AddBallonToSaveData(string InBallonName)
  {
    CollectedBallons.AddUnique(InBallonName);
  }

  //Adds this level to completed and saves
  public void AddCompletedLevel(string LevelName)
  {
    CompletedLevels.AddUnique(LevelName);
    Singleton<SaveManager>.Instance.Save(false);
  }

  /// <summary>
  /// Trace on the default table: 2500 beats the last entry (1000), replaces it and is sorted into
  /// place, giving {50000,40000,30000,20000,10000,2500}; 1000 itself is ignored. The save runs even
  /// when nothing changed, and a table longer than six entries is left alone.
  /// </summary>
  public void CheckIfNewHighScore(int Score)
  {
    if(EndlessLeaderboard.Count < MAX_LEADERBOARDENTRIES)
    {
      EndlessLeaderboard.Add(Score);
      SortLeaderboardDescending();
    }
    else if(EndlessLeaderboard.Count == MAX_LEADERBOARDENTRIES)
    {
      //Strictly greater, as there is no reason to show the player a duplicate high score of their own
      if(Score > EndlessLeaderboard[EndlessLeaderboard.Count - 1])
      {
        EndlessLeaderboard[EndlessLeaderboard.Count - 1] = Score;
        SortLeaderboardDescending();
      }
    }
    Singleton<SaveManager>.Instance.Save(false);
  }

  public int FindScorePlace(int Score)
  {
    // Returns the zero-based index of the first equal score, or -1 if the score is absent. Because
    // the list is sorted descending, duplicates report the higher rank.
    return EndlessLeaderboard.FindIndex(x => x == Score);
  }

  public void SortLeaderboardDescending()
  {
    // Negating CompareTo turns the default ascending sort into descending order.
    EndlessLeaderboard.Sort((a, b) => -1 * a.CompareTo(b));
  }

  public void SetControllerType(byte GameID)
  {
    Controller = GameID;
    Singleton<SaveManager>.Instance.Save(false);
  }

  public byte GetControllerType()
  {
    return Controller;
  }
}
