/*
 * Formats a stored frame number, time and stack trace as text, with the frame and time shown in
 * lime.
 */
using UnityEngine;

public class DebugTracer : MonoBehaviour
{
	[SerializeField]
	private string _stackTrace;

	[SerializeField]
	private string _time;

	[SerializeField]
	private int _frame;

	private void Awake()
	{
	}

	public override string ToString()
	{
		return "<color=lime>F(" + _frame + "), T(" + _time + ")</color>\n" + _stackTrace;
	}
}
