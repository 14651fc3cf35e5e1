/*
 * Runs a ranged enemy through Idle, Searching, Targeting, Firing and HitReact, each driven by a
 * coroutine that SetCurrentState starts after stopping the others. The hero entering the trigger
 * begins a sweep of the search points. The child EnemySight's event then switches to Targeting,
 * where the spine turns onto the hero until a box cast confirms the aim. Firing then strobes the
 * laser and deals RangeDamage after FiringTime. Coroutines only compute SpineRotation; LateUpdate
 * writes it to the spine bone, and the next frame reads that bone's forward.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class EnemyRanged : CombatActor
{
	/// <summary>
	/// Passed to Vector3.RotateTowards as radians per second: a value of 2 on a 0.016 s frame turns
	/// about 0.032 rad, near 1.8 degrees.
	/// </summary>
	public float TurnRateSearch;
	public float TurnRateTargeting;
	public float TimeWaitingAtEachSearchPoint;
	public float FiringTime;
	public float RecoilTime;
	public GameObject LaserLineStartGO;
	public int RangeDamage;
	public Whimsy WeaponLockonWhimsy;

	public Material SearchingMaterial;
	public Material TargetingMaterial;
	public LineRenderer LaserLine;
	public GameObject SpineBone;

	/// <summary>
	/// Frames per strobe phase at the start and at the end of FiringTime; GetFramesPerStrobe blends
	/// between them.
	/// </summary>
	public float StrobeLengthAtStartFrames = 10.0f;
	public float StrobeLengthAtEndFrames = 1.0f;

	EnemySight				SightComp;
	EEnemyStateRanged		CurrentState;

	int						CurrentSearchIndex;
	GameObject 				CurrentSearchPoint;
	Quaternion				SpineRotation;
	bool					UpdateSpine;
	BatmanController 		BMController;

	List<GameObject>		SearchPoints = new List<GameObject>();

	/// <summary>
	/// Sight starts disabled and is enabled only on entering Searching; death reported by the
	/// health component runs NonCombatDeath.
	/// </summary>
	public void Intialize(List<GameObject> InSearchPoints)
	{
		Health = GetComponent<HealthComponent>();

		// check that the Animator component exists (we need it)
		if (animator == null)
		{
			Debug.LogError("anim is null. This enemy must have an Animator component on it's root. Please fix.");
		}

		SearchPoints = InSearchPoints;
		CurrentState = EEnemyStateRanged.EESR_Idle;
		SightComp = GetComponentInChildren<EnemySight>();
		SightComp.OnEnemySawBatman += EnemySawBatman;
		SightComp.enabled = false;

		Health.OnActorDied += NonCombatDeath;
		
		BMController = Singleton<BatmanController>.Instance;
	}
	
	/// <summary>
	/// Stopping all coroutines prevents any further turn or shot, and clearing UpdateSpine hands
	/// the spine back to the death animation.
	/// </summary>
	public void NonCombatDeath(EDmgType DmgType)
	{
		animator.speed = 1.0f;
		StopAllCoroutines();
		Die(4.0f, false);
		animator.SetTrigger("Death");
		LaserLine.enabled = false;
		UpdateSpine = false;
	}

	void Update()
	{

	}

	public override void SetActorLookAt(CombatActor Opponent)
	{
		gameObject.transform.LookAt(Opponent.transform.position);
	}

	public override void StartCombat (CombatActor InOpponent, bool bFocused, AttackedDelegate InAttackDelegate = null, OnDeathDelegate DeathDel = null) {

	}

	public override void OnHit () {
		animator.SetTrigger ("HitReact");
	}

	public override System.Collections.IEnumerator OnDeath (float DeathTime) {

		yield return new WaitForSeconds(DeathTime);
		Destroy(gameObject);
	}

	public override void StopCombat () {

	}

	/// <summary>
	/// Ignored once dead; EndHit shows the beam again after two seconds and resumes Targeting
	/// directly, without Searching.
	/// </summary>
	public override void OnRangedHit(HitDirection InDirection, Transform HitFromLocation)
	{
		if (!Health.bIsDead){
			LaserLine.enabled = false;
			SetCurrentState(EEnemyStateRanged.EESR_HitReact);
			animator.SetTrigger("BatarangHit");
			animator.SetInteger("BatarangHitDirection", (int)InDirection);
		}
	}

	public IEnumerator EndHit()
	{
		yield return new WaitForSeconds(2.0f);
		LaserLine.enabled = true;
		StartTargeting();
	}

	/// <summary>
	/// An unchanged state is skipped unless bForceRestart is set, as OnEnable does. A coroutine
	/// that calls this also ends its own loop, since its while condition no longer matches the new
	/// state.
	/// </summary>
	void SetCurrentState(EEnemyStateRanged InNewState, bool bForceRestart = false)
	{
		if (InNewState != CurrentState || bForceRestart){

			// Firing may stop in the strobe's clear phase; the beam is shown again.
			if (CurrentState == EEnemyStateRanged.EESR_Firing){
				UpdateStrobeState(true);
			}
			CurrentState = InNewState;
			StopAllCoroutines();
			switch(InNewState)
			{
			case EEnemyStateRanged.EESR_Idle:
				// UpdateSpine stays set in Idle, so the last SpineRotation keeps holding the
				// spine.
				SightComp.enabled = false;
				LaserLine.enabled = false;
				animator.SetBool("IsAiming", false);
				break;
			case EEnemyStateRanged.EESR_Searching:
				LaserLine.enabled = true;
				UpdateSpine = true;
				SightComp.enabled = true;
				LaserLine.material = SearchingMaterial;
				if (SearchPoints.Count > 0){
					CurrentSearchIndex = 0;
					CurrentSearchPoint = SearchPoints[CurrentSearchIndex];
				}
				StartCoroutine(SearchBehavior());
				break;
			case EEnemyStateRanged.EESR_Targeting:
				LaserLine.material = TargetingMaterial;
				StartCoroutine(TargetingBehavior());
				break;
			case EEnemyStateRanged.EESR_Firing:
				StartCoroutine(FiringBehavior());
				break;
			case EEnemyStateRanged.EESR_HitReact:
				StartCoroutine(EndHit());
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Later sightings are ignored, since StartTargeting also disables the sight component.
	/// </summary>
	public void EnemySawBatman(GameObject SeenObject)
	{
		if (CurrentState == EEnemyStateRanged.EESR_Searching && !Health.bIsDead){
			StartTargeting();
		}
	}

	public void StartTargeting()
	{
		SightComp.enabled = false;
		SetCurrentState(EEnemyStateRanged.EESR_Targeting);
	}

	public override bool InCombat()
	{
		return false;
	}

	/// <summary>
	/// Instantiate can run OnEnable before Intialize, so sight may need looking up here; the forced
	/// restart reruns the current state's setup and restarts its coroutine.
	/// </summary>
	void OnEnable()
	{
		if (SightComp == null){
			SightComp = GetComponentInChildren<EnemySight>();
			SightComp.OnEnemySawBatman += EnemySawBatman;
			SightComp.enabled = false;
		}
		SetCurrentState(CurrentState, true);
	}

	/// <summary>
	/// Wraps after the last point: with three points the index runs 0, 1, 2, 0. Needs at least one
	/// search point.
	/// </summary>
	void FindNextSearchPoint()
	{
		if (CurrentSearchIndex == (SearchPoints.Count - 1)){
			CurrentSearchIndex = 0;
		}
		else{
			CurrentSearchIndex += 1;
		}
		CurrentSearchPoint = SearchPoints[CurrentSearchIndex];
	}

	public IEnumerator SearchBehavior()
	{
		animator.SetBool("IsAiming", true);
		while(CurrentState == EEnemyStateRanged.EESR_Searching){
			yield return StartCoroutine(RotateToTarget(CurrentSearchPoint.transform.position, TurnRateSearch));
			yield return new WaitForSeconds(TimeWaitingAtEachSearchPoint);
			FindNextSearchPoint();
		}
	}

	public IEnumerator TargetingBehavior()
	{
		while (CurrentState == EEnemyStateRanged.EESR_Targeting){
			yield return StartCoroutine(FollowBatman(TurnRateTargeting));
		}
	}

	/// <summary>
	/// The beam stops at the first hit of a ray cast from the sight object along its forward.
	/// RotateToTarget and FollowBatman turn that object with the spine. With no hit, the beam
	/// extends SightDistanceMax.
	/// </summary>
	void UpdateLaserLine()
	{
		Vector3 LaserEnd = LaserLineStartGO.transform.position + (SpineBone.transform.forward * SightComp.SightDistanceMax);
		RaycastHit Hit;
		int Layermask = PhoGameplayUtilities.OmitLayerForMask(new string[] { "Audio", "Ignore Raycast" });
		if (Physics.Raycast(SightComp.gameObject.transform.position, SightComp.gameObject.transform.forward, out Hit, SightComp.SightDistanceMax, Layermask)){
			LaserEnd = Hit.point;
		}
		LaserLine.SetPosition(0, LaserLineStartGO.transform.position);
		LaserLine.SetPosition(1, LaserEnd);
	}

	/// <summary>
	/// Once the spine is more than 45 degrees off the body's forward, the body snaps to face the
	/// location on the horizontal plane; a 60-degree twist turns it, a 30-degree one does not.
	/// </summary>
	public void UpdateRotationBasedOnSpine(Vector3 SearchLocation)
	{
		float SpineAngle = Vector3.Angle(transform.forward, SpineBone.transform.forward);
		if (SpineAngle > 45.0f){
			Vector3 BodyTargetDir = SearchLocation - SpineBone.transform.position;
			BodyTargetDir.y = 0;
			BodyTargetDir.Normalize();
			transform.rotation = Quaternion.LookRotation(BodyTargetDir);
		}
	}

	/// <summary>
	/// Each frame turns the spine at most TurnRate*deltaTime toward the location and repeats until
	/// it is within 1 degree; the direction is recomputed because the body snap moves the spine
	/// bone.
	/// </summary>
	public IEnumerator RotateToTarget(Vector3 SearchLocation, float TurnRate)
	{
		Vector3 BodyTargetDir = SearchLocation - transform.position;
		Vector3 SpineTargetDir = SearchLocation - SpineBone.transform.position;
		SpineTargetDir.Normalize();
		BodyTargetDir.y = 0;
		BodyTargetDir.Normalize();

		float Angle = Vector3.Angle(SpineBone.transform.forward, SpineTargetDir);
		while (Angle > 1.0f) {
			Angle = Vector3.Angle(SpineBone.transform.forward, SpineTargetDir);
			float step = TurnRate * Time.deltaTime;
			Vector3 SpineNewDir = Vector3.RotateTowards(SpineBone.transform.forward, SpineTargetDir, step, 0.0f);
			SightComp.gameObject.transform.rotation = Quaternion.LookRotation(SpineNewDir);
			SpineRotation = Quaternion.LookRotation(SpineNewDir);
			UpdateLaserLine();
			UpdateRotationBasedOnSpine(SearchLocation);

			SpineTargetDir = SearchLocation - SpineBone.transform.position;
			SpineTargetDir.Normalize();
			yield return null;
		}
	}

	public IEnumerator FollowBatman(float TurnRate)
	{
		Vector3 BodyTargetDir = BMController.GetRangedTargetLocation() - transform.position;
		Vector3 SpineTargetDir = BMController.GetRangedTargetLocation() - SpineBone.transform.position;
		SpineTargetDir.Normalize();
		BodyTargetDir.y = 0;
		BodyTargetDir.Normalize();
		
		float Angle = Vector3.Angle(SpineBone.transform.forward, SpineTargetDir);
		while (Angle > 1.0f) {
			Angle = Vector3.Angle(SpineBone.transform.forward, SpineTargetDir);
			float step = TurnRate * Time.deltaTime; // calculate distance to rotate
			Vector3 SpineNewDir = Vector3.RotateTowards(SpineBone.transform.forward, SpineTargetDir, step, 0.0f);
			SightComp.gameObject.transform.rotation = Quaternion.LookRotation(SpineNewDir);
			// Unlike RotateToTarget, the body also faces the hero's horizontal direction, taken at
			// the start of this pass.
			transform.rotation = Quaternion.LookRotation(BodyTargetDir);
			SpineRotation = Quaternion.LookRotation(SpineNewDir);
			UpdateLaserLine();
			UpdateRotationBasedOnSpine(BMController.GetRangedTargetLocation());

			SpineTargetDir = BMController.GetRangedTargetLocation() - SpineBone.transform.position;
			SpineTargetDir.Normalize();
			yield return null;
		}

		// Only when the box cast meets a collider whose parent has BatmanController is the aim
		// locked exactly on target and Firing entered. Otherwise TargetingBehavior starts another
		// pass after the 0.2 second wait.
		int Layermask = PhoGameplayUtilities.OmitLayerForMask(new string[] { "Audio", "Ignore Raycast" });
		RaycastHit Hit;
		if (Physics.BoxCast(SightComp.gameObject.transform.position, new Vector3(0.1f, 0.1f, 0.1f), SightComp.gameObject.transform.forward, out Hit, Quaternion.identity, SightComp.SightDistanceMax, Layermask)){
			if (Hit.transform.gameObject.transform.parent != null &&
				Hit.transform.gameObject.transform.parent.GetComponent<BatmanController>() != null){
				SpineRotation = Quaternion.LookRotation(SpineTargetDir);
				SetCurrentState(EEnemyStateRanged.EESR_Firing);
			}
		}
		yield return new WaitForSeconds(0.2f);
	}

	/// <summary>
	/// The aim has drifted once it is more than 1 degree off, which sends the sniper back to
	/// Targeting.
	/// </summary>
	bool AimHasDrifted(float Angle)
	{
		return Angle > 1.0f;
	}

	void UpdateStrobeState(bool ToState)
	{
		if (ToState){
			LaserLine.SetColors(Color.red, Color.red);
		}
		else{
			LaserLine.SetColors(Color.clear, Color.clear);
		}
	}

	/// <summary>
	/// Flips the phase once the count exceeds FramesPerStrobe, so each phase lasts
	/// FramesPerStrobe+1 frames; with 6, the seventh frame flips it.
	/// </summary>
	void StrobeLaser(ref float FramesInCurrentState, ref bool CurrentlyActive, float FramesPerStrobe)
	{
		if ((++FramesInCurrentState) > FramesPerStrobe){
			CurrentlyActive = !CurrentlyActive;
			UpdateStrobeState(CurrentlyActive);
			FramesInCurrentState = 0;
		}
	}

	/// <summary>
	/// The weight is the fraction of FiringTime left, clamped to 0..1 by Lerp. With FiringTime 2
	/// and 1 s elapsed, Lerp(1, 10, 0.5) = 5.5, which rounds up to 6 frames.
	/// </summary>
	float GetFramesPerStrobe(float TotalFiringTime, float CurrentFiringTime)
	{
		float FractionTimeLeft = 1.0f - (CurrentFiringTime / TotalFiringTime);

		return Mathf.Ceil(Mathf.Lerp(StrobeLengthAtEndFrames, StrobeLengthAtStartFrames, FractionTimeLeft));
	}

	/// <summary>
	/// The spine is not turned while firing, so hero movement past 1 degree drops back to
	/// Targeting. Otherwise time builds to FiringTime, and the shot deals RangeDamage. After
	/// RecoilTime the timer restarts while the strobe counters carry on.
	/// </summary>
	public IEnumerator FiringBehavior()
	{
		float CurrentFiringTimeStamp = 0.0f;

		float FramesInCurrentStrobeState = 0;
		bool IsLaserLineActive = true;

		Haptics.PlayHaptic(HapticFeedbackID.BM_SniperLockOn);
		while (CurrentState == EEnemyStateRanged.EESR_Firing){

			if (WeaponLockonWhimsy) 
			{
				WeaponLockonWhimsy.OnGameplayTrigger();
			}

			StrobeLaser(ref FramesInCurrentStrobeState, ref IsLaserLineActive, GetFramesPerStrobe(FiringTime, CurrentFiringTimeStamp));

			Vector3 SpineTargetDir = BMController.GetRangedTargetLocation() - SpineBone.transform.position;
			SpineTargetDir.Normalize();

			float Angle = Vector3.Angle(SpineBone.transform.forward, SpineTargetDir);
			if (AimHasDrifted(Angle)){
				SetCurrentState(EEnemyStateRanged.EESR_Targeting);
			}
			else if (CurrentFiringTimeStamp < FiringTime){
				LaserLine.SetPosition(0, LaserLineStartGO.transform.position);
				LaserLine.SetPosition(1, BMController.GetRangedTargetLocation());
				CurrentFiringTimeStamp += Time.deltaTime;
				SpineTargetDir = BMController.GetRangedTargetLocation() - SpineBone.transform.position;
				SpineTargetDir.Normalize();
				yield return null;
			}
			else{
				animator.SetTrigger("Fired");
				BMController.RangedHit(RangeDamage);
				yield return new WaitForSeconds(RecoilTime);
				CurrentFiringTimeStamp = 0.0f;
			}
		}
	}

	/// <summary>
	/// Runs after animation, so SpineRotation overrides the animated spine pose.
	/// </summary>
	void LateUpdate()
	{
		if (UpdateSpine){
			SpineBone.transform.rotation = SpineRotation;
		}
	}

	bool IsBatman(Collider InCollider)
	{
		return InCollider.transform.parent != null && 
			InCollider.transform.parent.GetComponent<BatmanController>() != null;
	}

	/// <summary>
	/// Only an Idle, living enemy starts searching; the parent BatmanController test matches the
	/// box cast in FollowBatman.
	/// </summary>
	public void OnTriggerEnter(Collider InCollider)
	{
		if (CurrentState == EEnemyStateRanged.EESR_Idle && !Health.bIsDead && IsBatman(InCollider))
		{
			SetCurrentState(EEnemyStateRanged.EESR_Searching);
		}
	}

	/// <summary>
	/// The hero leaving the trigger from any state returns a living sniper to Idle and hides the
	/// laser.
	/// </summary>
	public void OnTriggerExit(Collider InCollider)
	{
		if (CurrentState != EEnemyStateRanged.EESR_Idle && !Health.bIsDead && IsBatman(InCollider))
		{
			SetCurrentState(EEnemyStateRanged.EESR_Idle);
		}
	}
}
