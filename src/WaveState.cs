/*
 * Wave progress states, declared in order from not started to finished.
 */
using UnityEngine;

public enum WaveState
	{
		EWS_CombatNotStarted,
		EWS_WaveStart,
		EWS_WaveOnGoing,
		EWS_WaveFinished,
	}
