using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the entry texts from saved scores.
/// </summary>
public class Leaderboard : MonoBehaviour 
{
	public Text[] LeaderboardEntries = new Text[6];

	public void UpdateLeaderboards()
	{
		for (int i = 0; i < LeaderboardEntries.Length; i++) {
			// The saved board must hold at least as many scores as there are entries.
			LeaderboardEntries [i].text = Singleton<PeristantManager>.Instance.GetLeaderboards () [i].ToString ();
		}
	}


}
