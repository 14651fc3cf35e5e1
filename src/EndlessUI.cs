/*
 * Shows endless mode's wave messages by turning four Text objects on and off. Initialize hides
 * them all. The number and countdown setters turn on only their own text. The start and end
 * displays hide every text first, so only their one message stays visible.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The wave dialog of endless mode: the wave number with its countdown, then the wave start or
/// wave end message.
/// </summary>
public class EndlessUI : MonoBehaviour
{
    /// <summary>
    /// These four are assigned in the inspector; every method uses them unchecked, so all must be
    /// set.
    /// </summary>
    public Text WaveNumberText;
    public Text WaveCountdownText;
    public Text WaveStartText;
    public Text WaveEndText;

    public void Initialize()
    {
        HideText();
    }

    public void SetWaveNumber(int WaveNumber)
    {
        WaveNumberText.gameObject.SetActive(true);
        WaveNumberText.text = WaveNumber.ToString();
    }

    public void SetWaveCountdown(int CountDown)
    {
        WaveCountdownText.gameObject.SetActive(true);
        WaveCountdownText.text = CountDown.ToString();
    }

    /// <summary>
    /// Hides only; the texts keep their last values until the next set call.
    /// </summary>
    public void HideText()
    {
        WaveNumberText.gameObject.SetActive(false);
        WaveCountdownText.gameObject.SetActive(false);
        WaveStartText.gameObject.SetActive(false);
        WaveEndText.gameObject.SetActive(false);
    }

    public void DisplayWaveStartText()
    {
        HideText();
        WaveStartText.gameObject.SetActive(true);
    }

    public void DisplayWaveEndText()
    {
        HideText();
        WaveEndText.gameObject.SetActive(true);
    }
}
