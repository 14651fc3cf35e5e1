/*
 * Drives the first-person rig. While it is enabled, three d-pad buttons switch among scanner,
 * grapple and batarang, with a short lockout after each switch. A trigger contact with a living
 * enemy outside combat swaps back to the third-person variant and asks the combat manager to start
 * combat. Start reads the controller and health component from the parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BatmanFirstPersonActor : MonoBehaviour
{

    [SerializeField]
    Equipment Scanner;
    [SerializeField]
    Equipment Grapple;
    [SerializeField]
    Equipment Batarang;
    [SerializeField]
    Equipment CurrentEquipment;


    private BatmanController BatmanController;
    private HealthComponent batmanHealth;
    public bool firstPersonLocked;

    public GameObject GunTarget;

    // State Check Variables
    bool SwitchDelayActive;

    // Batman Equipment Indexing 
    int CurrentEquipmentIndex;
    /// <summary>
    /// Seconds for which further switches are ignored after a successful one.
    /// </summary>
    public float SwitchDelayLength = .1f;

    private bool bGrappling = false;


    void RegisterEvents(bool InRegister)
    {
        if (InRegister)
        {
            InputEvents.SuscribeButtonInput(true, Buttons.B_DPadLeft, true, ChangeToGrapple);
            InputEvents.SuscribeButtonInput(true, Buttons.B_DPadUp, true, ChangeToScanner);
            InputEvents.SuscribeButtonInput(true, Buttons.B_DPadRight, true, ChangeToBatarang);
        }
        else
        {
            InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadLeft, true, ChangeToGrapple);
            InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadUp, true, ChangeToScanner);
            InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadRight, true, ChangeToBatarang);
        }
    }

    public IEnumerator TriggerSwitchDelay(float DelayTime)
    {
        SwitchDelayActive = true;
        yield return new WaitForSeconds(DelayTime);
        SwitchDelayActive = false;
    }

    void ChangeToEquipment(Equipment ToEquip)
    {
        // A switch happens only when the current equipment is idle, no lockout is running and the
        // target differs. The old item is disabled before the new one is enabled, and then the
        // lockout starts.
        if (!CurrentEquipment.IsEquipmentBusy() && !SwitchDelayActive && CurrentEquipment != null && CurrentEquipment != ToEquip)
        {
            CurrentEquipment.enabled = false;
            CurrentEquipment = ToEquip;
            CurrentEquipment.enabled = true;

            StartCoroutine(TriggerSwitchDelay(SwitchDelayLength));
        }
    }

    void ChangeToGrapple()
    {
        ChangeToEquipment(Grapple);
    }

    void ChangeToScanner()
    {
        ChangeToEquipment(Scanner);
    }

    void ChangeToBatarang()
    {
        ChangeToEquipment(Batarang);

    }

    public void SetFirstPersonLocked(bool IsFirstPersonNowLocked)
    {
        firstPersonLocked = IsFirstPersonNowLocked;
    }

    public bool IsBusy()
    {
        return CurrentEquipment.IsEquipmentBusy();
    }

    public bool CanSwitchToThird()
    {
        return !(firstPersonLocked);
    }

    private void OnDisable()
    {
        RegisterEvents(false);
    }

    private void OnEnable()
    {


        // Binding on enable and unbinding on disable ties the d-pad to the rig being active.
        RegisterEvents(true);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!IsGrappling())
        {
            // Positive when the enemy's forward points away from Batman, so Batman is behind it:
            // an enemy straight ahead facing the same way gives 1, and one facing Batman gives -1.
            float Dot = Vector3.Dot((other.gameObject.transform.position - gameObject.transform.position).normalized, other.gameObject.transform.forward);
            Enemy ActorHit = other.gameObject.GetComponent<Enemy>();


            if (ActorHit != null && ActorHit.IsAlive() && !Singleton<CombatManager>.Instance.IsCombatInProgess())
            {
               // Variants are swapped before the combat manager takes over.
               ForceCameraSwitch();

                Singleton<CombatManager>.Instance.StartCombat(ActorHit, Dot > 0, GetComponent<BatmanAttackComponent>());

            }
        }
    }

    public void ForceCameraSwitch()
    {
        BatmanController.SwitchPerspective();
    }

    public bool IsAlive()
    {
        // Counts as dead until Start has found the health component.
        return (batmanHealth != null && !batmanHealth.bIsDead);

    }

    void Start()
    {
        BatmanController = transform.parent.GetComponent<BatmanController>();
        batmanHealth = transform.parent.GetComponent<HealthComponent>();
    }

    public void SetBatarangDamage(int InDamage)
    {
        gameObject.GetComponent<Batarang>().SetBatarangDamge(InDamage);
    }

    public bool IsGrappling()
    {
        return bGrappling;
    }

    public void SetGrappling(bool InGrapple)
    {
        bGrappling = InGrapple;
    }
}
