/*
 * Marks an object as a mission objective and reports its completion to MissionManager once,
 * whether from an explicit OnObjectiveComplete call or, per its flags, on destroy or disable. It
 * also passes scanner display on and off events to the OnScanned and OnScanOff UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

public class MissionObjective : MonoBehaviour
{
    /// <summary>
    /// True from registration until completion; it marks the objective as registered and stops a
    /// second completion report.
    /// </summary>
    public bool bActive = false;

    public bool bTriggerOnDestroy = true;
    public bool bTriggerOnDisable = false;

    public bool bLODMaterialSwapRequired = false;

    public bool RegisterOnEnable = false;

    /// <summary>
    /// Records that OnScanned was last raised, so completion raises OnScanOff to undo it.
    /// </summary>
    bool ScanMatActive = false;
    public Material ScannerActiveMat;

    [SerializeField]
    EObjectiveType EOT_ObjectiveType;

    public LODMaterialSwapper RuntimeMaterialManager;

    public UnityEvent OnScanned, OnScanOff;

    void OnEnable()
    {
        if(RegisterOnEnable)
        {
            if (Singleton<GameManager>.DoesExist())
            {
                if (!bActive) //Only Add new Mission objective, not recreated ones.
                { 
                    Singleton<MissionManager>.Instance.AddNewMissionObjective(this);
                }
            }
        }
    }

    public bool HasBeenRegisteredWithMissionManager()
    {
        return bActive;
    }
   
    public EObjectiveType GetObjectiveType()
    {
        return EOT_ObjectiveType;
    }

    // For Objectives that the player has to actively "interact" with, this must be called.
    public void OnObjectiveComplete()
    {
        if(Singleton<GameManager>.DoesExist() && Singleton<MissionManager>.DoesExist() && Singleton<MissionManager>.Instance.bMissionActive && bActive)
        {
            // Cleared before UpdateMissionState so a destroy or disable triggered during that call
            // cannot report again.
            bActive = false;
            Singleton<MissionManager>.Instance.UpdateMissionState(this);

            if (ScanMatActive)
            {
                OnScanOff.Invoke();
            }
        }
    }

    void OnDestroy()
    {
        if (Singleton<MissionManager>.DoesExist() && Singleton<MissionManager>.Instance.bMissionActive && bTriggerOnDestroy)
        {
            OnObjectiveComplete();
        }
    }

    void OnDisable()
    {
        if (Singleton<MissionManager>.DoesExist() && Singleton<MissionManager>.Instance.bMissionActive && bTriggerOnDisable)
        {
            OnObjectiveComplete();
        }
    }

    public void ScannerActivated()
    {
        // ScanMatActive only changes when the matching event is assigned.
        if (OnScanned != null) {
            ScanMatActive = true;
            OnScanned.Invoke();
        }
    }

    public void ScannerDeactivated()
    {
        if (OnScanOff != null) {
            ScanMatActive = false;
            OnScanOff.Invoke();
        }
    }
}
