/*
 * Offers an interaction while the player character stands inside a trigger. On entry it raises the
 * entered event, listens for the primary button and registers with CombatManager. Pressing the
 * button raises OnInteractUsed, turns the character toward TriggerObject, stops it, deregisters
 * the volume and optionally fires an animator trigger. Exit and combat start undo the offer;
 * combat end restores it.
 */
using UnityEngine;


public class InteractVolume : MonoBehaviour {

	public UnityEngine.Events.UnityEvent OnInteractVolumeEntered;
	public UnityEngine.Events.UnityEvent OnInteractVolumeExited;
	public UnityEngine.Events.UnityEvent OnInteractUsed;


	public string InteractAnimTrigger;
	BatmanThirdPersonMovement ThirdPersonComp;
	public GameObject TriggerObject;
	
	void DisableInteraction()
	{
		// The button subscription depends on the event field being non-null, so a null event also
		// means no input handling.
		if(OnInteractVolumeExited != null)
		{
			OnInteractVolumeExited.Invoke();
			InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, OnInteractObjectUsed);
		}
	}

	void EnableInteraction()
	{			
		if(OnInteractVolumeEntered != null)
		{
			OnInteractVolumeEntered.Invoke();
			InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, true, OnInteractObjectUsed);
		}
	}

	public void OnDisable() {
		// Input is dropped on disable and destroy so the button no longer reaches this volume.
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, OnInteractObjectUsed);
	}

	public void OnDestroy() {
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, OnInteractObjectUsed);
	}

	public void OnTriggerEnter(Collider InCollider)
	{
		if(InCollider.gameObject.GetComponent<BatmanThirdPersonMovement>() != null)
		{
			ThirdPersonComp = InCollider.gameObject.GetComponent<BatmanThirdPersonMovement>();
			EnableInteraction();
			Singleton<CombatManager>.Instance.AddActiveInteractVolume(this);
		}
	}

	public void OnInteractObjectUsed()
	{
		if(OnInteractUsed != null)
		{
			OnInteractUsed.Invoke();
			// ThirdPersonComp is set on entry and cleared on exit, so this relies on the character
			// still being inside.
			ThirdPersonComp.gameObject.transform.LookAt(TriggerObject.transform.position);
			ThirdPersonComp.StopMovement();			
			Singleton<CombatManager>.Instance.RemoveActiveInteractVolume(this);
			// An empty trigger name skips the animator.
			if(InteractAnimTrigger.Length > 0)
			{
				ThirdPersonComp.gameObject.GetComponent<Animator>().SetTrigger(InteractAnimTrigger);
			}
		}
	}

	void OnTriggerExit(Collider InCollider)
	{
		if(InCollider.gameObject.GetComponent<BatmanThirdPersonMovement>() != null)
		{
			ThirdPersonComp = null;
			DisableInteraction();
			Singleton<CombatManager>.Instance.RemoveActiveInteractVolume(this);
		}
	}

	public void OnCombatStarted()
	{
		DisableInteraction();
	}

	public void OnCombatEnded()
	{
		EnableInteraction();
	}
}
