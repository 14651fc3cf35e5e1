/*
 * Fades left and right distortion materials by writing one colour to the same shader property on
 * both, and shows or hides matching left and right loading texts. Fades are coroutines on unscaled
 * time, so they keep running while the time scale is zero. Starting either fade stops the running
 * one, so only one routine writes the colours at a time. Awake must run first, as it caches the
 * property ID that every colour call uses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlackFader : CacheBehaviour
{
    [SerializeField]
    private Material RightDistortionMaterial;

    [SerializeField]
    private Material LeftDistortionMaterial;

    [SerializeField]
    private Text LeftLoadingText;

    [SerializeField]
    private Text RightLoadingText;

    private int FadeID;

    Coroutine ActiveFadeRoutine;

    void Awake()
    {
        FadeID = Shader.PropertyToID("_FadeColor");
        SetBlack(false);
    }

    public void SetBlack(bool ToBlack = true)
    {
        // Clear is black with alpha zero, so fading between these two states changes only alpha.
        Color NewColor = ToBlack ? Color.black : Color.black.SetA(0);

        RightDistortionMaterial.SetColor(FadeID, NewColor);
        LeftDistortionMaterial.SetColor(FadeID, NewColor);
    }

    public Coroutine FadeToBlack(bool ToBlack, float FadeTime)
    {
        if (ActiveFadeRoutine != null) StopCoroutine(ActiveFadeRoutine);

        ActiveFadeRoutine = StartCoroutine(FadeRoutine(ToBlack, FadeTime));

        return ActiveFadeRoutine;
    }

    public Coroutine FadeUpToColor(float FadeTime, Color InColor)
    {
        if (ActiveFadeRoutine != null) StopCoroutine(ActiveFadeRoutine);
        
        ActiveFadeRoutine = StartCoroutine(FadeUpToColorCoroutine(FadeTime, InColor));

        return ActiveFadeRoutine;
    }

    IEnumerator FadeUpToColorCoroutine(float FadeTime, Color InColor)
    {
        Color StartColor = InColor.SetA(0.0f);
        Color EndColor = InColor.SetA(1.0f);
        Color FadeColor = Color.black;

        // An input colour with partial alpha keeps that alpha as the target, e.g. alpha 0.5 ends
        // at half opacity rather than full.
        if (InColor.a != 1.0f)
        {
            EndColor = InColor.SetA(InColor.a);
        }

        float FadeTimer = 0.0f;
        // With FadeTime zero or negative the loop never runs and no colour is written.
        while (FadeTimer < FadeTime)
        {
            FadeTimer += Time.unscaledDeltaTime;
            // FadeTimer / FadeTime can pass 1 on the last frame; Lerp clamps it, so the final
            // frame writes exactly the end colour.
            FadeColor = Color.Lerp(StartColor, EndColor, FadeTimer / FadeTime);

            SetOverlayColors(FadeColor);

            yield return null;
        }
    }

    IEnumerator FadeRoutine(bool ToBlack, float FadeTime)
    {
        // Starts from the right material's current colour, so a fade interrupted midway continues
        // from where it stopped rather than jumping.
        Color StartColor = RightDistortionMaterial.GetColor(FadeID);
        Color EndColor = ToBlack ? Color.black : Color.black.SetA(0.0f);
        Color FadeColor = Color.black;

        float FadeTimer = 0.0f;
        while (FadeTimer < FadeTime)
        {
            FadeTimer += Time.unscaledDeltaTime;
            FadeColor = Color.Lerp(StartColor, EndColor, FadeTimer / FadeTime);

            SetOverlayColors(FadeColor);

            yield return null;
        }
    }

    public void EnableLoadText(Color InColor)
    {
        RightLoadingText.gameObject.SetActive(true);
        LeftLoadingText.gameObject.SetActive(true);

        SetLoadingTextColors(InColor);
    }

    public void DisableLoadText()
    {
        RightLoadingText.gameObject.SetActive(false);
        LeftLoadingText.gameObject.SetActive(false);

        SetLoadingTextColors(Color.white.SetA(0.0f));
    }

    private void SetOverlayColors(Color InColor)
    {
        RightDistortionMaterial.SetColor(FadeID, InColor);
        LeftDistortionMaterial.SetColor(FadeID, InColor);
    }

    private void SetLoadingTextColors(Color InColor)
    {
        RightLoadingText.color = InColor;
        LeftLoadingText.color = InColor;
    }
}
