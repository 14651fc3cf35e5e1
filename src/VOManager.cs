using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

//General priority for any VO line to play
public enum VOPriority
{
	/// <summary>
	/// PlayLines compares these values with &lt;, so a later entry outranks an earlier one.
	/// </summary>
	VOP_None,
	VOP_Low,
	VOP_Medium,
	VOP_High
};

//Called after a set of VO lines is finished
public delegate void VOFinishedDelegate();

//This controls the playing of VO, it allows VO player to queue up a bunch of lines to play in order
//It also allows an external source to create its own vo lines and have them play here.
public class VOManager : Singleton<VOManager> 
{
	private List<VOLine> Lines;							//The lines in vo the manager has
	private Transform VOTransform;						//The transform of where this should play
	private int CurrentLineIndex = 0;					//Current line index of the numbers of lines manager currently has
	private PlaySoundResult SoundResult;				//How master audio stores sounds
	private VOPriority PlayingPriority = VOPriority.VOP_None;	//Priority of the current VO set
	private Coroutine LineCoroutine;					//Line coroutine playing, we might want to cancel this in the future
	private VOFinishedDelegate OnVOFinished;			//Delegate called when all the lines are finished
	
	//Sets up the next set of lines to play
	public bool PlayLines(List<VOLine> NewLines, VOFinishedDelegate InDelegate = null, VOPriority InPriority = VOPriority.VOP_High, Transform InTransform = null)
	{
		if(NewLines == null || NewLines.Count == 0)
		{
			Debug.Log("Failed to play VO Lines, there are no lines in the list.");
			return false;
		}
		
		//There is a different priority currently playing.
		if(CurrentlyPlaying())
		{
			// Only a strictly lower priority is refused. An equal priority replaces the set that
			// is playing.
			if(InPriority < PlayingPriority)
			{	
				string LineNames = " Lines: ";
				for(int i = 0; i < NewLines.Count; i++)
				{
					LineNames += NewLines[i].LineName + " ";
				}
				Debug.Log("Failed to play VO Lines, current lines are equal or higher priority." + LineNames);
				return false;
			}
			
			Debug.Log("Stopping currently playing VO lines for new lines, Current Priority: " + PlayingPriority + " New Priority: " + InPriority);
			// StopVO does not clear OnVOFinished. A delegate from the stopped set still fires when
			// the new set finishes.
			StopVO();
		}

		if(InDelegate != null)
		{
			OnVOFinished += InDelegate;
		}
		
		PlayingPriority = InPriority;
		// The list is kept by reference, so editing the caller's list changes what plays.
		Lines = NewLines;
		CurrentLineIndex = 0;
		VOTransform = InTransform;
		PlayNextLine();	//Start playing! :)
		return true;
	}
	
	//Is VO manager currently playing lines.
	public bool CurrentlyPlaying()
	{
		// A non-null Lines is the only playing flag. StopVO and OnAllVOLinesFinished both clear
		// it.
		return Lines != null;
	}
	
	//Play the next line with a co routine, this keeps it as close to in time as possible.
	private void PlayNextLine()
	{
		LineCoroutine = StartCoroutine(VOLineCoroutine());
	}
	
	//Play sounds on batman ;)
	private Transform GetCurrentTransform()
	{
		// With no transform given, the line plays on the character from BatmanController.
		return VOTransform != null ? VOTransform : BatmanController.Instance.GetBatman().transform;
	}
	
	//Our line coroutine, handles the playing of sounds.
	private IEnumerator VOLineCoroutine()
	{
		//Current line
		VOLine CurrentVOLine = Lines[CurrentLineIndex];
		
		//PreDelay
		yield return new WaitForSeconds(CurrentVOLine.PreDelayTime);
		
		//Play the sound
		string LineName = Lines[CurrentLineIndex].LineName;
		SoundResult = AudioManager.PlaySound(LineName, GetCurrentTransform());
		if(SoundResult == null || SoundResult.ActingVariation == null)
		{
			Debug.LogError("Sound result was null for sound: " + LineName);
		}
		
		//Wait for one frame for the variation to be playing
		yield return null;
		
		//Wait for it to finish; a line that did not play goes on to its post delay
		while(BatmanStateManager.Instance.IsGamePaused() || (SoundResult != null && SoundResult.ActingVariation != null && SoundResult.ActingVariation.VarAudio.isPlaying))
		{
			yield return null;
		}
		
		//It's not null anymore it's just finished
		SoundResult = null;
		
		//PostDelay
		yield return new WaitForSeconds(CurrentVOLine.PostDelayTime);
		
		//Do whatever this lines expects us to do when it's finished.
		LineFinished();
	}
	
	//This is called when a line finished playing
	private void LineFinished()
	{
		// Called after the post delay. Each line runs in a coroutine of its own.
		CurrentLineIndex++;
		if(CurrentLineIndex < Lines.Count)
		{
			PlayNextLine();
		}
		else
		{
			OnAllVOLinesFinished();
		}
	}
	
	//All vo lines finished playing on the stack.
	private void OnAllVOLinesFinished()
	{
		Lines = null;
		LineCoroutine = null;
		PlayingPriority = VOPriority.VOP_None;
		VOTransform = null;
		if(OnVOFinished != null)
		{
			OnVOFinished();
			// Cleared after the call, so each subscriber runs once per finished set.
			OnVOFinished = null;
		}
	}
	
	//Stop currently playing VO lines
	public void StopVO()
	{
		// The priority is not reset here. PlayLines overwrites it right after calling this.
		Lines = null;
		VOTransform = null;
		if(SoundResult != null && SoundResult.ActingVariation != null)
		{
			SoundResult.ActingVariation.Stop();
		}
		if(LineCoroutine != null)
		{
			StopCoroutine(LineCoroutine);
		}
	}
	
	void OnDestroy()
	{
		StopVO();
	}
}
