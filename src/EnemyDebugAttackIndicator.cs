/*
 * Shows debug objects on an enemy's two hands and tints them as a timed attack runs. TickMaterials
 * sets both emission colours by Time over Duration; for example, 0.5 of 2 gives 0.25 of the way
 * from StartColor to EndColor. Color.Lerp clamps the fraction to the range 0 to 1.
 */
using UnityEngine;

public class EnemyDebugAttackIndicator : MonoBehaviour {

    public Color StartColor;
    public Color EndColor;
    public GameObject RightHandDebugIndicator;
    public GameObject LeftHandDebugIndicator;
    MeshRenderer RightRenderer;
    MeshRenderer LeftRenderer;

    void Awake()
    {
        RightRenderer = RightHandDebugIndicator.gameObject.GetComponent<MeshRenderer>();
        LeftRenderer = LeftHandDebugIndicator.gameObject.GetComponent<MeshRenderer>();
    }

    public void ToggleDebugObjects()
    {
        // Each indicator is flipped on its own, so two that start out of step stay out of step.
        RightHandDebugIndicator.SetActive(RightHandDebugIndicator.activeInHierarchy == false);
        LeftHandDebugIndicator.SetActive(LeftHandDebugIndicator.activeInHierarchy == false);
    }


    public void TickMaterials(float Time, float Duration)
    {
        float ColorFraction = (Time / Duration);
        Color NewColor = Color.Lerp(StartColor, EndColor, ColorFraction);
        RightRenderer.material.SetColor("_EmissionColor", NewColor);
        LeftRenderer.material.SetColor("_EmissionColor", NewColor);
    }
}
