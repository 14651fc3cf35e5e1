/*
 * Reacts only to collisions from objects carrying BatarangMovement: it turns off its own
 * BoxCollider so later hits are ignored, then fires every event in the Whimsy's parameter list.
 */
using UnityEngine;

public class BatarangTarget : MonoBehaviour
{
    public Whimsy OnHitWhimsy;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<BatarangMovement>() != null && OnHitWhimsy != null)
        {
            foreach (WhimsyParameters whimsyParams in OnHitWhimsy.WhimsyParams)
            {
                gameObject.GetComponent<BoxCollider>().enabled = false;
                OnHitWhimsy.TriggerWhimsy(whimsyParams.WhimsyEvent, string.Empty);
            }
        }
    }
}
