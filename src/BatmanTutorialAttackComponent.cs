/*
 * Lets tutorial code remove and restore the base attack component's input subscriptions.
 */
using UnityEngine;
class BatmanTutorialAttackComponent : BatmanAttackComponent
{
	public void TutorialStopAllInput()
	{
		UnsubscribeInput();
	}
	public void TutorialSubscribeInput()
	{
		SubscribeInput();
	}
}
