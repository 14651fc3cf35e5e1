/*
 * Data asset holding five animator name strings for quick-time events, with no logic of its own.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Batman/QTE Event Anim Names" )]
public class QTEEventAnimNames : ScriptableObject {
	public string TriggerName;
	public string AnimValName;
	public string QTEFailedName;
	public string QTEFailValName;
	public string QTESuccessName;
}
