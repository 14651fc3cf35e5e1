/*
 * Forwards a haptic feedback ID as an integer to the ToyBLE singleton.
 */
using UnityEngine;

public class Haptics
{
    public static void PlayHaptic(HapticFeedbackID InHapticID)
    {
        ToyBLE.Instance.PlayHaptic((int)InHapticID);
    }
}
