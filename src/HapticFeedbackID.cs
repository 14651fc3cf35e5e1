using UnityEngine;

//Constants for haptic feedback
public enum HapticFeedbackID
{
	/// <summary>
	/// None is 0, which Whimsy treats as "no haptic".
	/// </summary>
	None,
	Haptic1,
	Haptic2,
	//JW's Haptics
	JW_TRexFootstepFar,
	JW_TRexFootstepNear,
	JW_CarCrash,
	JW_CompyBite,
	JW_RaptorBite,
	JW_RexBite,
	JW_Hit,
	//BM's Haptics
	BM_SniperLockOn,
	BM_FinisherSP,
	BM_FinisherFace2Knee,
	BM_FinisherEnder1,
	BM_FinisherEnder2,
	BM_FinisherEnder3,
	BM_GrappleConnect,
	BM_AttackQTE,
}
