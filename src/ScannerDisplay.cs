/*
 * Shows a mission name and its objective parameters. It builds one UI row per parameter from a
 * prototype, and DisplayScreen cycles through the rows one at a time until Disable is called.
 * Callers clear old rows with ClearUIText, set the name and parameters, and then run DisplayScreen
 * as a coroutine. OnEnabled fires when a cycle with at least one row starts, and OnDisabled fires
 * on each Disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScannerDisplay : MonoBehaviour {

    public delegate void OnScannerStateChangeDelegate();
    public OnScannerStateChangeDelegate OnEnabled;
    public OnScannerStateChangeDelegate OnDisabled;

    [SerializeField]
    private Image Background;
    [SerializeField]
    private Text MissionDisplayText;
    [SerializeField]
    private VerticalLayoutGroup ParameterContainer;
    [SerializeField]
    private GameObject ParameterPrototype;

    /// <summary>
    /// The pause in seconds after each row finishes its own display and before it is hidden. The
    /// default is 15.
    /// </summary>
    public float ParameterWaitLength = 15.0f;

    /// <summary>
    /// This list holds the rows instantiated by SetMissionDisplayParameters, which ClearUIText
    /// destroys.
    /// </summary>
    List<UIMissionParameter> UIParameters = new List<UIMissionParameter>();

    /// <summary>
    /// Read at the top of each loop in DisplayScreen, so clearing it ends the cycle only after the
    /// current row's wait.
    /// </summary>
    bool Cycling = false;
    
    public void ClearUIText()
    {
        for (int ParameterToRemove = 0; ParameterToRemove < UIParameters.Count; ParameterToRemove++)
        {
            Destroy(UIParameters[ParameterToRemove].gameObject);
        }
        UIParameters.Clear();
    }

    public void SetMissionDisplayName(string MissionNameKey)
    {
        MissionDisplayText.text = FormatMissionString(MissionNameKey);
    }

    string FormatMissionString(string CurrentMissionNameKey)
    {
        return I2.Loc.ScriptLocalization.Get(CurrentMissionNameKey);
    }

    string FormatParameterString(MissionParameter Parameter)
    {
        // The result is the localized parameter name, the localized "RemainingMission" text and
        // the remaining count, joined with no separators.
        return I2.Loc.ScriptLocalization.Get(Parameter.GetParameterNameKey()) + I2.Loc.ScriptLocalization.Get("RemainingMission") + Parameter.GetNumRemaining();
    }

    public void SetMissionDisplayParameters(MissionParameter[] Parameters)
    {
        // A null array adds nothing. A null element throws at the name key read.
        if (Parameters != null)
        {
            for (int MissionParameterIndex = 0; MissionParameterIndex < Parameters.Length; MissionParameterIndex++)
            {
                MissionParameter Parameter = Parameters[MissionParameterIndex];
                // Parameters with an empty name key get no row, so the row count can be lower than
                // Parameters.Length.
                if (Parameter.GetParameterNameKey().Length > 0)
                {
                    GameObject ParameterObject = Instantiate(ParameterPrototype, ParameterContainer.transform) as GameObject;
                    UIMissionParameter UIParameter = ParameterObject.GetComponent<UIMissionParameter>();
                    UIParameter.Initialize(Parameter.GetParameterNameKey(), Parameter.GetNumRemaining(), Parameter.GetObjectiveType());
                    UIParameters.Add(UIParameter);
                }
            }
        }
    }

    public void Disable()
    {
        Cycling = false;

        if (OnDisabled != null)
        {
            OnDisabled();
        }
    }

    public IEnumerator DisplayScreen()
    {
        // With no rows, the coroutine ends at once and OnEnabled is not raised.
        if (UIParameters.Count > 0)
        {
            Cycling = true;

            int CurrentParameterToDisplay = -1;

            if (OnEnabled != null)
            {
                OnEnabled();
            }

            while (Cycling)
            {
                // The index starts at -1, so the first row shown is 0. With 3 rows the order is 0,
                // 1, 2, 0 and so on.
                CurrentParameterToDisplay = ((CurrentParameterToDisplay + 1) % UIParameters.Count);
                UIParameters[CurrentParameterToDisplay].gameObject.SetActive(true);

                yield return StartCoroutine(UIParameters[CurrentParameterToDisplay].DisplayParameter());
                yield return new WaitForSeconds(ParameterWaitLength);

                // Each row is hidden only after both its own display and the wait, so at most one
                // row from this loop is active at a time.
                UIParameters[CurrentParameterToDisplay].gameObject.SetActive(false);
            }
        }
    }

}
