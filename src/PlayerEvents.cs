/*
 * Static hub of player events: speed changes, stopping and starting to move, nav debug toggling
 * and moves to a room area. Each Fire method raises its event only when it has subscribers, so
 * firing with none does nothing.
 */
using UnityEngine;

public class PlayerEvents : MonoBehaviour {

    public delegate void PlayerSpeedChangeDelegate(float value);
    public static event PlayerSpeedChangeDelegate PlayerSpeedChange;

    public delegate void PlayerStoppedMovingDelegate();
    public static event PlayerStoppedMovingDelegate PlayerStoppedMoving;

    public delegate void PlayerStartedMovingDelegate();
    public static event PlayerStartedMovingDelegate PlayerStartedMoving;

    public delegate void ToggleNavDebugElementsDelegate(bool value);
    public static event ToggleNavDebugElementsDelegate ToggleNavDebugElements;

    public delegate void PlayerToRoomAreaDelegate(RoomArea roomArea, Transform toTransform);
    public static event PlayerToRoomAreaDelegate PlayerToRoomArea;


    public static void FirePlayerSpeedUpdate(float value)
    {
        if (PlayerSpeedChange != null)
        {
            PlayerSpeedChange(value);
        }
    }

    public static void FireToggleNavDebugElements(bool value)
    {
        if (ToggleNavDebugElements != null)
        {
            ToggleNavDebugElements(value);
        }
    }

    /// <summary>
    /// toTransform is passed through unchecked, together with the room area.
    /// </summary>
    public static void FirePlayerToRoomArea(RoomArea roomArea, Transform toTransform)
    {
        if (PlayerToRoomArea != null)
        {
            // The log happens only when someone listens, and roomArea must then be non-null
            // because its GameObject name is read before the event is raised.
            print("PlayerToRoomArea: " + roomArea.gameObject.name);
            PlayerToRoomArea(roomArea, toTransform);
        }
    }



    public static void FirePlayerStoppedMoving()
    {
        if (PlayerStoppedMoving != null)
        {
            PlayerStoppedMoving();
        }
    }

    public static void FirePlayerStartedMoving()
    {
        if (PlayerStartedMoving != null)
        {
            PlayerStartedMoving();
        }
    }

}
