using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This lets us define what to do when a tutorial completes (TutorialAction)
/// </summary>
[Serializable]
public struct TutorialAction
{
	public GameObject ObjectToEnable;
	public GameObject ObjectToDisable;

	//toggle the enabled state of the assigned GameObject
	public void TriggerAction()
	{
		if (ObjectToEnable != null){
			ObjectToEnable.SetActive(true);
		}
		if (ObjectToDisable != null){
			ObjectToDisable.SetActive(false);
		}
	}

}




/// <summary>
/// This allows us to define triggers that will finish this tutorial and then perform whimsy actions. It will also
/// have fields for global tutorials, that we hook up to the appropriate global tutorial trigger and limit data structures.
///
/// This is the object to drop into the scene to setup a tutorial prompt
/// </summary>
public class TutorialPrompt : MonoBehaviour
{
	[HideInInspector]public List<GameEventTracker> TutorialTriggerEvents = new List<GameEventTracker>();

	//the two whimsy lists control which actions are triggered on start and on completion
	public List<WhimsyParameters> TutorialStartWhimsy = new List<WhimsyParameters>();
	public List<WhimsyParameters> TutorialEndWhimsy = new List<WhimsyParameters>();

	//these two parameters define global tutorial data - the name has to match the GlobalTutorialLimit and GlobalTutorialTrigger
	public string GlobalTutorialName;
	public bool AutoStartTutorial = false;
	//keeps track of the tutorial triggering
	private eTutorialState TutorialState;

	bool IsRegistered = false;

	//sets up the starting state
	void Start()
	{
		// Registering can start the prompt at once when its global tutorial is active.
		TutorialState = eTutorialState.Idle;
		RegisterTutorial();
	}

	//sees if we have all triggers fulfilled, which triggers the tutorial actions
	void Update()
	{
		switch (TutorialState)
		{
			case eTutorialState.MatchingTutorialAction:
			CheckTutorialTriggers();
			break;
			
			case eTutorialState.Idle:
			// AutoStart is tried each frame while idle; StartTutorial is a no-op when finishing is
			// not allowed.
			if (AutoStartTutorial)
			{
				StartTutorial();
			}
			break;

			default:
			break;
		}
	}

	//initialize every trigger
	private void InitializeTutorialTriggers()
	{
		for (int i = 0; i < TutorialTriggerEvents.Count; ++i)
		{
			if (TutorialTriggerEvents[i] != null)
			{
				TutorialTriggerEvents[i].InitializeEventTracker();
			}
		}
	}

	//evaluate every trigger, and fire each action if they all match
	private void CheckTutorialTriggers()
	{
		//start on the assumption that all triggers match
		if (TutorialTriggerEvents.Count > 0)
		{
			for (int i = 0; i < TutorialTriggerEvents.Count; ++i)
			{
				// Trackers are updated in order and the loop stops at the first one not done, so
				// later trackers skip their update that frame.
				TutorialTriggerEvents[i].UpdateEventTracker();
				//see if any of them mismatch
				if (!TutorialTriggerEvents[i].DidEventHappen())
				{
					return;
				}
			}
		}
		//if all triggers matched, finish!
		TutorialCriteriaSatisfied();
	}


	//bring up the story points for this action
	private void TriggerWhimsy(List<WhimsyParameters> InWhimsyParams)
	{
		for (int i = 0; i < InWhimsyParams.Count; ++i)
		{
			if (InWhimsyParams[i] != null)
			{
				InWhimsyParams[i].HandleWhimsyEvent(gameObject, this);
			}
		}
	}




	//callback for derived tutorial actions
	protected void OnTutorialStarted()
	{
		TriggerWhimsy(TutorialStartWhimsy);
	}

	//Starts the tutorial check-routine of watching trigger events if the tutorial manager says we're clear to do so
	public void StartTutorial()
	{
		// Every prompt asks the manager here, so a null Instance fails even for a prompt with no
		// global name.
		if (TutorialManager.Instance.CanFinishGlobalTutorial(this))
		{
			// Guards against restarting a prompt that is matching, so its trackers keep their
			// progress.
			if (TutorialState != eTutorialState.MatchingTutorialAction)
			{
				InitializeTutorialTriggers();
				TutorialState = eTutorialState.MatchingTutorialAction;
				if (IsRegistered && IsGlobalTutorial())
				{
					TutorialManager.Instance.OnGlobalTutorialStarted(this);
				}
				OnTutorialStarted();
			}
		}
	}




	//callback for derived tutorial actions
	protected void OnTutorialCriteriaSatisfied()
	{
		TriggerWhimsy(TutorialEndWhimsy);
	}

	//private callback that is called when the tutorial has been completed. Triggers the actions and informs the global manager
	private void TutorialCriteriaSatisfied()
	{
		TutorialLog.Log("TutorialPrompt", "TutorialCriteriaSatisfied", GlobalTutorialName + " " + gameObject.name);
		//mark as satisfied
		TutorialState = eTutorialState.Finished;
		// Reported only while registered, so a finish counts once per registration.
		if (IsRegistered && IsGlobalTutorial())
		{
			//trigger additional tutorial logic in the manager
			TutorialManager.Instance.OnGlobalTutorialEnded(this);
		}
		OnTutorialCriteriaSatisfied();
		// Unregistering after reporting can mark the global state inactive once no prompts remain.
		UnRegisterTutorial();
	}



	//callback to see if the tutorial is currently running
	public bool IsActive()
	{
		return TutorialState == eTutorialState.MatchingTutorialAction;
	}

	//callback that stops a tutorial from the manager if so desired
	public void StopTutorial()
	{
		TutorialState = eTutorialState.Stopped;
		UnRegisterTutorial();
	}



	//clean up the global registry
	void OnDestroy()
	{
		UnRegisterTutorial();
	}


	//tells us if this tutorial has a global tutorial name
	private bool IsGlobalTutorial()
	{
		return !string.IsNullOrEmpty(GlobalTutorialName);
	}

	//register this tutorial with the name in the global tutorial state manager
	private void RegisterTutorial()
	{
		if (!IsRegistered && IsGlobalTutorial())
		{
			IsRegistered = true;
			TutorialManager.Instance.RegisterGlobalTutorial(this);
		}
	}

	//unregister this if the name was found in the manager's registry
	private void UnRegisterTutorial()
	{
		if (IsRegistered && IsGlobalTutorial())
		{
			IsRegistered = false;
			TutorialManager.Instance.UnRegisterGlobalTutorial(this);
		}
	}
}
