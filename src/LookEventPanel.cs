/*
 * Gaze-and-hold panel. While the lead camera looks at it closely enough and either the primary or
 * secondary button is held, a fill image grows over MenuNavigation.lookFillTime seconds and then
 * fires OnFinishedLookEvent. Button state comes from InputEvents callbacks added in Awake and
 * removed in OnDestroy, and the outline shows while the panel is looked at. Looking away or
 * releasing both buttons empties the fill. Nothing runs unless the GameController and
 * MenuNavigation singletons exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class LookEventPanel : CacheBehaviour {

	[SerializeField, TooltipAttribute("Image that fills and triggers an event when we look at it for a certain period")]
	Image FillImage;
	float FillImageInitHeight;
	private Outline SelectOutline;

	[SerializeField]
	UnityEngine.Events.UnityEvent OnFinishedLookEvent;

	float LookFillTimer = 0.0f;

	bool PrimaryPressed = false;
	bool SecondaryPressed = false;

	// Use this for initialization
	void Awake ()
	{
		SelectOutline = GetComponentInChildren<Outline> ();
		SelectOutline.enabled = false;

		// The full height is saved before the image is collapsed to zero, so UpdateFillImage can
		// scale between 0 and this value.
		FillImageInitHeight = FillImage.rectTransform.rect.height;

		FillImage.rectTransform.sizeDelta = FillImage.rectTransform.sizeDelta.SetY(0.0f);

		InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, true, OnPrimaryPressed);
		InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, false, OnPrimaryReleased);
		InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, OnSecondaryPressed);
		InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, false, OnSecondaryReleased);
	}

	// Update is called once per frame
	void Update () 
	{
		if (Singleton<GameController>.DoesExist ()) {
			if (Singleton<GameController>.Instance.GetLeadCamera ()) {
				Transform CamTrans = Singleton<GameController>.Instance.GetLeadCamera ().transform;
				Vector3 LookAtDir = transform.position - CamTrans.position;
				// Dot product of the camera's forward with the unit direction to the panel. A
				// value of 1 means the panel is dead center, and the result is compared against
				// minLookAtDot.
				float DotTest = Vector3.Dot (Singleton<GameController>.Instance.GetLeadCamera ().transform.forward, LookAtDir.normalized);

				if (Singleton<MenuNavigation>.DoesExist ()) {
					if (DotTest >= Singleton<MenuNavigation>.Instance.minLookAtDot) {
						if (PrimaryPressed || SecondaryPressed) {
							// Once the timer reaches lookFillTime this branch is skipped, so the
							// event fires once per hold. It re-arms only when a release or looking
							// away resets the timer.
							if (LookFillTimer < Singleton<MenuNavigation>.Instance.lookFillTime) {
								LookFillTimer += Time.deltaTime;
								// With lookFillTime 1, a timer at 0.98 plus a 0.05 frame gives
								// 1.03, which is clamped to 1. The fill ends exactly full and the
								// event fires on that frame.
								LookFillTimer = Mathf.Clamp (LookFillTimer, 0.0f, Singleton<MenuNavigation>.Instance.lookFillTime);
								UpdateFillImage ();

								if (LookFillTimer >= Singleton<MenuNavigation>.Instance.lookFillTime) {
									if(OnFinishedLookEvent != null)
									{
										OnFinishedLookEvent.Invoke ();
									}
								}
							}
						}
						else {
							LookFillTimer = 0.0f;
							UpdateFillImage ();
						}

						SelectOutline.enabled = true;
					} else 
					{
						LookFillTimer = 0.0f;
						UpdateFillImage ();
						SelectOutline.enabled = false;
					}

				}

			}
		}
	}

	void OnPrimaryPressed()
	{
		PrimaryPressed = true;
	}

	void OnPrimaryReleased()
	{
		PrimaryPressed = false;
	}

	void OnSecondaryPressed()
	{
		SecondaryPressed = true;
	}

	void OnSecondaryReleased()
	{
		SecondaryPressed = false;
	}

	void UpdateFillImage()
	{
		// The fill is frozen once a scene load has begun. Otherwise, with a timer of 0.5 of 1.0
		// and a saved height of 200, the height becomes 100.
		if (!Singleton<MenuNavigation>.Instance.HasStartedLoading()) 
		{
			float LerpHeight = Mathf.Lerp (0.0f, FillImageInitHeight, LookFillTimer / Singleton<MenuNavigation>.Instance.lookFillTime );
			FillImage.rectTransform.sizeDelta = FillImage.rectTransform.sizeDelta.SetY (LerpHeight);
		}
		
	}

	void OnDestroy()
	{
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, OnPrimaryPressed);
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, false, OnPrimaryReleased);
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, OnSecondaryPressed);
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, false, OnSecondaryReleased);
	}
}
