/*
 * Tracks a mission's progress and runs its completion sequence. One frame after Start, every
 * MissionObjective in the scene that is not yet active is marked active, hooked to the scanner
 * display (or held in a backlog until a scanner is known) and counted on the first Mission
 * parameter of its type. Objectives report back through UpdateMissionState, which unsubscribes
 * them and counts them down, and once every required parameter reaches zero it starts
 * MissionCompleteProc. A stuck timer separately replays a whimsy every StuckTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class MissionManager : Singleton<MissionManager>
{
    /// <summary>
    /// Set only by SetUpgradeForMission from the icon for the upgrade type; while null, completion
    /// shows no stamp.
    /// </summary>
    private GameObject MissionCompleteIndicator = null;
    [SerializeField]
    private BatmanUnlockIcons MissionCompleteIcons = null;
    [SerializeField]
    private Mission CurrentMission;
    private BatScanner ScannerObject = null;
    /// <summary>
    /// Objectives registered while no scanner was known; RegisterBackloggedObjectivesWithScanner
    /// subscribes and empties it.
    /// </summary>
    private List<MissionObjective> ScannerObjectiveBacklog = new List<MissionObjective>();
    /// <summary>
    /// Here set true one frame after Start and false on completion or cancel; MissionObjective
    /// ignores completions while it is false.
    /// </summary>
    public bool bMissionActive = false;
    public float MessageDisplayDelay = 1.5f;
    public float MessageOnScreenTime = 5.0f;
    public float VOEndDelay = 0.5f;
    [SerializeField]
    private string MissionIdentifier = null;

    #region Whimsy
    [Tooltip("Whimsy to Play with the mission starts")]
    [SerializeField]
    private Whimsy MissionStartWhimsy = null;
    [Tooltip("Whimsy to Play with the mission end")]
    [SerializeField]
    private Whimsy MissionEndWhimsy = null;
    [Tooltip("Whimsy to Play when the player is stuck on a mission")]
    [SerializeField]
    private Whimsy MissionStuckWhimsy = null;
    [Tooltip("How often the Stuck Whimsy will play")]
    [SerializeField]
    private float StuckTime = 0.0f;
    /// <summary>
    /// Counts up by frame time and resets to 0 each time the stuck whimsy plays; objective progress
    /// does not reset it, and it keeps running after completion.
    /// </summary>
    private float CurrentStuckTime = 0.0f;
    [Tooltip("Whimsy to play when the objective has been updated")]
    [SerializeField]
    private Whimsy MissionUpdatedWhimsy = null;
    #endregion

    private BatmanUpgradeData OnCompleteUpgrade = new BatmanUpgradeData();

    IEnumerator WaitThenRegisterObjectives()
    {
        yield return null;// wait a frame
        bMissionActive = true;

        MissionObjective[] ObjectivesOnMap = FindObjectsOfType<MissionObjective>();

        // The scanner stays null when there is no BatmanController; objectives then wait in the
        // backlog until the scanner registers them.
        if(Singleton<BatmanController>.DoesExist())
            ScannerObject = Singleton<BatmanController>.Instance.GetFirstPersonBatman().GetComponent<BatScanner>();
            
        for (int i = 0; i < ObjectivesOnMap.Length; ++i)
        {
            // Objectives already made active by AddNewMissionObjective from their OnEnable are
            // skipped so they are not counted twice.
            if(!ObjectivesOnMap[i].HasBeenRegisteredWithMissionManager())
            {
                ObjectivesOnMap[i].bActive = true;
                if (ScannerObject != null)
                {
                    SubscribeObjectiveToScanner(ObjectivesOnMap[i]);
                }
                else
                {
                    ScannerObjectiveBacklog.Add(ObjectivesOnMap[i]);
                }

                // -1 means no parameter tracks this type: the objective still reacts to the
                // scanner but counts toward nothing.
                int ParameterIndex = GetParameterFromObjectiveType(ObjectivesOnMap[i].GetObjectiveType());

                if (ParameterIndex >= 0)
                {
                    // Counts add to the parameter's serialized starting value, e.g. 0 plus three
                    // objectives of its type gives 3 remaining.
                    CurrentMission.Parameters[ParameterIndex].AddObjective();
                }
            }
        }
    }

    private void Start()
    {
        Singleton<GameManager>.Instance.RegisterMissionManager(this);
        StartCoroutine(WaitThenRegisterObjectives());
        if (MissionStartWhimsy != null)
            MissionStartWhimsy.OnGameplayTrigger();

        // Without PeristantManager the upgrade stays at its default (amount 0) and no completion
        // indicator is chosen.
        if (Singleton<PeristantManager>.DoesExist())
            SetUpgradeForMission();

    }

    public void Update()
    {
        UpdateStuckTimer();
    }

    public BatmanUpgradeData GetUpgradeAmount()
    {
        return OnCompleteUpgrade;
    }

    public void SetUpgradeForMission()
    {
        // The lookup key appends "_Base", so an identifier of "M1" asks for "M1_Base".
        OnCompleteUpgrade = Singleton<PeristantManager>.Instance.GetMissionUpgrade(MissionIdentifier + "_Base");
        if (MissionCompleteIcons != null)
            MissionCompleteIndicator = MissionCompleteIcons.GetIcon(OnCompleteUpgrade.Type);
    }

    public string GetMissionIdentifier()
    {
        return MissionIdentifier;
    }
    
    private void UpdateStuckTimer()
    {
        // Strictly greater: with StuckTime 30 the whimsy plays on the first frame past 30 seconds,
        // then the count restarts from 0.
        if(CurrentStuckTime > StuckTime)
        {
            CurrentStuckTime = 0;
            if(MissionStuckWhimsy != null)
            {
                MissionStuckWhimsy.OnGameplayTrigger();
            }
        }

        CurrentStuckTime += Time.deltaTime;
    }

    public Mission GetCurrentMission()
    {
        return CurrentMission;
    }

    public EMissionType GetMissionType()
    {
        return CurrentMission.EMT_Type;
    }
    
    private int GetParameterFromObjectiveType(EObjectiveType ObjectiveType)
    {
        // Returns the first match, so a second parameter with the same objective type is never
        // counted.
        for (int i = 0; i < CurrentMission.Parameters.Length; ++i)
        {
            MissionParameter MissionParameterCheck = CurrentMission.Parameters[i];
            if (MissionParameterCheck.IsForCurrentMission(ObjectiveType))
            {
                return i;
            }
        }

        return -1;
    }

    public void ForceMissionComplete()
    {
        StartCoroutine(MissionCompleteProc());
    }

    public void UpdateMissionState(MissionObjective ObjectiveCompleted)
    {
        int Index = GetParameterFromObjectiveType(ObjectiveCompleted.GetObjectiveType());
        // Unsubscribing first stops the finished objective reacting to later scanner toggles.
        UnsubscribeObjectiveFromScanner(ObjectiveCompleted);
        if (Index >= 0)
        {
            MissionParameter ParameterToCheck = CurrentMission.Parameters[Index];
            ParameterToCheck.RemoveObjective();
            // IsComplete is true only at exactly 0, so OnComplete fires on the call that brings
            // the count to 0.
            if (CurrentMission.Parameters[Index].IsComplete())
            {
                CurrentMission.Parameters[Index].OnComplete();
            }
        }

        if (IsMissionComplete())
        {
            // MissionCompleteProc clears bMissionActive before its first yield, so objectives
            // finishing afterwards are rejected by MissionObjective and cannot start this sequence
            // again.
            StartCoroutine(MissionCompleteProc());
        }
        else
        {
            if(MissionUpdatedWhimsy != null)
            {
                MissionUpdatedWhimsy.OnGameplayTrigger();
            }
        }
    }

    /// <summary>
    /// The mission completes once every required parameter is complete; a mission with no required
    /// parameter never does.
    /// </summary>
    public bool IsMissionComplete()
    {
        bool bAnyRequired = false;
        for (int i = 0; i < CurrentMission.Parameters.Length; ++i)
        {
            MissionParameter ParameterToCheck = CurrentMission.Parameters[i];
            if (ParameterToCheck.RequiredForMissionComplete())
            {
                if (!ParameterToCheck.IsComplete())
                {
                    return false;
                }
                bAnyRequired = true;
            }
        }

        return bAnyRequired;
    }

    public bool IsEndlessMission()
    {
        return CurrentMission.EMT_Type == EMissionType.EMT_ENDLESS;
    }

    private bool UpgradeForMissionComplete(GameObject MissionCompleteStamp)
    {
        return MissionCompleteStamp.GetComponent<MissionUpgrade>() != null;
    }

    /// <summary>
    /// Notifies BatmanStateManager and deactivates at once, then after MessageDisplayDelay shows
    /// the stamp, disables non-combat enemies and records the level prefix, then waits in
    /// WaitForMissionEnd before removing the stamp and calling FinishedLevel. With the defaults and
    /// no voice-over that is 1.5 + 1.5 = 3 seconds.
    /// </summary>
    private IEnumerator MissionCompleteProc()
    {
        Singleton<BatmanStateManager>.Instance.MissionComplete();

        bMissionActive = false;
        
        if (MissionEndWhimsy != null)
            MissionEndWhimsy.OnGameplayTrigger();

        yield return new WaitForSeconds(MessageDisplayDelay);

        GameObject missionCompleteStamp = null;

        if (MissionCompleteIndicator != null)
        {
            missionCompleteStamp = Instantiate(MissionCompleteIndicator);

            if (UpgradeForMissionComplete(missionCompleteStamp))
            {
                missionCompleteStamp.GetComponent<MissionUpgrade>().Initialize(OnCompleteUpgrade);
            }

            Transform GameCamTransform = Camera.main.transform;
            // Parented to the main camera, placed one unit in front of it and turned to face it,
            // so it follows the view.
            missionCompleteStamp.transform.parent = GameCamTransform;
            missionCompleteStamp.transform.position = GameCamTransform.position + GameCamTransform.forward;
            missionCompleteStamp.transform.LookAt(GameCamTransform);
        }
        Singleton<EnemyManager>.Instance.DisableNonCombatEnemies();

        // Keeps the scene name up to its first underscore, e.g. "City_02" becomes "City"; a name
        // with no underscore is kept whole.
        Singleton<GameController>.Instance.SetLastLevelString( SceneManager.GetActiveScene().name.Split( '_') [0] );

        yield return WaitForMissionEnd(VOEndDelay);

        if (missionCompleteStamp != null)
        {
            Destroy(missionCompleteStamp);
        }

        Singleton<BatmanStateManager>.Instance.FinishedLevel();
       
    }

    private IEnumerator WaitForMissionEnd(float SecondsToWaitAfterVOFinish)
    {
        // Always waits MessageDisplayDelay again; the extra SecondsToWaitAfterVOFinish applies
        // only if voice-over was playing at that moment, after polling each frame until it stops.
        yield return new WaitForSeconds(MessageDisplayDelay);

        if (Singleton<VOManager>.Instance.CurrentlyPlaying())
        {
            while (Singleton<VOManager>.Instance.CurrentlyPlaying())
            {
                yield return null;
            }
            yield return new WaitForSeconds(SecondsToWaitAfterVOFinish);
        }
    }

    public void RegisterBackloggedObjectivesWithScanner()
    {
        // In a level that started before Batman was there, the scanner is found on its first use.
        if (ScannerObject == null)
        {
            // Needs a BatmanController to exist here, unlike the guarded lookup in
            // WaitThenRegisterObjectives.
            ScannerObject = Singleton<BatmanController>.Instance.GetFirstPersonBatman().GetComponent<BatScanner>();
        }
        for(int i = 0; i < ScannerObjectiveBacklog.Count; ++i)
        {
            SubscribeObjectiveToScanner(ScannerObjectiveBacklog[i]);
        }
        ScannerObjectiveBacklog.Clear();
    }

    public void AddNewMissionObjective(MissionObjective NewMissonObjective)
    {
        // Does not check bActive itself; MissionObjective.OnEnable only calls this for objectives
        // not yet active.
        NewMissonObjective.bActive = true;
        if (ScannerObject != null)
        {
            SubscribeObjectiveToScanner(NewMissonObjective);
        }
        else
        {
            ScannerObjectiveBacklog.Add(NewMissonObjective);
        }

        // Increment Objective Count.
        int Index = GetParameterFromObjectiveType(NewMissonObjective.GetObjectiveType());
        if (Index >= 0)
        {
            CurrentMission.Parameters[Index].AddObjective();
        }        
    }

    public void CancelMission()
    {
        bMissionActive = false;
    }

    private void SubscribeObjectiveToScanner(MissionObjective Objective)
    {
        // Removing before adding keeps exactly one pair of handlers per objective even if it is
        // subscribed twice; removing an absent handler does nothing.
        ScannerObject.GetDisplay().OnEnabled -= Objective.ScannerActivated;
        ScannerObject.GetDisplay().OnDisabled -= Objective.ScannerDeactivated;

        ScannerObject.GetDisplay().OnEnabled += Objective.ScannerActivated;
        ScannerObject.GetDisplay().OnDisabled += Objective.ScannerDeactivated;
    }

    private void UnsubscribeObjectiveFromScanner(MissionObjective Objective)
    {
        if(ScannerObject)
        {
            ScannerObject.GetDisplay().OnEnabled -= Objective.ScannerActivated;
            ScannerObject.GetDisplay().OnDisabled -= Objective.ScannerDeactivated;
        }
    }
}
