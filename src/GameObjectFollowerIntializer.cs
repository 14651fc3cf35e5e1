/*
 * On start, gets or adds a FollowDummy on the game camera, points it at this object, and snaps the
 * camera to this object's position and rotation.
 */
using UnityEngine;

public class GameObjectFollowerIntializer : MonoBehaviour {

	void Start() {
		FollowDummy Follower = Singleton<GameController>.Instance.gameCameraTransform.gameObject.GetOrAddComponent<FollowDummy>();
		if(Follower != null)
		{
			Follower.dummy = gameObject.transform;
			Singleton<GameController>.Instance.gameCameraTransform.position = transform.position;
			Singleton<GameController>.Instance.gameCameraTransform.rotation = transform.rotation;
		}
	}
}
