/*
 * Room component listing its areas and exits, with a starting area and a current area that is not
 * serialized.
 */
using UnityEngine;

public class Room : MonoBehaviour {

	public RoomArea [] roomAreas;

	public RoomArea startingRoomArea;

	[System.NonSerialized]
	public RoomArea currentRoomArea;

	public RoomExit [] roomExits;

	public RoomArea GetCurrentRoomArea()
	{
		return currentRoomArea;
	}

}
