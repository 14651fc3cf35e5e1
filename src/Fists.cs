/*
 * Equipment that does nothing: it accepts every focusable object, its action coroutine waits one
 * frame and ends, its primary button does nothing, and it is always ready and never busy.
 */
using UnityEngine;
using System.Collections;

public class Fists : Equipment
{
    void Awake()
    {
        EquipmentName = "Fists";
    }
    protected override bool CanFocusObject(GameObject InObject)
    {
        return true;
    }

    public override System.Collections.IEnumerator StartActionCoroutine()
    {
       yield return null;
    }

    public override void PrimaryButtonPressedListener()
    {
        return;
    }
    public override bool CanDoAction()
    {
        return true;
    }

    public override bool IsEquipmentBusy()
    {
        return false;
    }


}
