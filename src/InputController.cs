/*
 * Holds input axis and button names with an axis dead-zone value, plus a block flag whose setter
 * also writes the static dPadIsBlocked.
 */
using UnityEngine;

public class InputController : Singleton<InputController>
{
    public const string horizontal_axis_definition = "Horizontal";
    public const string vertical_axis_definition = "Vertical";
    public const string primary_button_input_definition = "Primary Button";
    public const string secondary_button_input_definition = "Secondary Button";

    public const float axisThreshold = 0.02f;
    private const float simulatedFlickThreshold = .8f;

    public static bool dPadIsBlocked = false;
    bool _inputIsBlocked;
    public bool InputIsBlocked
    {
        get { return _inputIsBlocked; }
        set
        {
            _inputIsBlocked = value;
            // Writing dPadIsBlocked directly does not change InputIsBlocked.
            dPadIsBlocked = value;
        }
    }
}
