/*
 * Coordinates a gun model and a hook model for firing and cancelling a grapple. Awake records both
 * models' local poses. Firing runs a recoil on the gun alongside the shot. Cancelling waits for
 * the gun to reel its line back, then restores the recorded poses. A PositionUpdater on this
 * object aims at the hook while firing, and clearing its target returns it to the default
 * orientation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Grapnel : MonoBehaviour {
    
	public GrapnelGun GunModel;
	public GrapnelHook HookModel;

    Vector3 GunModelPosition;
    Vector3 HookModelPosition;
    Quaternion GunModelRotation;
    Quaternion HookModelRotation;

    public float RecoilTime = 0.2f;
    public Vector3 RecoilExtent = new Vector3(0f, 0.05f, 0.2f);
    [Range(0, 1)]
    public float RecoilToReturnRatio = 0.3f;

    /// <summary>
    /// The poses are captured in Awake, so ResetPositions restores whatever local pose the models
    /// had when this object woke.
    /// </summary>
    void Awake()
    {
        SetDefaultPositions();
    }
	
	public void PrepareFireState()
	{
		GetComponent<PositionUpdater>().LookTarget = HookModel.transform;
		// Align Hook Model with Gun Model (different spots so that it the line will appear to be emanating from the barrel)
		HookModel.transform.position += HookModel.transform.forward;
    }

    public IEnumerator ExecuteFireState(Vector3 Target)
    {
        // The recoil is started without being awaited, so it runs alongside the shot. With
        // RecoilTime 0.2 and ratio 0.3, the gun takes 0.06 s to move back and 0.14 s to return.
        StartCoroutine(GunModel.ExecuteRecoil(RecoilExtent, RecoilTime * RecoilToReturnRatio, RecoilTime * (1f- RecoilToReturnRatio)));
        yield return StartCoroutine(GunModel.ShootGrapplingGun(Target));
    }

	public IEnumerator CancelGrapple()
	{
		// This waits on the Coroutine from the gun's CancelGrapple, so the poses are restored only
		// after the line is fully retracted.
		yield return GunModel.GetComponent<GrapnelGun>().CancelGrapple();
		ResetPositions();
    }

	public void ToDefaultOrientation()
	{
		GetComponent<PositionUpdater>().LookTarget = null;
	}

	public void SetDefaultPositions()
	{		
        GunModelPosition = GunModel.transform.localPosition;
        GunModelRotation = GunModel.transform.localRotation;

		HookModelPosition = HookModel.transform.localPosition;
		HookModelRotation = HookModel.transform.localRotation;
	}

    public void ResetPositions()
    {
        GunModel.transform.localPosition = GunModelPosition;
        GunModel.transform.localRotation = GunModelRotation;

        HookModel.transform.localPosition = HookModelPosition;
        HookModel.transform.localRotation = HookModelRotation;
        ToDefaultOrientation();
    }
}
