/*
 * Empty marker component for an area listed by Room.
 */
using UnityEngine;

public class RoomArea : MonoBehaviour {

}
