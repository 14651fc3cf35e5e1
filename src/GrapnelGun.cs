/*
 * Animates the grapple line. ShootGrapplingGun moves the child hook from the gun toward a world
 * point frame by frame, stretching a LineRenderer between the hook's home point and the hook, and
 * RetrieveGrapplingLine pulls the hook back. The GrappleCancelled flag links the two:
 * CancelGrapple sets it, which ends the outgoing loop without the attach sounds, and both
 * coroutines clear it when they finish. While GrapplingLineIsOut is set, LateUpdate keeps the line
 * attached. Sounds are named strings played through AudioManager.
 */
using UnityEngine;
using System.Collections;

public class GrapnelGun : MonoBehaviour {
	
	public LineRenderer GrapplingLine;
	public float HookSpeed;
	public float HookCancelSpeed;
	public GrapnelHook ChildHook;
	
	public string GrapnelFireHookSound = "GrapnelShoot_Hook";
	public string GrapnelFireCordStartSound = "GrapnelShoot_Cord";

	public string GrapnelFireUnwindRopeLoop = "GrapnelUnwindLoop";
	public string GrapnelCancelWindRope = "GrapnelUntether_Start";

	public string GrapnelFireHookAttachSound = "GrapnelAttach_HookImpact";
	public string GrapnelFireHookTightenRopeSound = "GrapnelAttach_CordTaut";

	Vector3 ChildHookHomePosition;
	Quaternion ChildHookHomeOrientation;
	bool GrappleCancelled;
	bool GrapplingLineIsOut;
	bool HapticsHaveBeenEngaged;

	void PlayGrapnelUnwindAudio()
	{
		AudioManager.PlaySound(GrapnelFireUnwindRopeLoop, gameObject.transform);
	}

	void StopGrapnelUnwindAudio()
	{
		AudioManager.StopSound(GrapnelFireUnwindRopeLoop);
	}

	// HOW IT WORKS -> GUN WILL HAVE THESE INITIAL TRANSFORMS.
	// THIS GETS CALLED, SHIFTS BACK A LITLE BIT. AND RETURNS.
	public IEnumerator ExecuteRecoil(Vector3 RecoilExtent, float RecoilDuration, float ReturnDuration)
	{
		// The extent is subtracted in local space, so an extent of (0, 0.05, 0.2) moves the gun by
		// -0.05 on y and -0.2 on z before it lerps back.
		Vector3 RecoilPosition = transform.localPosition - RecoilExtent;
		Vector3 StartPosition = transform.localPosition;

		yield return StartCoroutine(LerpGunToPosition(StartPosition, RecoilPosition, RecoilDuration));
		yield return StartCoroutine(LerpGunToPosition(RecoilPosition, StartPosition, ReturnDuration));
	}

	void Start()
	{
		// This home pose is what ResetHook restores. It is also the point the line is drawn from.
		ChildHookHomePosition = ChildHook.transform.localPosition;
		ChildHookHomeOrientation = ChildHook.transform.localRotation;
	}

    void LateUpdate()
    {      
        // LateUpdate runs after Update, so the line is redrawn from positions already moved this
        // frame.
        if (GrapplingLineIsOut)
		{
			UpdateGrapnelLinePosition();
		}
    }

	IEnumerator LerpGunToPosition(Vector3 From, Vector3 To, float Duration)
	{
		float TimeElapsed = 0f;

		// PercentComplete can pass 1 on the last frame, but Vector3.Lerp clamps it, so the gun
		// ends exactly at To. A zero Duration skips the loop and does not move the gun.
		while (TimeElapsed < Duration)
		{
			TimeElapsed += Time.deltaTime;
			float PercentComplete = TimeElapsed/ Duration;
			
			transform.localPosition = Vector3.Lerp(From, To, PercentComplete);
			yield return null;
		}
	}

    public void ResetHook()
    {
        ChildHook.transform.localPosition = ChildHookHomePosition;
        ChildHook.transform.localRotation = ChildHookHomeOrientation;     
    }

	public void UpdateGrapnelLinePosition()
	{	
		// The hook's home local position is read as a point in the gun's local space and converted
		// to world space. This keeps the line starting at the hook's resting spot while the hook
		// flies.
		GrapplingLine.SetPosition(0, gameObject.transform.localToWorldMatrix.MultiplyPoint(ChildHookHomePosition));
		GrapplingLine.SetPosition(1, ChildHook.transform.position);

		float RopeLength = Vector3.Distance(gameObject.transform.position, ChildHook.transform.position);
		Material GrappleMaterial = transform.GetComponent<LineRenderer>().material;

		// The texture repeats five times per unit of rope. A 2-unit rope gets a scale and offset
		// of 10.
		GrappleMaterial.SetTextureScale("_MainTex", new Vector2(RopeLength * 5.0f, 1.0f));
		GrappleMaterial.SetTextureOffset("_MainTex", new Vector2(RopeLength * 5.0f, 0.0f));
	}

