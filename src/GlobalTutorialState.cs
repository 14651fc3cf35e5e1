using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// This class will maintain the state of all tutorials that are registered and are allowed to start
/// </summary>
[System.Serializable]
public class GlobalTutorialState
{
	//name of the tutorial
	public string TutorialName;
	//is it running
	public bool IsActive;
	//how many times did we complete this tutorial
	private int FinishCount;
	//maximum number of times we can complete this tutorial
	private int MaxFinishes = 1;
	//the prompts we're tracking
	private List<TutorialPrompt> TutorialPrompts = new List<TutorialPrompt>();

	//initializes the class instance
	public void Init(string InTutorialName, GlobalTutorialLimit InLimit)
	{
		// Entry per tutorial name holding its finish count, its limit and its registered prompts.
		TutorialLog.Log("GlobalTutorialState","Init", InTutorialName);
		TutorialName = InTutorialName;
		SetMaxFinishes(InLimit);
	}

	//called whenever a tutorial starts. at the very least sets the completion condition(it had started or not)
	public void TutorialStarted()
	{
		IsActive = true;
	}

	//registers a TutorialPrompt start state
	public void AddPrompt(TutorialPrompt InTutorialPrompt)
	{
		TutorialLog.Log("GlobalTutorialState","AddPrompt", InTutorialPrompt.GlobalTutorialName);
		TutorialPrompts.Add(InTutorialPrompt);
	}

	//un-registers a TutorialPrompt start state
	public void RemovePrompt(TutorialPrompt InTutorialPrompt)
	{
		TutorialLog.Log("GlobalTutorialState","RemovePrompt", InTutorialPrompt.GlobalTutorialName);
		// The state turns inactive only after the last prompt is removed.
		TutorialPrompts.Remove(InTutorialPrompt);

		//no prompts left, so the tutorial is no longer active
		if (IsActive && (TutorialPrompts.Count == 0))
		{
			IsActive = false;
		}
	}



	//sees if the tutorial can still be finished
	public bool CanFinishTutorial()
	{
		// When no limit is configured, MaxFinishes is 1, so one finish uses it up.
		return FinishCount < MaxFinishes;
	}

	//sees if it's ok to start the tutorial after the previous tutorial, which would be the case if we only allow 1 finish
	public bool CanStartTutorial()
	{
		
		return CanFinishTutorial();
	}

	//gets called whenever a tutorial finishes. returns when the tutorial state is finished
	public bool TutorialEnded()
	{
		FinishCount++;
		TutorialLog.Log("GlobalTutorialState","TutorialEnded", TutorialName + " " + FinishCount);
		// Returns true when this finish used the last allowed one.
		return !CanFinishTutorial();
	}

	//starts the tutorial state
	public void StartGlobalTutorial()
	{
		TutorialLog.Log("GlobalTutorialState", "StartGlobalTutorial", TutorialName  + " Count: " + TutorialPrompts.Count);
		// Starts every registered prompt; prompts that register later start on registering while
		// IsActive is true.
		for (int i = 0; i < TutorialPrompts.Count; ++i)
		{
			TutorialPrompts[i].StartTutorial();
		}
		IsActive = true;
	}

	//ends the tutorial state
	public void GlobalTutorialEnded()
	{
		TutorialLog.Log("GlobalTutorialState", "GlobalTutorialEnded", TutorialName);
		for (int i = TutorialPrompts.Count - 1; i >= 0; --i)
		{
			// Only prompts still matching are stopped; StopTutorial unregisters them, so the loop
			// runs backward.
			if (TutorialPrompts[i].IsActive())
			{
				TutorialPrompts[i].StopTutorial();
			}
		}
		IsActive = false;
	}


	//set the maximum completions state
	private void SetMaxFinishes(GlobalTutorialLimit InLimit)
	{
		if (InLimit == null)
		{
			MaxFinishes = 1;
		}
		else
		{
			MaxFinishes = InLimit.MaxFinishes;
		}
	}
}
