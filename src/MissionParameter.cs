/*
 * Per-objective-type counter held in a Mission's Parameters; MissionManager adds one for each
 * registered objective of the type and removes one as each completes, and required parameters
 * decide mission completion.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MissionParameter
{
    [SerializeField]
    EObjectiveType EOT_ObjectiveType;
    [SerializeField]
    bool bIsRequiredForMissionComplete;
    /// <summary>
    /// Serialized starting count; AddObjective and RemoveObjective move it from there.
    /// </summary>
    [SerializeField]
    int ObjectivesOfTypeRemaining;
    [SerializeField]
    string NameKey;

    public Whimsy OnParameterCompleteWhimsy;

    public void AddObjective()
    {
        ObjectivesOfTypeRemaining++;
    }

    public void RemoveObjective()
    {
        ObjectivesOfTypeRemaining--;
    }

    public bool IsComplete()
    {
        // Exactly zero only: a count pushed to -1 reads as incomplete.
        return ObjectivesOfTypeRemaining == 0;
    }

    /// <summary>
    /// Called by MissionManager on the objective completion that brings the count to zero.
    /// </summary>
    public void OnComplete()
    {
        if (OnParameterCompleteWhimsy != null)
            OnParameterCompleteWhimsy.OnGameplayTrigger();
    }

    public void SetParameterObjectives(EObjectiveType InType)
    {
        EOT_ObjectiveType = InType;
    }

    public EObjectiveType GetObjectiveType()
    {
        return EOT_ObjectiveType;
    }

    public bool IsForCurrentMission(EObjectiveType MissionObjectiveType)
    {
        return MissionObjectiveType == EOT_ObjectiveType;
    }

    public bool RequiredForMissionComplete()
    {
        return bIsRequiredForMissionComplete;
    }

    public string GetParameterNameKey()
    {
        return NameKey;
    }

    public int GetNumRemaining()
    {
        return ObjectivesOfTypeRemaining;
    }

}
