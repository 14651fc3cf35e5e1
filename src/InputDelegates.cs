/*
 * Holds one input scheme's subscribers: continuous axis callbacks, pressed and released callbacks
 * per button, a throw-and-release callback and a waggle callback, plus the last raw button bitmask
 * and a suppression flag. Subscribing removes the handler before adding it, so repeating a
 * subscription still registers it once. The constructor fills both button dictionaries with an
 * empty delegate for every Buttons value, so indexing by any declared button finds a key.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputDelegates
{
    public delegate void XAxisInputDelegate(float value);
    /// <summary>
    /// This is a public field rather than an event, so callers assign or combine it directly, and a
    /// repeated += registers the handler twice.
    /// </summary>
    public XAxisInputDelegate XAxisInput;

    public delegate void YAxisInputDelegate(float value);
    public YAxisInputDelegate YAxisInput;

    //Throw With Release
    private ThrowAndReleasedDelegate ThrowAndReleased;

    //1 = secondary button, 2 = primary button, 4 = home button
    private byte PrevButtonState = 0;

    /// <summary>
    /// Each value is a multicast chain. It starts as an empty delegate and becomes null after
    /// ClearAllDegelates, but the key is always kept.
    /// </summary>
    private Dictionary<Buttons, ButtonInteractDelegate> PressedDelegates = new Dictionary<Buttons, ButtonInteractDelegate>();
    private Dictionary<Buttons, ButtonInteractDelegate> ReleasedDelegates = new Dictionary<Buttons, ButtonInteractDelegate>();


    //Waggle Events
    private WaggleDelegate WaggleDetected;

    public InputDelegates()
    {
        foreach(Buttons button in System.Enum.GetValues(typeof(Buttons)) )
        {
            PressedDelegates.Add(button, delegate { });
            ReleasedDelegates.Add(button, delegate { });
        }
    }

    /// <summary>
    /// This flag is only stored and reported here; InputEvents reads it before firing button edges.
    /// </summary>
    private bool SuppressEvents = false;

    //THrow and Release

    public void InvokeThrowAndRelease()
    {
        // ThrowAndReleased is not seeded with an empty delegate, so it is null until the first
        // subscription.
        if(ThrowAndReleased != null)
        {
            ThrowAndReleased();
        }
    }

    public void SuscribeToThrowAndRelease(ThrowAndReleasedDelegate InFunc)
    {
        // Removing first makes subscription idempotent: subscribing the same method twice leaves
        // one entry, which runs once per invoke.
        ThrowAndReleased -= InFunc;
        ThrowAndReleased += InFunc;
    }

    public void UnSuscribeToThrowAndRelease(ThrowAndReleasedDelegate InFunc)
    {
        ThrowAndReleased -= InFunc;
    }

    //Waggles

    public void InvokeWaggleDetected(EWaggleDirection Direction)
    {
        if (WaggleDetected != null)
        {
            WaggleDetected(Direction);
        }
    }

    public void SuscribeWaggleDetected(WaggleDelegate InFunc)
    {
        WaggleDetected -= InFunc;
        WaggleDetected += InFunc;
    }

    public void UnSuscribeWaggleDetected(WaggleDelegate InFunc)
    {
        WaggleDetected -= InFunc;
    }

    //Buttons

    public void SuscribeButtonInputs(Buttons Button, bool bPressed, ButtonInteractDelegate InFunc )
    {
        
        // bPressed chooses the pressed or the released chain for that button, with the same
        // remove-then-add step.
        if (bPressed)
        {
            PressedDelegates[Button] -= InFunc;
            PressedDelegates[Button] += InFunc;
        }
        else
        {
            ReleasedDelegates[Button] -= InFunc;
            ReleasedDelegates[Button] += InFunc;
        }
    }

    public void UnSuscribeButtonInputs(Buttons Button, bool bPressed, ButtonInteractDelegate InFunc)
    {
        if (bPressed)
        {
            PressedDelegates[Button] -= InFunc;
        }
        else
        {
            ReleasedDelegates[Button] -= InFunc;
        }
    }

    public void InvokeButtonDelegate(Buttons Button, bool bPressed)
    {
        if(bPressed)
        {
            // This check is needed after ClearAllDegelates nulls the chains; before that, the
            // empty delegate keeps every chain non-null.
            if(PressedDelegates[Button] != null)
            {
                PressedDelegates[Button]();
            }
        }
        else
        {
            if (ReleasedDelegates[Button] != null)
            {
                ReleasedDelegates[Button]();
            }
        }
    }

    public void SetInputEventSuppression(bool InSupress)
    {
        SuppressEvents = InSupress;
    }

    public bool IsInputSurpressed()
    {
        return SuppressEvents;
    }

    /// <summary>
    /// Each scheme keeps its own copy, and InputEvents writes it every frame only for the scheme
    /// that is current.
    /// </summary>
    public void SetPrevButtonState(byte InState)
    {
        PrevButtonState = InState;
    }

    public byte GetPrevButtonState()
    {
        return PrevButtonState;
    }

    /// <summary>
    /// Nulls this scheme's axis, throw and button chains; handlers must subscribe again afterwards,
    /// which works because += on a null chain creates a new one. Waggle subscribers remain.
    /// </summary>
    public void ClearAllDegelates()
    {
        XAxisInput = null;
        YAxisInput = null;
        ThrowAndReleased = null;


        foreach (Buttons button in System.Enum.GetValues(typeof(Buttons)))
        {
            // Values are assigned rather than keys removed, so InvokeButtonDelegate still finds
            // every button and its null check skips it.
            PressedDelegates[button] = null;
            ReleasedDelegates[button] = null;
        }

    }

}
