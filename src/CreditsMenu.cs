/*
 * Credits screen that returns to the main menu when the primary button is pressed or when
 * CreditsDisplay reports the scroll has finished.
 */
using UnityEngine;

public class CreditsMenu : InGameMenu 
{
	private MainMenu CurrentMainMenu;
	public CreditsDisplay Display;

	protected override void Awake()
	{
		base.Awake ();
		// Hooked once in Awake, so the finish handler stays attached across enable and disable
		// cycles.
		Display.OnCreditsWereFinished += CloseCredits;
	}

	public override void OnEnable()
	{
		// Looked up on every enable; CloseCredits needs a MainMenu in the loaded scenes.
		CurrentMainMenu = FindObjectOfType<MainMenu> ();
		InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, true, CloseCredits);
	}

	public override void OnDisable()
	{
		InputEvents.UnSuscribeButtonInput (true, Buttons.B_Primary, true, CloseCredits);
	}

	void CloseCredits()
	{
		CurrentMainMenu.ShowMainMenu ();
	}
}
