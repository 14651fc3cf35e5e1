/*
 * Each frame checks whether the hero lies inside a forward cone, within SightDistanceMax and with
 * a clear line, and builds a sight level that raises OnEnemySawBatman on reaching 1. Inside
 * SightDistanceAutoSee the level jumps to 1. Between SightDistanceAutoSee and SightDistanceMid it
 * fills over MidDistTime seconds, otherwise over MaxDistTime. Any frame without sight resets it to
 * 0. Once full, the event repeats every frame the hero stays seen.
 */
using UnityEngine;

public class EnemySight : MonoBehaviour
{
	public delegate void EnemySawBatmanDelegate (GameObject SeenObject);
	public event EnemySawBatmanDelegate OnEnemySawBatman;

	public float SightDistanceMax;
	public float MaxDistTime;

	public float SightDistanceAutoSee;

	public float SightDistanceMid; 
	public float MidDistTime;

	/// <summary>
	/// Half-angles in degrees: the horizontal spread either side of forward, and the elevation
	/// above or below the object's local horizontal plane.
	/// </summary>
	public float ConeAngleForward;
	public float ConeAngleUpDown;

	public bool bDetectBatmanOnPerch;

	public bool DebugDraw;
	public float DebugWidth;

	float CurrentSightLevel;

	BatmanController BMController;

	void Start()
	{
		BMController = Singleton<BatmanController>.Instance;
	}

