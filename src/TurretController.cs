/*
 * Aims a two-axis turret where its barrel ray hits, steered by a controller or head transform from
 * GameController. In each LateUpdate while live, RaycastForAim moves barrelHeading onto the hit
 * point and sets TargetLocked. SetTurretHeadingRotation then copies the control rotation, and both
 * pivots turn to close the gap. The primary button fires or misfires depending on a cooldown. The
 * secondary button and SetSlotReceiver switch between the live and lowered states.
 */
using UnityEngine;
using LinqTools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class TurretController : SlotReceiver {

	public enum ControlMethod{ControllerRotation, HeadTracking};
	public enum Status{LiveTurret, TurretDownForBaton};

	/// <summary>
	/// This field is not serialized, so it starts at LiveTurret, the first enum value.
	/// </summary>
	Status _currentStatus;
	public Transform turretRotationVertical;
	public Transform turretAxisXLocal;
	public Transform turretRotationHorizontal;
	public Transform barrelHeading;
	public Transform turretHeading;
	public Transform turretHeadingRotation;
	/// <summary>
	/// Compared with localEulerAngles.x, which runs 0–360. With (300, 60), a pitch of 350 or 30
	/// passes and 200 fails, and a failing pitch stops vertical turning.
	/// </summary>
	public Vector2 verticalRotationRestriction; 
	public float peripheryRestriction;
	/// <summary>
	/// Each frame's turn is angle × rotationSpeed × deltaTime. For example, 30° off at speed 2 and
	/// 0.016 s gives about 0.96°, so the turret slows as it closes in.
	/// </summary>
	public float rotationSpeed;
	public float firingRate = 2f;
	/// <summary>
	/// Holds the Time.time of the last shot.
	/// </summary>
	float firingRateTimer;
	public GameObject projectilePrefab;
	public Transform turretBody;

	//turret down positions
	public Transform stunBatonSlotTransform;

	/// <summary>
	/// The launch direction is normalized first, so the force magnitude equals this value.
	/// </summary>
	public float projectileForceMultiplier = 8f;

	ControlMethod _currentControlMethod;
	/// <summary>
	/// This is the inspector choice; CheckUpdateToControlMethod copies it into
	/// CurrentControlMethod.
	/// </summary>
	public ControlMethod controlMethod;


	bool turretCanFire = true;
	bool _targetLocked;
	/// <summary>
	/// Stays null until SetupControllerNode finishes, and LateUpdate skips turning until then.
	/// </summary>
	Transform controllerNode;  

	public Status CurrentStatus{
		get {return _currentStatus;}
		set{
			_currentStatus = value;
			// The status is broadcast on every assignment, even when the value is unchanged.
			WeaponEvents.FireSetTurretStatus(value);
		}
	}

	public ControlMethod CurrentControlMethod{
		get{return _currentControlMethod;}
		set{
			// A coroutine is started only on a real change, but the field below is assigned at
			// once.
			if (_currentControlMethod != value){
				StartCoroutine(SetupControllerNode(value));
			}
			_currentControlMethod = value;
		}
	}

	public bool TargetLocked{
		get{return _targetLocked;}
		set{
			// Events fire only on transitions, so assigning the same value each frame invokes
			// nothing.
			if (!_targetLocked && value){ // this means the target is JUST locked on
				if (TargetLockEvent != null){
					TargetLockEvent.Invoke();
				}
			}//otherwise it just means there's a target that's already locked
			else if (_targetLocked  && !value){ //if the target is lost
				if (TargetUnlockEvent != null){
					TargetUnlockEvent.Invoke();
				}
			}//otherwise still don't have a locked target

			_targetLocked = value;
		}
	}

	public UnityEvent FireTurretEvent;
	public UnityEvent TurretMisfireEvent;
	public UnityEvent TurretReadyToFireEvent;
	public UnityEvent TargetLockEvent;
	public UnityEvent TargetUnlockEvent;
	public UnityEvent TurretToUpPositionEvent;
	public UnityEvent TurretToDownPositionEvent;


	void RegisterEvents(bool toRegister){
		if (toRegister){
			InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, true, PrimaryButtonPressedListener);
			InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, SecondaryButtonPressedListener);
		} else {
			InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, PrimaryButtonPressedListener);
			InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, SecondaryButtonPressedListener);
		}
	}


	void OnDisable(){
		RegisterEvents(false);
	}

	#region button presses
	void PrimaryButtonPressedListener ()
	{
		if (CurrentStatus == Status.LiveTurret){
			if (turretCanFire){
				FireTurret();
			} else {
				// A press during the cooldown only raises the misfire event.
				TurretMisfire();
			}
		}
	}

	void SecondaryButtonPressedListener ()
	{
		if (CurrentStatus == Status.LiveTurret){
			// This goes straight through the property, so neither the up nor the down position
			// event is invoked, unlike SetTurretStatus.
			CurrentStatus = Status.TurretDownForBaton;
		} else {
			CurrentStatus = Status.LiveTurret;
		}
	}
	#endregion

	void Awake(){
		RegisterTurretWithGameController();
		RegisterEvents(true);
		// Sets the field directly, bypassing the property, so only this one lookup coroutine
		// starts.
		_currentControlMethod = controlMethod;
		StartCoroutine(SetupControllerNode(_currentControlMethod));
	}

	// Use this for initialization
	void Start () {
		// Reassigning through the setter broadcasts the starting status.
		CurrentStatus = _currentStatus;
	}

	void SetTurretStatus(Status status){
		CurrentStatus = status;
		if (status == Status.LiveTurret){//turn on!
			if (TurretToUpPositionEvent != null){
				TurretToUpPositionEvent.Invoke();
			}
		} else { //enter turret stunbted position
			if (TurretToDownPositionEvent != null){
				TurretToDownPositionEvent.Invoke();
			}
		}
	}

	IEnumerator SetupControllerNode(ControlMethod controlMethod){
		// GetControlMethod reads the GameController instance, so the coroutine waits frame by
		// frame for it to exist.
		while (!Singleton<GameController>.DoesExist()){
			yield return null;
		}
		controllerNode = GetControlMethod(controlMethod);
		Singleton<GameController>.Instance.UnparentFollowPoint();
	}

	void LateUpdate () {

		// While lowered, neither aiming nor the cooldown runs, but the control method check below
		// still does.
		if (CurrentStatus == Status.LiveTurret){
			RaycastForAim();
			if (controllerNode == null){
				return;
			}
			SetTurretHeadingRotation();

			float horizontalAngle = Vector3.Angle(GetTurretToHeadingHorizontal(), GetBarrelHeadingHorizontal());
			// Normalizing the cross product of two flat vectors leaves y at +1 or −1, which picks
			// the turn direction, or 0 when they are parallel.
			Vector3 horizontalDirection = Vector3.Cross(GetTurretToHeadingHorizontal(), GetBarrelHeadingHorizontal()).normalized;
			turretRotationHorizontal.Rotate(Vector3.up, -horizontalDirection.y * horizontalAngle * rotationSpeed * Time.deltaTime, Space.World);

			if (turretRotationVertical.localEulerAngles.x > verticalRotationRestriction.x || turretRotationVertical.localEulerAngles.x < verticalRotationRestriction.y){
				float verticalAngle = Vector3.Angle(GetTurretToHeadingVertical(), GetBarrelHeadingVertical());
				Vector3 verticalDirection = Vector3.Cross(GetTurretToHeadingVertical(), GetBarrelHeadingVertical()).normalized;
				turretRotationVertical.Rotate(Vector3.right, -verticalDirection.x * verticalAngle * rotationSpeed * Time.deltaTime, Space.World);
			}
		
			// With firingRate 2 and a shot at t=10, firing is re-enabled on the first frame after
			// t=12.
			if (!turretCanFire && Time.time > firingRateTimer + firingRate){
				turretCanFire = true;
				TurretReadyToFireEvent.Invoke();
			}
		}
		CheckUpdateToControlMethod();
	}

	void SetTurretHeadingRotation(){
		turretHeadingRotation.rotation = controllerNode.rotation;
		if (CurrentControlMethod == ControlMethod.HeadTracking){
			// For head tracking, the copied rotation is pitched a further 90° about its own x
			// axis.
			turretHeadingRotation.Rotate(Vector3.right, 90f, Space.Self);
		}
	}

	float GetAngleRelativeToView(){
		return Vector3.Angle(Singleton<GameController>.Instance.GetVisualHeadingHorizontal(), Singleton<GameController>.Instance.GetControllerHeadingHorizontal());
	}

	Vector3 GetTurretToHeadingHorizontal(){
		// Replacing y with the pivot's height flattens the vector into the horizontal plane. The
		// vertical variants replace x instead, keeping it in the y-z plane that rotation about
		// world x acts in.
		return (new Vector3(turretHeading.position.x, turretHeadingRotation.position.y, turretHeading.position.z) - turretHeadingRotation.position).normalized;
	}

	Vector3 GetTurretToHeadingVertical(){
		return (new Vector3(turretHeadingRotation.position.x, turretHeading.position.y, turretHeading.position.z) - turretHeadingRotation.position).normalized;
	}

	Vector3 GetBarrelHeadingHorizontal(){
		return (new Vector3(barrelHeading.position.x, turretRotationHorizontal.position.y, barrelHeading.position.z) - turretRotationHorizontal.position).normalized;
	}

	Vector3 GetBarrelHeadingVertical(){
		return (new Vector3(turretRotationVertical.position.x, barrelHeading.position.y, barrelHeading.position.z) - turretRotationVertical.position).normalized;
	}

	void FireTurret(){
		firingRateTimer = Time.time;
		if (FireTurretEvent != null){
			FireTurretEvent.Invoke();
		}
		turretCanFire = false;
		LaunchProjectile();
	}

	void TurretMisfire(){
		//Invoke the misfire event
		if (TurretMisfireEvent != null){
			TurretMisfireEvent.Invoke();
		}
	}

	void RaycastForAim(){
		bool useHeadTracking = true;
		if (Application.isEditor && !GameController.EditorVRDevicePresent){
			useHeadTracking = false;
		}

		Ray ray = new Ray(turretRotationVertical.position, (barrelHeading.position - turretRotationVertical.position));
		RaycastHit hit;
		// A miss leaves barrelHeading where it was and clears the lock.
		if (Physics.Raycast(ray, out hit, 500f)){
			EvaluateHitTarget(hit, useHeadTracking);
		} else {
			TargetLocked = false;
		}
		return;
	}

	Collider EvaluateHitTarget(RaycastHit hit, bool useHeadTracking){
		
		Vector3 hitPosition = hit.point;
		// The steering and projectile aim both read barrelHeading, so they follow this hit point.
		barrelHeading.position = hitPosition;
		TargetLocked = CheckForEnemy(hit);
		return null; 
	}

	bool CheckForEnemy(RaycastHit hit){
		// GetComponent checks only the hit collider's own GameObject, so an Enemy component on a
		// parent does not count.
		Enemy enemy = hit.collider.gameObject.GetComponent<Enemy>();
		return enemy != null;
	}


	void LaunchProjectile(){
		Vector3 direction = (GetFiringHeading() - turretRotationVertical.position).normalized; 
		// The projectile spawns at turretHeadingRotation's pose but flies toward the lifted aim
		// point.
		GameObject projectile = Instantiate(projectilePrefab, turretHeadingRotation.position, turretHeadingRotation.rotation) as GameObject;
		Rigidbody projectileRigidbody = projectile.GetComponent<Rigidbody>();
		direction *= projectileForceMultiplier;
		projectileRigidbody.AddForce(direction);
	}

	Vector3 GetFiringHeading(){
		//projectile angle!
		float distance = Vector3.Distance(barrelHeading.position, turretRotationVertical.position);
		// Lift is upAdjust * distance^upExponent / 20; with 3 and 1.3 at 10 units, 10^1.3 is about
		// 19.95, so the aim rises about 3 units.
		return barrelHeading.position + new Vector3(0, upAdjust * (Mathf.Pow(distance, upExponent) / 20f), 0);
	}

	public float upAdjust = 3f;
	public float upExponent = 1.3f;

	Transform GetControlMethod(ControlMethod controlMethod){
		switch(controlMethod){
			case ControlMethod.ControllerRotation:
				return Singleton<GameController>.Instance.controllerNode;
			case ControlMethod.HeadTracking:
				return Singleton<GameController>.Instance.HeadTransform();
			default:
				// A null node makes LateUpdate skip turning.
				return null;
		}
	}

	void CheckUpdateToControlMethod(){
		// Inspector changes to controlMethod are applied only after the first second of play time.
		if (Time.time > 1f){
			if (controlMethod != CurrentControlMethod){
				CurrentControlMethod = controlMethod;
			}
		}
	}

	void RegisterTurretWithGameController(){
		StartCoroutine(RegisterTurretWithGameController_Coroutine());
	}

	IEnumerator RegisterTurretWithGameController_Coroutine(){
		while (!Singleton<GameController>.DoesExist()){
			yield return null;
		}
	}

	#region slot stuff
	/// <summary>
	/// Plugging in makes the turret live and invokes the up event; unplugging lowers it and invokes
	/// the down event.
	/// </summary>
	public override void SetSlotReceiver (bool pluggedIn)
	{
		if (pluggedIn){
			SetTurretStatus(Status.LiveTurret);
		} else {
			SetTurretStatus(Status.TurretDownForBaton);
		}
	}
	#endregion
}