	IEnumerator PlayRetrieveGrapnelAudio()
	{
		AudioManager.PlaySound(GrapnelCancelWindRope, gameObject.transform);
		yield return null;
	}

	IEnumerator PlayShootGrapnelAudio()
	{		
		AudioManager.PlaySound(GrapnelFireHookSound, gameObject.transform);
		yield return new WaitForSeconds(0.15f);
		AudioManager.PlaySound(GrapnelFireCordStartSound, gameObject.transform);
	}

	IEnumerator PlayGrapnelAttachAudio()
	{
		AudioManager.PlaySound(GrapnelFireHookAttachSound, ChildHook.transform);
		yield return new WaitForSeconds(0.25f);
		AudioManager.PlaySound(GrapnelFireHookTightenRopeSound, ChildHook.transform);
    }

	public IEnumerator ShootGrapplingGun(Vector3 EndPoint)
	{
		ResetHook();
		StartCoroutine(PlayShootGrapnelAudio());

        GrapplingLine.enabled = true;
		GrapplingLineIsOut = true;

		// The distance is measured once. Each frame the lerp starts from the gun's current
		// position, so the hook's path follows the gun if it moves.
		float GrappleDistance = Vector3.Distance(gameObject.transform.position, EndPoint);
		float HookTravelStartTime = Time.time;

		float fracJourney = 0f;
		float CurrentDistance = GrappleDistance;
		float TravelDistance = GrappleDistance; 

		PlayGrapnelUnwindAudio();
		HapticsHaveBeenEngaged = false;

		// The loop ends once the hook is within 0.5 units of the end point, or once CancelGrapple
		// sets the flag.
		while(CurrentDistance > 0.5f && !GrappleCancelled)
		{
			// Progress comes from elapsed time rather than per-frame steps. With HookSpeed 20 and
			// a distance of 10, after 0.3 s the hook has covered 6 units and fracJourney is 0.6.
			float distCovered = (Time.time - HookTravelStartTime) * HookSpeed;
			fracJourney = distCovered / TravelDistance;

			// The haptic plays once, when the remaining travel time drops to 0.4 s. With the
			// numbers above, that happens after 2 units, at 0.1 s.
			if (!HapticsHaveBeenEngaged && (TravelDistance - distCovered) / HookSpeed <= 0.4f)
			{
				Haptics.PlayHaptic(HapticFeedbackID.BM_GrappleConnect);
				HapticsHaveBeenEngaged = true;
			}

			// fracJourney can exceed 1, but Lerp clamps it, so CurrentDistance reaches 0 and ends
			// the loop.
			CurrentDistance = Vector3.Distance(Vector3.Lerp(gameObject.transform.position, EndPoint, fracJourney), EndPoint);
			ChildHook.transform.position = Vector3.Lerp(gameObject.transform.position, EndPoint, fracJourney);
						
			UpdateGrapnelLinePosition();
			yield return null;
		}

		StopGrapnelUnwindAudio();
		// The attach sounds play only when the hook arrived rather than being cancelled.
		if (!GrappleCancelled)
		{
			StartCoroutine(PlayGrapnelAttachAudio());
		}
		// Clearing the flag here keeps the next shot from stopping at once.
		GrappleCancelled = false;
    }

	public IEnumerator RetrieveGrapplingLine()
	{
		// Retrieval is measured from wherever the hook is now, not from the original target.
		float GrappleProgressAtCancel = Vector3.Distance(ChildHook.transform.position, gameObject.transform.position);

		float fracJourney = 0f;
		float CurrentDistance = GrappleProgressAtCancel;

		StartCoroutine(PlayRetrieveGrapnelAudio());

		while (CurrentDistance > 0.0f)
		{			
			// fracJourney rises from 0 to 1 as CurrentDistance shrinks at HookCancelSpeed. Each
			// frame the hook covers that fraction of its remaining gap, so it lands on the gun
			// when the fraction reaches 1. A zero starting gap skips the loop.
			CurrentDistance -= (Time.deltaTime * HookCancelSpeed);			
			fracJourney = Mathf.Clamp(1.0f - (CurrentDistance / GrappleProgressAtCancel), 0.0f, 1.0f);
			ChildHook.transform.position = Vector3.Lerp(ChildHook.transform.position, gameObject.transform.position, fracJourney);

			UpdateGrapnelLinePosition();

			yield return null;
		} 
		DisableGrapnelLine();
		GrappleCancelled = false;
		ResetHook();
	}

	public void DisableGrapnelLine()
	{
		GrapplingLineIsOut = false;
		GrapplingLine.enabled = false;
	}

	public Coroutine CancelGrapple()
	{
		// The flag is set before retrieval starts, so a running ShootGrapplingGun loop stops on
		// its next frame.
		GrappleCancelled = true;
		return StartCoroutine(RetrieveGrapplingLine());
	}

	/// <summary>
	/// Hides the line and restores the hook at once, without the retrieve animation.
	/// </summary>
	public void ResetGrapnel()
	{
		DisableGrapnelLine();
		GrappleCancelled = false;
		ResetHook();
	}
}