	void CheckIfBatmanIsInVisionCone()
	{
		bool BatmanInSight = false;
		if (BMController){
			GameObject Batman = BMController.GetBatman();
			if (Batman && BMController.CanFight())
			{
				// Distance is measured to the hero's position, but the direction uses
				// GetRangedTargetLocation.
				float DistToBatman = Vector3.Distance(Batman.transform.position, gameObject.transform.position);
				if (DistToBatman < SightDistanceMax)
				{
					Vector3 TargetDir = BMController.GetRangedTargetLocation() - gameObject.transform.position;
					TargetDir.Normalize();

					float FacingDot = Vector3.Dot(gameObject.transform.forward, TargetDir);
					// A positive dot product rejects anything behind; the horizontal test then
					// compares the angle on the XZ plane against ConeAngleForward.
					if (FacingDot > 0.0f)
					{
						Vector2 ConeForwardXZ = new Vector2(gameObject.transform.forward.x, gameObject.transform.forward.z);
						Vector2 TargetDirXZ = new Vector2(TargetDir.x, TargetDir.z);
						if (Vector2.Angle(ConeForwardXZ, TargetDirXZ) < ConeAngleForward)
						{
							// Elevation comes from the angle to up: a target 30 degrees above
							// horizontal is 60 degrees from up, giving |60 - 90| = 30.
							float UpDownAngle = Mathf.Abs(Vector3.Angle(transform.up, TargetDir) - 90.0f);
							if (UpDownAngle < ConeAngleUpDown)
							{
								RaycastHit Hit;
								// The unmasked ray's first hit must be the hero's own GameObject,
								// so anything in between blocks sight.
								if (Physics.Raycast(gameObject.transform.position, TargetDir, out Hit, SightDistanceMax))
								{
									if (Hit.collider.gameObject == Batman.gameObject)
									{
										// A perched hero is seen only when bDetectBatmanOnPerch is
										// set.
										if (bDetectBatmanOnPerch || !BMController.IsOnPerch()){
											BatmanInSight = true;
											UpdateSightLevel(Batman.gameObject, DistToBatman);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		if (!BatmanInSight){
			CurrentSightLevel = 0.0f;
		}
	}

	/// <summary>
	/// Rates are per second: MidDistTime 2 adds 0.5*deltaTime, about 0.0083 per frame at 60 fps, so
	/// two seconds of unbroken sight fill the level. A distance of exactly SightDistanceAutoSee
	/// uses the MaxDistTime rate.
	/// </summary>
	void UpdateSightLevel(GameObject BatmanGO, float DistanceToBatman)
	{
		if (DistanceToBatman < SightDistanceAutoSee)
		{
			CurrentSightLevel = 1.0f;
		}
		else if (DistanceToBatman > SightDistanceAutoSee && DistanceToBatman < SightDistanceMid)
		{
			CurrentSightLevel += ((1.0f / MidDistTime) * Time.deltaTime);
		}
		else
		{
			CurrentSightLevel += ((1.0f / MaxDistTime) * Time.deltaTime);
		}

		if (CurrentSightLevel >= 1.0f)
		{
			OnEnemySawBatman(BatmanGO);
		}
	}

	void Update()
	{
		CheckIfBatmanIsInVisionCone();
		DrawCone();
	}

	/// <summary>
	/// With DebugDraw set, draws the left, right, up and down edges of the cone in three segments:
	/// red to SightDistanceAutoSee, yellow to SightDistanceMid, green to SightDistanceMax.
	/// </summary>
	void DrawCone()
	{
		if (DebugDraw){
			Vector3 RightDir = Quaternion.AngleAxis(ConeAngleForward, transform.up) * gameObject.transform.forward;
			Vector3 LeftDir = Quaternion.AngleAxis(-ConeAngleForward, transform.up) * gameObject.transform.forward;
			Vector3 UpDir = Quaternion.AngleAxis(ConeAngleUpDown, transform.right) * transform.forward;
			Vector3 DownDir = Quaternion.AngleAxis(-ConeAngleUpDown, transform.right) * transform.forward;
			
			Vector3 RightEnd = gameObject.transform.position + RightDir * SightDistanceAutoSee;
			Vector3 LeftEnd = gameObject.transform.position + LeftDir * SightDistanceAutoSee;
			Vector3 UpEnd = gameObject.transform.position + UpDir * SightDistanceAutoSee;
			Vector3 DownEnd = gameObject.transform.position + DownDir * SightDistanceAutoSee;

			Vector3 PrevRightEnd = gameObject.transform.position;
			Vector3 PrevLeftEnd = gameObject.transform.position;
			Vector3 PrevUpEnd = gameObject.transform.position;
			Vector3 PrevDownEnd = gameObject.transform.position;
			
			DrawCone(PrevRightEnd, PrevLeftEnd, PrevUpEnd, PrevDownEnd, RightEnd, LeftEnd, UpEnd, DownEnd, Color.red);

			PrevRightEnd = RightEnd;
			PrevLeftEnd = LeftEnd;
			PrevUpEnd = UpEnd;
			PrevDownEnd = DownEnd;
			RightEnd += RightDir * (SightDistanceMid - SightDistanceAutoSee);
			LeftEnd += LeftDir * (SightDistanceMid - SightDistanceAutoSee);
			UpEnd += UpDir * (SightDistanceMid - SightDistanceAutoSee);
			DownEnd += DownDir * (SightDistanceMid - SightDistanceAutoSee);
			
			DrawCone(PrevRightEnd, PrevLeftEnd, PrevUpEnd, PrevDownEnd, RightEnd, LeftEnd, UpEnd, DownEnd, Color.yellow);
			
			PrevRightEnd = RightEnd;
			PrevLeftEnd = LeftEnd;
			PrevUpEnd = UpEnd;
			PrevDownEnd = DownEnd;
			RightEnd += RightDir * (SightDistanceMax - SightDistanceMid);
			LeftEnd += LeftDir * (SightDistanceMax - SightDistanceMid);
			UpEnd += UpDir * (SightDistanceMax - SightDistanceMid);
			DownEnd += DownDir * (SightDistanceMax - SightDistanceMid);
			
			DrawCone(PrevRightEnd, PrevLeftEnd, PrevUpEnd, PrevDownEnd, RightEnd, LeftEnd, UpEnd, DownEnd, Color.green);
		}
	}

	void DrawCone(Vector3 PrevRightEnd, Vector3 PrevLeftEnd, Vector3 PrevUpEnd, Vector3 PrevDownEnd, Vector3 RightEnd, Vector3 LeftEnd, Vector3 UpEnd, Vector3 DownEnd, Color LineColor)
	{
		PhoGameplayUtilities.DrawLine(PrevLeftEnd, LeftEnd, LineColor, 0.0167f, DebugWidth);
		PhoGameplayUtilities.DrawLine(PrevRightEnd, RightEnd, LineColor, 0.0167f, DebugWidth);
		PhoGameplayUtilities.DrawLine(PrevUpEnd, UpEnd, LineColor, 0.0167f, DebugWidth);
		PhoGameplayUtilities.DrawLine(PrevDownEnd, DownEnd, LineColor, 0.0167f, DebugWidth);
	}
}
