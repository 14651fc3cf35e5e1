// Stand-in for the VR SDK's camera rig controller and the headset: the rig turns its head to the headset's yaw and pitch every frame.
using Devices;
using UnityEngine;

public class ALPSController : MonoBehaviour
{
    public Transform head;
    public bool DebugScreen;

    void Update()
    {
        if (head != null)
        {
            head.localRotation = Quaternion.Euler(Headset.pitch, Headset.yaw, 0f);
        }
    }
}

namespace Devices
{
    /// <summary>The player's head in the headset, in degrees.</summary>
    public static class Headset
    {
        public static float yaw;
        public static float pitch;

        public static void Look(float yaw, float pitch)
        {
            Headset.yaw = yaw;
            Headset.pitch = pitch;
        }
    }
}
