/*
 * Counts combat events raised by the CombatManager singleton. Every kind enabled by a Track flag
 * feeds the same handler and counter. When the count reaches EventCount, the handler is removed
 * from all six events and the event is marked as happened.
 */
using UnityEngine;
using LinqTools;

/// <summary>
/// This will monitor any number of combat events to see if a given count has been reached yet
/// </summary>
public class CombatEventTracker : GameEventTracker
{
	public bool TrackCombatStart = false;
	public bool TrackFlourishStart = false;
	public bool TrackFlourishSucceeded = false;
	public bool TrackFlourishFailed = false;
	public bool TrackPlayerHitEnemy = false;
	public bool TrackPlayerBlocked = false;

	private int CurrentCount = 0;
	/// <summary>
	/// With 1, the first tracked event completes the tracker; with 3, the third. A value of 0 or
	/// less still needs one event, because the check runs only after an increment.
	/// </summary>
	public int EventCount = 1;

	public override void InitializeEventTracker()
	{
		// Resetting the count and removing the handler first lets the tracker be initialized again
		// without a double subscription. Removing a handler that is not attached does nothing for
		// C# events.
		CurrentCount = 0;
		UnsubscribeDelegates();

		if (TrackCombatStart)
		{
			Singleton<CombatManager>.Instance.OnCombatStart += OnCombatEvent;
		}
		if (TrackFlourishStart)
		{
			Singleton<CombatManager>.Instance.OnFlourishStart += OnCombatEvent;
		}
		if (TrackFlourishSucceeded)
		{
			Singleton<CombatManager>.Instance.OnFlourishSucceeded += OnCombatEvent;
		}
		if (TrackFlourishFailed)
		{
			Singleton<CombatManager>.Instance.OnFlourishFailed += OnCombatEvent;
		}
		if (TrackPlayerHitEnemy)
		{
			Singleton<CombatManager>.Instance.OnPlayerHitEnemy += OnCombatEvent;
		}
		if (TrackPlayerBlocked)
		{
			Singleton<CombatManager>.Instance.OnPlayerBlocked += OnCombatEvent;
		}
	}

	void UnsubscribeDelegates()
	{
		Singleton<CombatManager>.Instance.OnCombatStart     -= OnCombatEvent;
		Singleton<CombatManager>.Instance.OnFlourishStart   -= OnCombatEvent;
		Singleton<CombatManager>.Instance.OnFlourishSucceeded -= OnCombatEvent;
		Singleton<CombatManager>.Instance.OnFlourishFailed  -= OnCombatEvent;
		Singleton<CombatManager>.Instance.OnPlayerHitEnemy  -= OnCombatEvent;
		Singleton<CombatManager>.Instance.OnPlayerBlocked   -= OnCombatEvent;
	}

	void OnCombatEvent()
	{
		CurrentCount++;
		if (CurrentCount >= EventCount)
		{
			UnsubscribeDelegates();
			EventHappened = true;
		}
	}
}
