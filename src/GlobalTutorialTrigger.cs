using UnityEngine;
using System;

/// <summary>
/// This will contain data for a trigger that spawns two global tutorials that depend on one another
/// </summary>
[System.Serializable]
public class GlobalTutorialTrigger
{
	public string EndingTutorialName;
	public string StartingTutorialName;
}
