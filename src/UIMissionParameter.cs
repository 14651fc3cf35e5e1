/*
 * Types two localized strings into two Text fields, one character per frame. Initialize clears
 * both fields and builds the intro and remaining-count strings, and DisplayParameter prints them
 * in sequence. Disabling the object stops printing and clears the text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;

public class UIMissionParameter : MonoBehaviour
{
    [SerializeField] private  Text ParameterIntroField;
    [SerializeField] private Text NumRemainingField;

    public float TimePerCharacter = 0.01f;

    private EObjectiveType Type;

    private string IntroNameString;
    private string NumRemainingString;

    private bool PrintAllowed;

    public void Initialize(string ParamNameKey, int NumRemainingInMission, EObjectiveType ParameterType)
    {
        Type = ParameterType;

        ParameterIntroField.text = string.Empty;
        NumRemainingField.text = string.Empty;

        // The intro line joins three localized parts: the begin key, the parameter's own key and
        // the end key.
        IntroNameString = ScriptLocalization.Get("IntroBeginKey") + ScriptLocalization.Get(ParamNameKey) + ScriptLocalization.Get("IntroEndKey");
        // The count comes first, e.g. 3 gives "3" followed by the localized remaining text.
        NumRemainingString = NumRemainingInMission + ScriptLocalization.Get("NumRemainingKey");
    }

    public EObjectiveType GetParameterType()
    {
        return Type;
    }

    IEnumerator TimedPrintToDisplay(string StringToPrint, Text Location)
    {
        int CharsPrinted = 0;

        // Printing advances one character per frame, so a 30-character string takes 30 frames.
        while (PrintAllowed && (CharsPrinted < StringToPrint.Length))
        {
            int DeltaCharacters = 1;
            int CharsRemainingToPrint = StringToPrint.Length - CharsPrinted;
            // The step is capped at what remains, so CharsPrinted never passes the string length.
            CharsPrinted += (DeltaCharacters <= CharsRemainingToPrint) ? DeltaCharacters : CharsRemainingToPrint;

            Location.text = StringToPrint.Substring(0, CharsPrinted);

            //Return null each frame so that physics computations remain correct.
            //Animation pausing mechanism depends on physics timestep not lagging (ie delta)
            yield return null;
        }
    }

    public IEnumerator DisplayParameter()
    {
        // The count starts only after the intro has finished printing.
        yield return StartCoroutine(TimedPrintToDisplay(IntroNameString, ParameterIntroField));
        yield return StartCoroutine(TimedPrintToDisplay(NumRemainingString, NumRemainingField));
    }

    void OnEnable()
    {
        PrintAllowed = true;
    }

    void OnDisable()
    {
        PrintAllowed = false;
        ParameterIntroField.text = string.Empty;
        NumRemainingField.text = string.Empty;
    }

}
