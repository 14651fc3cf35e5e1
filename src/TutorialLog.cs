/*
 * Writes "Class Function: Message" debug lines only when TutorialLogsOn or ForceLog is true.
 */
using UnityEngine;

public class TutorialLog
{
	public static bool TutorialLogsOn = false;

	public static void Log(string Class, string Function, string Message, bool ForceLog = false)
	{
		if (TutorialLogsOn || ForceLog)
		{
			Debug.Log(Class + " " + Function + ": " + Message);
		}
	}
}
