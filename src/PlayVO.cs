using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

//All the information we need to play a VO line
[System.Serializable]
public struct VOLine
{
	public float PreDelayTime;		//Delay before playing
	public string LineName;			//Sound being played
	public float PostDelayTime;		//Delay after playing
}

//The player for playing a VO line
public class PlayVO : MonoBehaviour
{
	public Transform PlayVOTransform;		//Location of VO sound
	public List<VOLine> Lines = new List<VOLine>();				//Lines to play in order
	
	/// <summary>
	/// Parameterless wrappers so UnityEvents and animation events can start the lines at a fixed
	/// priority.
	/// </summary>
	public void TriggerPlayHighPriority()
	{
		PlayLines(null, VOPriority.VOP_High);
	}
	
	public void TriggerPlayMediumPriority()
	{
		PlayLines(null, VOPriority.VOP_Medium);
	}
	
	public void TriggerPlayLowPriority()
	{
		PlayLines(null, VOPriority.VOP_Low);
	}
	
	/// <summary>
	/// Returns false for an empty list without calling VOManager. Otherwise it returns whether the
	/// manager accepted the lines.
	/// </summary>
	public bool PlayLines(VOFinishedDelegate InDelegate = null, VOPriority InPriority = VOPriority.VOP_High)
	{
		if(Lines.Count == 0)
		{
			return false;
		}

		return VOManager.Instance.PlayLines(Lines, InDelegate, InPriority, PlayVOTransform);
	}
}
