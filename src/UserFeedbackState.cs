/*
 * Three feedback outcomes: still waiting, a failure, or a success.
 */
using UnityEngine;

public enum UserFeedbackState
{
	Wait,
	Failure,
	Success,
};
