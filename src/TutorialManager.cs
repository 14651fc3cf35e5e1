using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is the central class for managing global tutorials. Global tutorials have names that have to match
/// a GlobalTutorialLimit and/or a GlobalTutorialTrigger. It is a global game object that has lists of GlobalTutorialLimits and GlobalTutorialTriggers
/// assigned in the inspector. It will disable tutorials that want to trigger after they've completed MaxFinished.
///
/// It will also spawn new global tutorials when one finishes and the GlobalTutorialTrigger's StartingTutorialName starts.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	public static TutorialManager Instance;
	//these limit, and globalize, how many times that tutorials can trigger
	public List<GlobalTutorialLimit>	 TutorialLimits = new List<GlobalTutorialLimit>();
	//these tell the prompts what other prompts to spawn when they are completed
	public List<GlobalTutorialTrigger> TutorialTriggers = new List<GlobalTutorialTrigger>();
	//this keeps track of all tutorial finishes
	private List<GlobalTutorialState> TutorialStates = new List<GlobalTutorialState>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}




	//whether the tutorial is OK to finish (some tutorials complete mutliple times, others don't)
	public bool CanFinishGlobalTutorial(TutorialPrompt InTutorialPrompt)
	{
		//find the tutorial state
		GlobalTutorialState TutorialState = GetTutorialState(InTutorialPrompt.GlobalTutorialName);
		return TutorialState.CanFinishTutorial();
	}


	//called when a tutorial starts
	public void OnGlobalTutorialStarted(TutorialPrompt InTutorialPrompt)
	{
		//find the tutorial state
		GlobalTutorialState TutorialState = GetTutorialState(InTutorialPrompt.GlobalTutorialName);
		TutorialState.TutorialStarted();
		TutorialLog.Log("TutorialManager", "OnGlobalTutorialStarted", InTutorialPrompt.GlobalTutorialName);
	}

	//called when a tutorial ends
	public void OnGlobalTutorialEnded(TutorialPrompt InTutorialPrompt)
	{
		//find the tutorial state
		GlobalTutorialState TutorialState = GetTutorialState(InTutorialPrompt.GlobalTutorialName);
		// Shared state changes only when the final allowed finish happens; earlier finishes only
		// raise the count.
		if (TutorialState.TutorialEnded())
		{
			//end it if it's all finished (some tutorials have multiple finishes)
			TutorialState.GlobalTutorialEnded();
			//see if any other tutorial needs to be started after this one
			GlobalTutorialTrigger TutorialTrigger = GetTutorialTrigger(InTutorialPrompt.GlobalTutorialName);
			if (TutorialTrigger != null)
			{
				// Looking up the next tutorial creates its state when it is missing, so its
				// prompts start as soon as they register.
				GlobalTutorialState TutorialStartState = GetTutorialState(TutorialTrigger.StartingTutorialName);
				TutorialStartState.StartGlobalTutorial();
			}
		}
		TutorialLog.Log("TutorialManager", "OnGlobalTutorialEnded", InTutorialPrompt.GlobalTutorialName);
	}

	//called whenever a new tutorial gets enabled in the scene. this way we make sure that if this tutorial is globalized, it
	//will start when another one is finished
	public void RegisterGlobalTutorial(TutorialPrompt InTutorialPrompt)
	{
		GlobalTutorialState TutorialState = GetTutorialState(InTutorialPrompt.GlobalTutorialName);
		TutorialState.AddPrompt(InTutorialPrompt);
		TutorialLog.Log("TutorialManager", "RegisterGlobalTutorial", InTutorialPrompt.GlobalTutorialName);

		// A prompt that registers while its tutorial is active starts right away.
		if (TutorialState.IsActive)
		{
			InTutorialPrompt.StartTutorial();
		}
	}

	//should release this tutorial name if needed
	public void UnRegisterGlobalTutorial(TutorialPrompt InTutorialPrompt)
	{
		GlobalTutorialState TutorialState = GetTutorialState(InTutorialPrompt.GlobalTutorialName);
		TutorialState.RemovePrompt(InTutorialPrompt);
		TutorialLog.Log("TutorialManager", "UnRegisterGlobalTutorial", InTutorialPrompt.GlobalTutorialName);
	}


	// find the tutorial state based on the name
	private GlobalTutorialState GetTutorialState(string InTutorialName)
	{
		//first see if it already exists 
		for (int i = 0; i < TutorialStates.Count; ++i)
		{
			// Names are compared exactly; an unknown name gets a new state with the default single
			// finish.
			if (TutorialStates[i].TutorialName == InTutorialName)
			{
				return TutorialStates[i];
			}
		}
		//otherwise create one
		GlobalTutorialState NewTutorialState = new GlobalTutorialState();
		NewTutorialState.Init(InTutorialName, FindTutorialLimit(InTutorialName));
		TutorialStates.Add(NewTutorialState);
		TutorialLog.Log("TutorialManager", "GetTutorialState", "Create new Tutorial State: " + InTutorialName);
		return NewTutorialState;
	}







	//find the tutorial limit structure based on name
	private GlobalTutorialLimit FindTutorialLimit(string InTutorialName)
	{
		//see if there is such a limit struct
		for (int i = 0; i < TutorialLimits.Count; ++i)
		{
			if (TutorialLimits[i].TutorialName == InTutorialName)
			{
				return TutorialLimits[i];
			}
		}
		return null;
	}

	//find the tutorial trigger structure based on name
	private GlobalTutorialTrigger GetTutorialTrigger(string EndingTutorialName)
	{
		for (int i = 0; i < TutorialTriggers.Count; ++i)
		{
			if (TutorialTriggers[i].EndingTutorialName == EndingTutorialName)
			{
				return TutorialTriggers[i];
			}
		}
		return null;
	}
}
