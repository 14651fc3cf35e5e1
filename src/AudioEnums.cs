using UnityEngine;

//Some snapshot transition profiles.
[System.Serializable]
public struct SnapshotTransitionProfile
{
	public UnityEngine.Audio.AudioMixerSnapshot Snapshot;
	/// <summary>
	/// The inspector limits Weight to 0..1.
	/// </summary>
	[Range(0.0f,1.0f)]
	public float Weight;
}

//Groups of stinger sounds
[System.Serializable]
public struct StingerSoundGroup
{
	/// <summary>
	/// The sound group name as it is set up in Master Audio.
	/// </summary>
	public string SoundGroupName;
}
