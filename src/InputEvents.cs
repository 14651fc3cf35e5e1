/*
 * Routes controller input to one of two subscriber sets, gameplay and menu, with
 * ToggleControlSchemes choosing which one is current. Subscription calls pick a set by flag, while
 * every Fire call goes to the current set. Each frame Update polls the ToyBLE controller. D-pad
 * directions become axis values that fire release and press edges when they change, and the button
 * bitmask is compared with the current set's stored bitmask to fire pressed and released edges,
 * then stored as the new previous state. All state is static, so it is shared by every instance of
 * the component.
 */
using UnityEngine;

public class InputEvents : Singleton<InputEvents>
{
    /// <summary>
    /// These are bit masks into the controller's button byte, and the same bits are tested against
    /// the stored previous state.
    /// </summary>
    const int BUTTON_SECONDARY = 1;
    const int BUTTON_PRIMARY = 2;
    const int BUTTON_HOME = 4;

    //multiple types of schemes can be used.
    static private InputDelegates GameplayDelegates = new InputDelegates();
    /// <summary>
    /// Static initializers run in textual order, so both sets exist before the current-set field is
    /// pointed at GameplayDelegates, which makes gameplay the default.
    /// </summary>
    static private InputDelegates MenuDelegates = new InputDelegates();

    //choose which one gets invoked
    static private InputDelegates CurrentlyUsedInputDelegates = GameplayDelegates;

    

    //suscribe button input functions
    static public void SuscribeButtonInput(bool bGameplay, Buttons InButton, bool bPresed, ButtonInteractDelegate InFunc)
    {
        // bGameplay picks which set is changed, whatever set is current, so menu handlers can
        // register while gameplay is active.
        if(bGameplay)
        {
            GameplayDelegates.SuscribeButtonInputs(InButton, bPresed, InFunc);
        }
        else
        {
            MenuDelegates.SuscribeButtonInputs(InButton, bPresed, InFunc);
        }
    }

    static public void UnSuscribeButtonInput(bool bGameplay, Buttons InButton, bool bPresed, ButtonInteractDelegate InFunc)
    {
        if (bGameplay)
        {
            GameplayDelegates.UnSuscribeButtonInputs(InButton, bPresed, InFunc);
        }
        else
        {
            MenuDelegates.UnSuscribeButtonInputs(InButton, bPresed, InFunc);
        }
    }

    //suscribe to controller function

    static public void SuscribeToThrowAndRelease(bool bGameplay, ThrowAndReleasedDelegate InFunc)
    {
        
        if (bGameplay)
        {
            GameplayDelegates.SuscribeToThrowAndRelease(InFunc);
        }
        else
        {
            MenuDelegates.SuscribeToThrowAndRelease(InFunc);
        }
    }

    static public void UnSuscribeToThrowAndRelease(bool bGameplay, ThrowAndReleasedDelegate InFunc)
    {
        
        if (bGameplay)
        {
            GameplayDelegates.UnSuscribeToThrowAndRelease(InFunc);
        }
        else
        {
            MenuDelegates.UnSuscribeToThrowAndRelease(InFunc);
        }
    }

    //suscribe to waggle
    static public void SuscribeToWaggle(bool bGameplay, WaggleDelegate InFunc)
    {
        
        if (bGameplay)
        {
            GameplayDelegates.SuscribeWaggleDetected(InFunc);
        }
        else
        {
            MenuDelegates.SuscribeWaggleDetected(InFunc);
        }
    }

    static public void UnSuscribeToWaggle(bool bGameplay, WaggleDelegate InFunc)
    {
        
        if (bGameplay)
        {
            GameplayDelegates.UnSuscribeWaggleDetected(InFunc);
        }
        else
        {
            MenuDelegates.UnSuscribeWaggleDetected(InFunc);
        }
    }


    /// <summary>
    /// This only swaps the target of later Fire calls, and subscriptions stay in both sets. The
    /// axis values are shared, so a d-pad held across the swap is later released to the new set.
    /// </summary>
    static public void ToggleControlSchemes(bool bInMenu)
    {
        if(bInMenu)
        {
            CurrentlyUsedInputDelegates = MenuDelegates;
        }
        else
        {
            CurrentlyUsedInputDelegates = GameplayDelegates;
        }
    }



