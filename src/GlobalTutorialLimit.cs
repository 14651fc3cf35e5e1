using UnityEngine;
using System;

/// <summary>
/// This will contain data for how many times a global tutorial can trigger
/// </summary>
[System.Serializable]
public class GlobalTutorialLimit
{
	public string TutorialName;
	
	/// <summary>
	/// When the limit is applied, a negative value makes the tutorial unable to finish.
	/// </summary>
	public int MaxFinishes = -1;
}
