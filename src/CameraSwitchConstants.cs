using UnityEngine;

//This is a delegate for when we switch to a camera.
public delegate void CameraSwitchDelegate();

/// <summary>
/// Declaration order sets None to High as 0 to 3.
/// </summary>
public enum CameraSwitchPriority
{
	CSP_None,
	CSP_Low,
	CSP_Medium,
	CSP_High
};
