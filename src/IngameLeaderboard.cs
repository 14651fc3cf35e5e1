/*
 * Refreshes the inherited leaderboard texts each time it is enabled, shows the current score, and
 * moves a marker next to the entry the score reached.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IngameLeaderboard : Leaderboard 
{
	public Text PlayerScore;
	public GameObject YourScoreIndicator;

	void OnEnable()
	{
		UpdateLeaderboards ();

		PlayerScore.text = Singleton<PeristantManager>.Instance.GetCurrentScore().ToString();

		// -1 means the score did not reach the board; the marker is then hidden.
		int Index = Singleton<PeristantManager>.Instance.GetCurrentScoreIndex();
		if (Index != -1) 
		{
			UpdateScoreIndicator (Index);
		}
		else
		{
			YourScoreIndicator.SetActive (false);
		}
	}

	void UpdateScoreIndicator(int InIndex)
	{
		YourScoreIndicator.SetActive (true);
		// Only Y is copied from the entry, so the marker keeps its own X and Z. InIndex must be a
		// valid index into LeaderboardEntries.
		YourScoreIndicator.transform.position = WadeUtils.SetY (YourScoreIndicator.transform.position, LeaderboardEntries[InIndex].transform.position.y);
	}
}
