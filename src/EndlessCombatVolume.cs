/*
 * Trigger that starts combat with no location when a collider's parent has a fight-ready
 * BatmanController and no combat is running. If Batman is in first person, it switches perspective
 * first.
 */
using UnityEngine;

public class EndlessCombatVolume : MonoBehaviour {
	private void OnTriggerEnter(Collider other)
	{
		
		if (other.gameObject.transform.parent != null)
		{
            BatmanController batman = other.transform.parent.GetComponent<BatmanController>();

            if (batman != null && batman.CanFight() && !Singleton<CombatManager>.Instance.IsCombatInProgess())
            {
                if (batman.BatmanInFirstPerson())
                {
                    batman.SwitchPerspective();
                }
                Singleton<CombatManager>.Instance.StartCombat(null, false, batman.GetBatmanAttackComponent());
            }
		}
	}
}
