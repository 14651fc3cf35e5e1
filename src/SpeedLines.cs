/*
 * Drives grapple speed lines and a vignette. SetGrappleParameters aims the object at the end
 * point, turns both activation distances into fractions of the travel distance and restores full
 * scroll speed. UpdateSpeedLinesProgress, fed progress from 0 to 1, then switches each capsule on
 * once past its fraction, scales scroll speed and slides the object along local z. FinishGrapple
 * restores z, hides both capsules and deactivates the object.
 */
using UnityEngine;

public class SpeedLines : MonoBehaviour {

    public MeshRenderer Renderer;
    public float SpeedLinesActivationDistance = 3.0f;
    public float VignetteActivationDistance;

    float EndingForward = 6.0f;
    float StartingForward;
    /// <summary>
    /// Default fraction of progress, 0.05, after which speed lines switch on; SetGrappleParameters
    /// replaces it.
    /// </summary>
    float SpeedLinesActivationThreshold = (1.0f / 20f);
    /// <summary>
    /// Defaults to 0, so unless it is set the vignette switches on at any progress above 0.
    /// </summary>
    float VignetteActivationThreshold;

    float MaxSpeedlinesScrollSpeed;

    bool bVignetteActivated = false;
    bool bSpeedLinesActivated = false;


    public GameObject SpeedLinesCapsule;
    public GameObject VignetteCapsule;

    Transform LookTarget;
    private void Awake()
    {
        StartingForward = transform.localPosition.z;
        StoreShaderScrollSpeed();
    }
    public void StoreShaderScrollSpeed()
    {
        MaxSpeedlinesScrollSpeed = Renderer.material.GetFloat("_SpeedLinesSpeed");
    }

    public void AdjustShaderScrollSpeed(float PercentOfMax)
    {
        // Example: a stored max of 0.8 at 50% gives 0.4, which is clamped to the range 0 to 1 and
        // written as its square root, about 0.63.
        float CurrentScrollSpeed = MaxSpeedlinesScrollSpeed * PercentOfMax;
        Renderer.material.SetFloat("_SpeedLinesSpeed", Mathf.Sqrt(Mathf.Clamp(CurrentScrollSpeed, 0.0f, 1.0f)));
    }

    public void ResetShaderScrollSpeed()
    {
        Renderer.material.SetFloat("_SpeedLinesSpeed", MaxSpeedlinesScrollSpeed);
    }

    public void ReorientForGrapple(Transform GrappleTarget)
    {
        //Need to reset the Z-location of the of the SpeedLines
        transform.LookAt(GrappleTarget);
        transform.localPosition = GetInitialPosition();
    }

    public void SetVignetteActivationDistance(float ActivationDistance)
    {
        VignetteActivationThreshold = ActivationDistance;
    }

    public void SetSpeedLinesActivationDistance(float ActivationDistance)
    {
        SpeedLinesActivationThreshold = ActivationDistance;
    }

    public void SetSpeedLinesActivated(bool Status)
    {
        bSpeedLinesActivated = Status;
        SpeedLinesCapsule.SetActive(Status);
    }

    public void SetVignetteActivated(bool Status)
    {
        bVignetteActivated = Status;
        VignetteCapsule.SetActive(Status);
    }

    public void SetGrappleParameters(Transform EndPointTransform, float TravelDistance)
    {
        // Example: a VignetteActivationDistance of 5 over a 20-unit grapple gives a threshold of
        // 0.25 progress; speed lines at 3 give 0.15.
        float Vignette = VignetteActivationDistance / TravelDistance;
        float SpeedLines = SpeedLinesActivationDistance / TravelDistance;

        transform.forward = EndPointTransform.position - transform.position;

        ReorientForGrapple(EndPointTransform);
        SetVignetteActivationDistance(Vignette);
        SetSpeedLinesActivationDistance(SpeedLines);
        ResetShaderScrollSpeed();
    }

    public void UpdateSpeedLinesProgress(float NormalizedProgress)
    {
        // ClampedProgress is 1 at both ends and 0 at the midpoint, and scroll speed receives that
        // value, so it is lowest mid-grapple. InverseNormalizedProgress peaks at the midpoint and
        // drives z; for example, progress 0.25 gives z = StartingForward + 3.
        float ClampedProgress = Mathf.Abs(NormalizedProgress - .5f) * 2.0f;
        float InverseNormalizedProgress = 1.0f - ClampedProgress;
        //Have to scroll earlier than moving with the camera if you want correct speed
        if (bSpeedLinesActivated)
        {
            AdjustShaderScrollSpeed(1.0f - InverseNormalizedProgress);
        }
        // Each capsule is switched on once; the flags keep later frames from repeating it.
        if (NormalizedProgress > SpeedLinesActivationThreshold && !bSpeedLinesActivated)
        {
            SetSpeedLinesActivated(true);
        }
        if (NormalizedProgress > VignetteActivationThreshold && !bVignetteActivated)
        {
            SetVignetteActivated(true);
        }
        //fix up speed lines
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, Mathf.Lerp(StartingForward, StartingForward + EndingForward, InverseNormalizedProgress));

    }

    Vector3 GetInitialPosition()
    {
        return new Vector3(transform.localPosition.x, transform.localPosition.y, StartingForward);
    }

    public void ResetLookTarget()
    {
        // Needs a PositionUpdater on the same object, and also returns z to StartingForward.
        GetComponent<PositionUpdater>().LookTarget = null;
        transform.localPosition = GetInitialPosition();
    }

    public void FinishGrapple()
    {
        transform.localPosition = GetInitialPosition();
        SetSpeedLinesActivated( false );
        SetVignetteActivated( false );
        gameObject.SetActive( false );
    }
}
