/*
 * Trigger volume that adds itself to the combat manager as a combat location when a collider whose
 * parent has a BatmanController enters, and removes itself when one exits. It also places three
 * melee enemy slots around the Batman transform held in its volume data, each CombatDistance away.
 * One slot is straight ahead and two are turned by CombatAngle either way about the volume's up
 * axis. Slots are recomputed on Start and on every gizmo draw, and the gizmos show Batman facing
 * the front slot and each enemy facing Batman.
 */
using UnityEngine;

// A combat volume should have a Batman colllider on the transform and an BoxCollider
public class CombatVolume : MonoBehaviour 
{
	public CombatVolumeData VolumeData;
	public Mesh BatmanGizmoMesh;
	public Mesh EnemyGizmoMesh;
	public float CombatDistance;
	public float CombatAngle;

	CombatVolume()
	{
		VolumeData.MeleeEnemyPositions = new Vector3[3];
	}

	public CombatVolumeData GetCombatVolumeData()
	{
		return VolumeData;
	}
	
	void CalculateEnemyPositions()
	{
		if( VolumeData.BatmanTransform != null)
		{
			// With CombatAngle 30, nextDirection is Batman's forward turned +30 degrees and
			// lastDirection -30, so all three slots lie on one circle.
			Vector3 nextDirection = Quaternion.AngleAxis (CombatAngle, this.transform.up) * VolumeData.BatmanTransform.forward;

			Vector3 lastDirection = Quaternion.AngleAxis (-CombatAngle, this.transform.up) * VolumeData.BatmanTransform.forward;

			VolumeData.MeleeEnemyPositions[0] = VolumeData.BatmanTransform.position + (VolumeData.BatmanTransform.forward * CombatDistance);
			VolumeData.MeleeEnemyPositions[1] = VolumeData.BatmanTransform.position + (nextDirection * CombatDistance);
			VolumeData.MeleeEnemyPositions[2] = VolumeData.BatmanTransform.position + (lastDirection * CombatDistance);
		}
	}

	void Start () 
	{
		CalculateEnemyPositions();
	}

	void OnDrawGizmos()
	{
		CalculateEnemyPositions();

		if(BatmanGizmoMesh && VolumeData.BatmanTransform != null)
		{
			Gizmos.DrawMesh(BatmanGizmoMesh, VolumeData.BatmanTransform.position, Quaternion.LookRotation(VolumeData.MeleeEnemyPositions[0] - VolumeData.BatmanTransform.position));
		}

		if(EnemyGizmoMesh && VolumeData.BatmanTransform != null)
		{
			foreach(Vector3 enemyVec in VolumeData.MeleeEnemyPositions)
			{
				Gizmos.DrawMesh(EnemyGizmoMesh, enemyVec, Quaternion.LookRotation(VolumeData.BatmanTransform.position - enemyVec));
			}
		}
	}
	
	public void OnTriggerEnter(Collider other) 
	{
		if(other.transform.parent != null)
		{
			BatmanController batman = other.transform.parent.GetComponent<BatmanController>();
			// Both entry and exit are ignored while combat is in progress, so this volume neither
			// joins nor leaves the manager's locations mid-fight.
			if (batman != null 
				&& !Singleton<CombatManager>.Instance.IsCombatInProgess())
			{
				Singleton<CombatManager>.Instance.AddCombatLocation(this);
			}
		}
    }
	public void OnTriggerExit(Collider other) 
	{
		if(other.transform.parent != null)
		{
			BatmanController batman = other.transform.parent.GetComponent<BatmanController>();
			if (batman != null 
				&& !Singleton<CombatManager>.Instance.IsCombatInProgess())
			{
				Singleton<CombatManager>.Instance.RemoveCombatLocation(this);
			}
		}
    }
}
