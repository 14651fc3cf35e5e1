/*
 * Builds a nested credits list from CreditsData once in Awake and then scrolls it upward for
 * CreditsTimeLength seconds each time the component is enabled. CreateCreditsMenu puts one company
 * header per company under this object, group headers under that header's ChildrenGameObject, and
 * employee texts under each group's ChildrenGameObject. Update moves the Viewport's local Y from
 * its starting value toward the Viewport's own rect height. On each frame after time runs out, it
 * raises OnCreditsWereFinished, which CreditsMenu uses to close the screen.
 */
using UnityEngine;

public class CreditsDisplay : MonoBehaviour {

	public CreditsScriptableObject CreditsData;
	public CreditHeader CompanyPrefab;
	public CreditHeader GroupPrefab;
	public GameObject EmployeePrefab;

	public GameObject Viewport;
	public float CreditsTimeLength;

	float BeginPosition;
	float CurrentTime = 0.0f;
	RectTransform MenuTransform;

	public delegate void OnCreditsWereFinishedDelegate();
	public OnCreditsWereFinishedDelegate OnCreditsWereFinished;

	protected void Awake ()
	{
		CreateCreditsMenu ();
		MenuTransform = Viewport.GetComponent<RectTransform> ();
		// Read once, after the menu is built, so every restart from OnEnable scrolls from the same
		// starting Y.
		BeginPosition = MenuTransform.localPosition.y;
	}

	public void OnEnable()
	{
		// Only the timer is reset here, so re-enabling restarts the scroll from the BeginPosition
		// captured in Awake.
		CurrentTime = 0.0f;
	}

	void CreateCreditsMenu()
	{
		for (int i = 0; i < CreditsData.GetCreditLength (); i++) {

			//Instantiate company header
			CreditHeader CurrentCompanyObject = Instantiate (CompanyPrefab, gameObject.transform, false);
			CurrentCompanyObject.HeaderName.text = CreditsData.GetCompanyName (i);

			//Delete game object if there is no company header
			if(CurrentCompanyObject.HeaderName.text.Length == 0)
			{
				// Only the header's text object is removed; its ChildrenGameObject stays, so
				// groups still nest under an unnamed company.
				Destroy (CurrentCompanyObject.HeaderName.gameObject);
			}

			for (int j = 0; j < CreditsData.GetGroupsLength(i); j++) 
			{
				//Instantiate group header
				CreditHeader CurrentGroupObject = Instantiate (GroupPrefab, CurrentCompanyObject.ChildrenGameObject.transform, false);
				CurrentGroupObject.HeaderName.text = CreditsData.GetGroupName (i, j);

				//Delete game object if there is no group header
				if(CurrentGroupObject.HeaderName.text.Length == 0)
				{
					Destroy (CurrentGroupObject.HeaderName.gameObject);
				}

				for(int k = 0; k < CreditsData.GetEmployeesLength(i, j); k++)
				{
					//Instantiate employee
					GameObject CurrentEmployeeObject = Instantiate (EmployeePrefab, CurrentGroupObject.ChildrenGameObject.transform, false);
					CurrentEmployeeObject.GetComponent<UnityEngine.UI.Text> ().text = CreditsData.GetEmployeeName (i, j, k);

					string EmployeeTitle = CreditsData.GetEmployeeTitle (i, j, k);
					// A title is appended after a dash, so name "A" with title "B" shows "A-B". An
					// empty title leaves the name alone.
					if(EmployeeTitle.Length > 0)
					{
						UnityEngine.UI.Text EmployeeText = CurrentEmployeeObject.GetComponent<UnityEngine.UI.Text> ();
						EmployeeText.text = EmployeeText.text + "-" + CreditsData.GetEmployeeTitle (i, j, k);
					}
				}
			}
		}
	}

	void Update () 
	{
		float LerpTime = CurrentTime / CreditsTimeLength;
		// Mathf.Lerp clamps LerpTime to 0..1. With a length of 20 and 10 seconds elapsed, Y sits
		// halfway between BeginPosition and the rect height, and it stays at the rect height once
		// time passes the end.
		MenuTransform.localPosition = new Vector3 (MenuTransform.localPosition.x, Mathf.Lerp (BeginPosition, MenuTransform.rect.height, LerpTime), 0.0f);

		CurrentTime += Time.deltaTime;

		// While the component stays enabled, this fires on every frame after the end, not just
		// once.
		if (CurrentTime > CreditsTimeLength && OnCreditsWereFinished != null) {
			OnCreditsWereFinished ();
		}

	}
}