    /// <summary>
    /// Holds the last thresholded X value, which is -1, 0 or 1 and is shared by both schemes;
    /// comparing against it is what drives the edges.
    /// </summary>
    static private float xAxisValue = 0;
    static public void FireXAxisInput(float value)
    {

        // While the d-pad is blocked nothing fires and xAxisValue keeps its old value, so the
        // first unblocked frame compares against the direction held before the block.
        if (InputController.dPadIsBlocked == false)
        {
            value = ThresholdValue(value);
            // Events fire only on change. Example: held left (-1), then right (1), releases
            // DPadLeft, stores 1, calls XAxisInput(1) and presses DPadRight. Going from 1 to 0
            // releases DPadRight, calls XAxisInput(0) and presses nothing.
            if (value != xAxisValue)
            {
                //release, then press new one
                if (xAxisValue < 0)
                {
                    CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_DPadLeft, false);
                }
                else if (xAxisValue > 0)
                {
                    CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_DPadRight, false);
                }

                // The value is stored before the callbacks run, so a handler that calls back in
                // with the same direction sees no change and fires nothing.
                xAxisValue = value;

                //handle continous events.
                if (CurrentlyUsedInputDelegates.XAxisInput != null)
                {
                    CurrentlyUsedInputDelegates.XAxisInput(value);
                }

                //handle discrete events
                if (value > 0)
                {
                    CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_DPadRight, true);
                }
                else if (value < 0)
                {
                    CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_DPadLeft, true);
                }
            }
        }
    }

    /// <summary>
    /// Only the current set is cleared; the other set's handlers stay.
    /// </summary>
    static public void ClearInputEvents()
    {
        CurrentlyUsedInputDelegates.ClearAllDegelates();
    }

    static private float yAxisValue = 0;
    static public void FireYAxisInput(float value)
    {
        if (InputController.dPadIsBlocked == false)
        {
            value = ThresholdValue(value);
            // Same edge logic as the X axis, with up positive and down negative; a change from up
            // to down releases DPadUp before pressing DPadDown.
            if (value != yAxisValue)
            {
                //release, then press new one
                if (yAxisValue < 0)
                {
                    CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_DPadDown, false);

                }
                else if (yAxisValue > 0)
                {
                    CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_DPadUp, false);
                }


                yAxisValue = value;

                //handle continous events.
                if (CurrentlyUsedInputDelegates.YAxisInput != null)
                {
                    CurrentlyUsedInputDelegates.YAxisInput(value);
                }

                //handle discrete events
                if (value > 0)
                {
                    CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_DPadUp, true);
                }
                else if (value < 0)
                {
                    CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_DPadDown, true);
                }

            }
        }
    }

    /// <summary>
    /// These Fire calls check neither suppression nor connection; HandleButtonInput applies those
    /// checks before calling them.
    /// </summary>
    static public void FirePrimaryButtonPressed()
    {
        CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_Primary, true);
    }

    static public void FirePrimaryButtonReleased()
    {
        CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_Primary, false);
    }

    static public void FireSecondaryButtonPressed()
    {
        CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_Secondary, true);
    }

    static public void FireSecondaryButtonReleased()
    {
        CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_Secondary, false);
    }


    static public void FireHomeButtonPressed()
    {
        CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_Home, true);
    }

    static public void FireHomeButtonReleased()
    {
        CurrentlyUsedInputDelegates.InvokeButtonDelegate(Buttons.B_Home, false);
    }


    /// <summary>
    /// Invoked only on a primary release with angular movement, after the release event.
    /// </summary>
    static public void FireThrowAndReleased()
    {
        CurrentlyUsedInputDelegates.InvokeThrowAndRelease();
    }

    /// <summary>
    /// The larger absolute change picks the axis, and equal magnitudes go to yaw. Example: yaw 0.2
    /// and pitch -0.5 give Down; yaw -0.3 and pitch 0.3 give Left; no change at all gives Right.
    /// </summary>
    static public void FireWaggle(float ChangeInYaw, float ChangeInPitch)
    {

        if (Mathf.Abs(ChangeInPitch) > Mathf.Abs(ChangeInYaw) )
        {
            if (ChangeInPitch < 0)
            {
                CurrentlyUsedInputDelegates.InvokeWaggleDetected(EWaggleDirection.EWD_Down);
            }
            else
            {
                CurrentlyUsedInputDelegates.InvokeWaggleDetected(EWaggleDirection.EWD_Up);
            }
        }
        else
        {
            if (ChangeInYaw < 0)
            {
                CurrentlyUsedInputDelegates.InvokeWaggleDetected(EWaggleDirection.EWD_Left);
            }
            else
            {
                CurrentlyUsedInputDelegates.InvokeWaggleDetected(EWaggleDirection.EWD_Right);
            }
        }
    }

    /// <summary>
    /// Reduces any value to its sign, so an analog reading only matters as a direction. NaN fails
    /// both comparisons and gives 0.
    /// </summary>
    static private float ThresholdValue(float value)
    {
        if (value > 0) return 1;
        if (value < 0) return -1;
        return 0;
    }

    /// <summary>
    /// Sets the flag on the named set, not on the current one; IsCurrentInputSupressed reads the
    /// flag of whichever set is current.
    /// </summary>
    static public void SetInputEventSuppression(bool bGamePlay, bool InSupress)
    {
        if(bGamePlay)
        {
            GameplayDelegates.SetInputEventSuppression(InSupress);
        }
        else
        {
            MenuDelegates.SetInputEventSuppression(InSupress);
        }


    }

    static public bool IsCurrentInputSupressed()
    {
        return CurrentlyUsedInputDelegates.IsInputSurpressed() ;
    }

    /// <summary>
    /// Polling happens once per frame, so a press and release inside one frame produce no edge.
    /// </summary>
    void Update()
    {
        HandleButtonInput();
    }

    void HandleButtonInput()
    {
        // GetButtons is called separately for each test and again for the final store.
        ToyBLE Controller = ToyBLE.Instance;

        bool isPrimaryButtonPressed = (Controller.GetButtons() & BUTTON_PRIMARY) != 0;
        // The previous bitmask belongs to the current set, so right after a scheme swap, edges are
        // found against the bits last stored for that set.
        bool wasPrimaryButtonPressed = (CurrentlyUsedInputDelegates.GetPrevButtonState() & BUTTON_PRIMARY) != 0;

        bool isSecondaryButtonPressed = (Controller.GetButtons() & BUTTON_SECONDARY) != 0;
        bool wasSecondaryButtonPressed = (CurrentlyUsedInputDelegates.GetPrevButtonState() & BUTTON_SECONDARY) != 0;

        bool isHomeButtonPressed = (Controller.GetButtons() & BUTTON_HOME) != 0;
        bool wasHomeButtonPressed = (CurrentlyUsedInputDelegates.GetPrevButtonState() & BUTTON_HOME) != 0;



        // Left wins over right, and up over down, when both read as pressed. The d-pad is fed
        // every frame whether or not the device is connected or suppressed, and only a change of
        // value inside FireXAxisInput or FireYAxisInput turns it into events.
        if (Controller.IsDPadLeftPressed())
        {

            FireXAxisInput(-1.0f);
        }
        else if (Controller.IsDPadRightPressed())
        {

            FireXAxisInput(1.0f);
        }
        else
        {
            FireXAxisInput(0.0f);
        }
        if (Controller.IsDPadUpPressed())
        {

            FireYAxisInput(1.0f);
        }
        else if (Controller.IsDpadDownPressed())
        {

            FireYAxisInput(-1.0f);
        }
        else
        {
            FireYAxisInput(0.0f);
        }

        // Button edges fire only while connected and not suppressed, yet the stored state is still
        // updated below. A press made while suppressed therefore never fires, though its release
        // does fire if suppression ends before the button is let go.
        if (Controller.isDeviceConnected && IsCurrentInputSupressed() == false)
        {

            //primary
            if (isPrimaryButtonPressed && !wasPrimaryButtonPressed)
            {
                FirePrimaryButtonPressed();

            }
            // On release the release event fires first, then the throw event if the saber reports
            // angular movement at that moment.
            if (!isPrimaryButtonPressed && wasPrimaryButtonPressed)
            {
                FirePrimaryButtonReleased();

                if (Singleton<ControlSaber>.Instance.AngularControllerMovementDetected())
                {
                    Debug.Log("FIRE AND RELEASE");
                    FireThrowAndReleased();
                }

            }

            //secondary

            if (isSecondaryButtonPressed)
            {
                if (!wasSecondaryButtonPressed)
                {
                    // A secondary press that starts while primary is held is dropped for good, but
                    // its later release still fires.
                    if (!isPrimaryButtonPressed)
                    {
                        FireSecondaryButtonPressed();

                    }
                }
            }
            if (!isSecondaryButtonPressed)
            {
                if (wasSecondaryButtonPressed)
                {
                    FireSecondaryButtonReleased();
                }
            }

            //Home

            if (isHomeButtonPressed)
            {
                if (!wasHomeButtonPressed)
                {

                    FireHomeButtonPressed();
                }
            }
            if (!isHomeButtonPressed)
            {
                if (wasHomeButtonPressed)
                {

                    FireHomeButtonReleased();
                }
            }

        }





        // Stored for the current set every frame, after the edge checks have read the old value.
        CurrentlyUsedInputDelegates.SetPrevButtonState(Controller.GetButtons());

    }
}
