using UnityEngine;

/// <summary>
/// Base tracker: a prompt finishes once every tracker reports DidEventHappen.
/// </summary>
[System.Serializable]
public class GameEventTracker : ScriptableObject
{
	/// <summary>
	/// Never cleared in this base class, so once set it stays set unless a derived tracker resets
	/// it.
	/// </summary>
	protected bool EventHappened = false;

	public virtual void InitializeEventTracker()
	{}

	//called once per Update or Coroutine pass in the TutorialPrompt, allows derived trackers to check tracking once per Update
	public virtual void UpdateEventTracker()
	{}


	public bool DidEventHappen()
	{
		return EventHappened;
	}
}
