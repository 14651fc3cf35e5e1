/*
 * Shows a feedback object when the player fails to perform an expected button input in time, using
 * a three-state machine. In Wait, a countdown of IdleTimeBeforeFailure runs, and its expiry moves
 * to Failure, which shows the feedback and stops the timer. Reaching NumInputEventsRequired quick
 * inputs moves to Success, which unsubscribes and waits WaitTimeAfterSuccess before disabling the
 * system or returning to Wait.
 */
using UnityEngine;

public class UserFeedbackEventSystem : MonoBehaviour
{
	[SerializeField] private GameObject FeedbackGameObject;
	[SerializeField] private Buttons ExpectedInteraction;

    [SerializeField] private float IdleTimeBeforeFailure;

	[SerializeField] private float WaitTimeAfterSuccess; //How long to wait for feedback after user sucessfully performs interaction

	[SerializeField] private bool DisableOnInputSuccess;

	[Range(.1f, 10)]
	[SerializeField] private float InputFrequencyRequired;//NoOfTimesPerSecond

	[SerializeField] private int NumInputEventsRequired;

	private bool TimerActive = false;
	private bool FeedbackSystemEnabled = false;
	private bool DisplayActive = false;

	private float TimeRemaining;

	private float LastInputRegisteredTime;
	private int NumValidInputsRegistered;

	private UserFeedbackState FeedbackState = UserFeedbackState.Wait;

	public void SetUserInputEvent(Buttons NewEvent)
	{
		ExpectedInteraction = NewEvent;
	}

    public void EnableFeedbackSystem()
	{
		FeedbackSystemEnabled = true;
		// Zero marks that no input has arrived yet, so the next input starts a fresh streak.
		LastInputRegisteredTime = 0;
		NumValidInputsRegistered = 0;

        ToggleDisplay(false);
        ToWaitState();
    }

	public void DisableFeedbackSystem()
	{
		FeedbackSystemEnabled = false;
        ToggleDisplay(false);
    }

	public void EnableIfDisabled()
	{
		if (!FeedbackSystemEnabled)
		{
			EnableFeedbackSystem();
		}
	}

	public void DisableIfEnabled()
	{
		if (FeedbackSystemEnabled)
		{
			DisableFeedbackSystem();
		}
	}

	void ToWaitState()
	{
		NumValidInputsRegistered = 0;
		ToggleDisplay(false);
        InputEvents.SuscribeButtonInput(true, ExpectedInteraction, true, ExpectedInteractionListener);

		// The timer restarts in full on every entry to Wait, including after a success.
		TimerActive = true;
		TimeRemaining = IdleTimeBeforeFailure;
		FeedbackState = UserFeedbackState.Wait;
    }

	void ToSuccessState()
	{
		FeedbackState = UserFeedbackState.Success;
        InputEvents.UnSuscribeButtonInput(true, ExpectedInteraction, true, ExpectedInteractionListener);

        TimeRemaining = WaitTimeAfterSuccess;
		TimerActive = true;
    }

	void ToFailureState()
	{
		NumValidInputsRegistered = 0;
		FeedbackState = UserFeedbackState.Failure;

		ToggleDisplay(true);
		TimerActive = false;//will be turned on when the display is turned off
		InputEvents.SuscribeButtonInput(true, ExpectedInteraction, true, ExpectedInteractionListener);
    }

	void Update()
	{
		if (FeedbackSystemEnabled && TimerActive)
		{
			StepTimer();
		}
	}

	void BeginCountdownTimer(float CountdownDuration)
	{
		TimeRemaining = CountdownDuration;
		TimerActive = false;//Only activates after the display has been toggled off
    }

	void StepTimer()
	{
		if (TimerActive)
		{
			// Uses scaled delta time, so the countdown halts while the time scale is zero.
			TimeRemaining -= Time.deltaTime;

			if (TimeRemaining <= 0)
			{
                TimerComplete();
			}
		}
	}

	void TimerComplete()
	{
		TimerActive = false;

		switch (FeedbackState)
		{
			case UserFeedbackState.Wait:
				ToFailureState();
				break;

			case UserFeedbackState.Failure:
				Debug.LogError("Timer should be inactive in failure state");
				break;

			case UserFeedbackState.Success:
				// After the success delay, DisableOnInputSuccess decides whether the prompt ends
				// or the player must repeat the input.
				if (DisableOnInputSuccess)
				{
					DisableFeedbackSystem();
				}
				else
				{
					ToWaitState();
				}
				break;
			
		}
    }

	void ToggleDisplay(bool ToState)
	{
		FeedbackGameObject.SetActive(ToState);
		if (ToState)
		{
            // Turns the feedback toward the main camera once, when shown; it does not follow later
            // camera moves.
            FeedbackGameObject.transform.LookAt(Camera.main.transform);
		}
	}

	void CheckInput()
	{
        // Zero marks the start of a new burst of inputs.
        if (LastInputRegisteredTime == 0)
        {
            //First input on this set
            NumValidInputsRegistered = 1;
            LastInputRegisteredTime = Time.time;
        }
        else
        {
            float TimeSinceLastInput = Time.time - LastInputRegisteredTime;
            // E.g. with frequency 4, an input within 0.25 s of the previous one extends the
            // streak; a slower one resets it.
            if (TimeSinceLastInput <= 1f / InputFrequencyRequired)
            {
                ++NumValidInputsRegistered;
                LastInputRegisteredTime = Time.time;
            }
            else
            {
                //Reset to first input
                NumValidInputsRegistered = 0;
                // A slow input resets the count to zero rather than one, so that input is not
                // counted; the next input starts a streak of one.
                LastInputRegisteredTime = 0;
            }
        }
	}

	bool IsUserSuccessful()
	{
		// With NumInputEventsRequired of 1, the first input succeeds.
		if (NumValidInputsRegistered >= NumInputEventsRequired)
		{
			return true;
		}

		return false;
	}

	void ExpectedInteractionListener()
    {
		// Input arriving while the system is disabled is ignored, even if the listener is still
		// subscribed.
		if (FeedbackSystemEnabled)
		{
			CheckInput();

			if (IsUserSuccessful())
			{
				ToSuccessState();
			}
		}
    }
}
