using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the entry texts from saved scores once; later calls keep the first values.
/// </summary>
public class Leaderboard : MonoBehaviour 
{
	public Text[] LeaderboardEntries = new Text[6];

	bool bLeaderboardLoaded;

	public void UpdateLeaderboards()
	{
		if(!bLeaderboardLoaded)
		{
			for (int i = 0; i < LeaderboardEntries.Length; i++) {
				// The saved board must hold at least as many scores as there are entries.
				LeaderboardEntries [i].text = Singleton<PeristantManager>.Instance.GetLeaderboards () [i].ToString ();
			}
			bLeaderboardLoaded = true;
		}
	}


}
