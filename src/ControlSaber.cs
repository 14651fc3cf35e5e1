using UnityEngine;
using UnityEngine.Serialization;
using System;

public class ControlSaber : Singleton<ControlSaber>
{
	public bool UseOldInterp = false;

	[SerializeField]
	private bool UseInterpolation;

	[SerializeField]
	private bool RightHanded = true;

	[SerializeField]
	[FormerlySerializedAs("HandednessOffset")]
	private Vector3 HandednessPosOffset = new Vector3( 0.3f, 0f, 0.5f );

	/// <summary>
	/// Yaw in degrees subtracted from gyro input so that the calibrated heading faces forward.
	/// </summary>
	private float BaseHeading = 0f;

	/// <summary>
	/// Follow speed for the current interpolation; the old mode uses 20 instead.
	/// </summary>
	private float NewFollowLerpSpeed = 15f;
	private float OldFollowLerpSpeed = 20f;

	/// <summary>
	/// Errors at or beyond this distance move at full speed; smaller errors are scaled down.
	/// </summary>
	private float MaxInterpDistance = 1f;

	// [0,360] = [-180, 180], ezpz
	[Range( 0f, 360f )]
	public float MinAngle;

	public float MinAccel;

	//The gyroscope pokes this value in Unity's euler angles format
	//and we deal with it internally afterwards
	private Vector3 SensorEuler = new Vector3( 90f, 0f, 90f );
	
	[SerializeField]
	[Tooltip("Max baton offset when pointing up/down")]
	private float SurfaceSphereUpDistance = 0.7f;
	[Tooltip("Min baton offset when not pointing up/down")]
	[SerializeField]
	private float SurfaceSphereForwardDistance = 0.5f;
	
	[SerializeField]
	[Tooltip( "This curve maps dot(SaberDirection, Vector3.up) to a BatonOffsetDistanceRange" )]
	private AnimationCurve SurfaceSphereDotCurve = new AnimationCurve();	// Refine this in-editor

	//---------------------------------------
	// Raw inputs
	//
	private Quaternion GyroRotation = Quaternion.identity;

	//How long to wait between checking for waggles, this may need to tweaked
	public float TimeUntilNextWaggleCanBeDetected;
	/// <summary>
	/// Seconds since the last waggle, counted only while detection is paused.
	/// </summary>
	float WaggleTimeStamp = 0f;
	private Quaternion PrevGyroRotation = Quaternion.identity;

    [SerializeField]
    private float RecentPacketTimeThreshold = 0.2f;

    //---------------
    // Internal

    //the last regular packet we received
    private float LastPacketTime = 0f;
    //the one before the last one
    private float LastLastPacketTime = 0f;

    /// <summary>
    /// False between waggles, so one swing fires a single event.
    /// </summary>
    private bool bCanDetectedWaggle = true;

