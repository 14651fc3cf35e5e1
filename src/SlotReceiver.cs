/*
 * Base component whose SetSlotReceiver does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class SlotReceiver : MonoBehaviour {
    public virtual void SetSlotReceiver(bool pluggedIn)
    {
    }
}