	// Startup
	void Awake()
	{
		// Impartant that we time our timesteps off of real time.
		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// Sets the controller's BLE schema before any packets are read.
	/// </summary>
	void Start()
	{
		UseOldInterp = false;

		Singleton<ToyBLE>.Instance.SetSchema( PeripheralSchema.ryansaber );

        // Equal times switch off packet interpolation until two real packets arrive.
        LastPacketTime = LastLastPacketTime = Time.time;
	}

	public void SetHandedness(bool InRightHanded)
	{
		RightHanded = InRightHanded;
	}

	//---------------------------------------------------------

	void Update()
	{
		//Grab existing Baton data
		UpdateGyroInput();
		
		//Sometimes we have late packets. This code is here to smooth them out so we're always doing real timestep-based animation and avoid stutters.
        //timeSinceLast is how much time has passed since the most recent packet was received
        //Therefore, we return a rotation somewhere between our two known values.
        //This has absolutely no cost if we get regular packets.
        Quaternion ShownGyroRotation = GyroRotation;
        if( UseInterpolation &&
            LastPacketTime > LastLastPacketTime &&
            LastPacketTime < LastLastPacketTime + RecentPacketTimeThreshold )
        {
            // Blends toward the newest reading by how far we are into the previous packet gap.
            // With packets 0.05 s apart and 0.025 s since the last, LerpAmt is 0.5. Applies only
            // when the gap is under RecentPacketTimeThreshold.
            float timeSinceLast = Time.time - LastPacketTime;
            float LerpAmt = timeSinceLast / ( LastPacketTime - LastLastPacketTime );
            ShownGyroRotation = Quaternion.Slerp( PrevGyroRotation, GyroRotation, LerpAmt );
        }

		//Spherical Surface Offset

		//Take gyro rotation (which is camera relative) and remove the camera's rotation so it's absolute
		Quaternion HeadRelativeGyroRotation = Quaternion.identity;

		HeadRelativeGyroRotation = Quaternion.Euler( 0f, -BaseHeading, 0f ) * ShownGyroRotation;	//<-- Now it's head relative

		// Dot the saber's -blade up with World Up
		Vector3 BatonDirection = HeadRelativeGyroRotation * Vector3.up;
		// The absolute value makes pointing down behave like pointing up, so the curve only needs
		// inputs from 0 to 1.
		float Dot = Mathf.Abs( Vector3.Dot( Vector3.up, BatonDirection.normalized) );

		// Trick Saber's movement sphere from a 1:1:1 sphere surface to and Egg shaped surface based on a manually defined animation curve
		float DistanceLerpAmnt = SurfaceSphereDotCurve.Evaluate( Dot );

		// Now calculate Saber's distance vector magnitude from the origin
		float DesiredMovementRange = Mathf.Lerp( SurfaceSphereForwardDistance, SurfaceSphereUpDistance, DistanceLerpAmnt );

		// Current Verion of Position Reference to our Camera Rig's Position
		Vector3 BatonPosition = transform.parent.position + BatonDirection * DesiredMovementRange;

		// Handedness
		Vector3 HeadRelativeOffset = HandednessPosOffset;	//local
		// Mirrors the sideways offset for left-handed play.
		HeadRelativeOffset.x *= ( RightHanded ? 1f : -1f );

		// Convert to camera relative
		BatonPosition += Singleton<GameController>.Instance.GetLeadCamera().transform.rotation * HeadRelativeOffset;

		// Must run after the target is built; smoothing also hides sensor jitter.
		InterpolateTransform( BatonPosition, HeadRelativeGyroRotation );

		// Sound generation
		HandleGyroMovement();
	}

	//////////////////////////////////////////////////////////////////////////////////////

	// Recovery from bad position and rotation gunk

	private void InterpolateTransform(Vector3 BatonPosition, Quaternion HeadRelativeGyroRotation)
	{
		bool SlerpRot;	//whether Quaternion.Slerp should be used instead of Lerp
		float PosSpeed;
		float RotSpeed;
		if (UseOldInterp) {
			SlerpRot = false;
			PosSpeed = OldFollowLerpSpeed;
			RotSpeed = OldFollowLerpSpeed;
		}
		else {
			// The new mode slows position follow near the target so small noise does not jitter.
			// An error of 0.5 with a max of 1 gives half speed.
			Vector3 Error = BatonPosition - transform.position;

			float PosSpeedMult = Mathf.Min( 1.0f, Error.magnitude / MaxInterpDistance );

			SlerpRot = true;
			PosSpeed = NewFollowLerpSpeed * PosSpeedMult;
			RotSpeed = NewFollowLerpSpeed;
		}
		transform.position = Vector3.Lerp( transform.position, BatonPosition, Time.deltaTime * PosSpeed );
		transform.rotation = SlerpRot
			? Quaternion.Slerp( transform.rotation, HeadRelativeGyroRotation, Time.deltaTime * RotSpeed )
			: Quaternion.Lerp( transform.rotation, HeadRelativeGyroRotation, Time.deltaTime * RotSpeed );
	}

	//////////////////////////////////////////////////////////////////////////////////////

	//
	//Input sources
	//

    void UpdateGyroInput()
    {
        ToyBLE TB = Singleton<ToyBLE>.Instance;

        if (TB.isDeviceConnected)
        {
            // Only a packet newer than the last one shifts history, so repeated frames on the same
            // packet keep the previous interpolation pair.
            float updateTime = TB.GetLastCharacteristicsUpdateTime();

            if (updateTime > LastPacketTime)
            {
                LastLastPacketTime = LastPacketTime;
                LastPacketTime = updateTime;

                PrevGyroRotation = GyroRotation;

                GyroRotation = TB.GetRawOrientation();

                //Map the sensor rotation from the sensor's coordinate system to ours
                GyroRotation *= Quaternion.Euler( SensorEuler );
            }
        }
		else
		{
			// Assume previous state was correct 1 pole ago
			PrevGyroRotation = GyroRotation;

			// Utilize the mouse as an ad hoc substitute for baton control
			Vector2 MousePos = Input.mousePosition;
			// The bottom to top of the screen maps to pitch -180 to 180, and left to right to roll
			// 180 to -180.
			float MousePitch = Mathf.Lerp( -180f, 180f, Mathf.InverseLerp( 0f, Screen.height, MousePos.y ) );
			float MouseRoll = Mathf.Lerp( 180f, -180f, Mathf.InverseLerp( 0f, Screen.width, MousePos.x ) );

			// Yaw is shown in the debug output only; the rotation uses the parent's yaw instead.
			float MouseYaw = Mathf.Lerp( -90f, 45f, Mathf.InverseLerp( 0f, Screen.width, MousePos.x ) );

			GyroRotation = Quaternion.Euler( MousePitch, transform.parent.eulerAngles.y, MouseRoll );

			// Optional console messages
			if( Singleton<GameController>.Instance.debugOutputType == GameController.DebugOutputType.ControllerOrientation )
			{
				GameEvents.FireSendDebugOutput( DebugOutput.BaseString( MousePitch, MouseRoll, MouseYaw ) );
			}
		}
	}

	//
	// Gyro Useful Values
	// 
	void HandleGyroMovement()
	{
		//	waggle countdown tick
		if(!bCanDetectedWaggle)
		{
			WaggleTimeStamp += Time.deltaTime;

			if(WaggleTimeStamp > TimeUntilNextWaggleCanBeDetected)
			{
				bCanDetectedWaggle = true;
			}
		}

        if (AngularControllerMovementDetected() && bCanDetectedWaggle)
        {
            // Rotation since last frame; its x and z parts are passed as the waggle strengths.
            Quaternion delta = Quaternion.Inverse(PrevGyroRotation) * GyroRotation;

            InputEvents.FireWaggle(delta.z, delta.x);

			bCanDetectedWaggle = false;

			WaggleTimeStamp = 0f;
        }
	}
		
	public bool AngularControllerMovementDetected()
	{
		// The waggle fires only when the frame-to-frame turn exceeds MinAngle degrees.
		float deltaAngle = Mathf.Abs(Quaternion.Angle(GyroRotation, PrevGyroRotation));
		return deltaAngle > MinAngle;
	}

	//
	//Utils
	//
	
	// Call from CallibratingScreen
	public void CalibrateBaseHeading(float ScreenHeading)
	{
		Vector3 BatonDirection = GyroRotation * Vector3.up;
		BatonDirection.Normalize();
		float Dot = Vector3.Dot( BatonDirection, Vector3.up );

		// When the baton points almost straight up, its horizontal direction is unstable, so the
		// rotation's yaw is used instead.
		if( Dot > 0.97f )
		{
			BaseHeading = GyroRotation.eulerAngles.y;
		}
		else
		{
			// Heading of the baton's horizontal projection, in degrees from +Z toward +X.
			BaseHeading = Mathf.Atan2( BatonDirection.x, BatonDirection.z ) * Mathf.Rad2Deg;
		}

		//adjust base heading according to ScreenHeading.
		BaseHeading -= ScreenHeading;
	}

	public void AdjustBaseHeading(float InBaseHeadingAdjustment)
	{
		BaseHeading -= InBaseHeadingAdjustment;
	}

	/// <summary>
	/// Returns the smoothed transform, not the raw gyro values.
	/// </summary>
	public Vector3 GetGyroPosition(){
		return this.gameObject.transform.position;
	}
	
	public Quaternion GetGyroRotation(){
		return this.gameObject.transform.rotation;
	}
}
