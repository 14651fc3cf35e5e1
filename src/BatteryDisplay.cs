/*
 * Shows a battery warning only while the ToyBLE singleton reports a critically low battery, hiding
 * itself for any other status; the sprite is set once in Awake to the critically low image.
 */
using UnityEngine;

public class BatteryDisplay : MonoBehaviour
{
	[SerializeField]
	private Sprite FullBatterySprite;
	[SerializeField]
	private Sprite CriticallyLowBatterySprite;
	[SerializeField]
	private Sprite OneThirdFullBatterySprite;
	[SerializeField]
	private Sprite TwoThirdFullBatterySprite;

	private SpriteRenderer SpriteRenderer;
	private ToyBLE ToyBLERef;

	void Awake()
	{
		SpriteRenderer = GetComponent<SpriteRenderer>();
		SpriteRenderer.sprite = CriticallyLowBatterySprite;

		ToyBLERef = Singleton<ToyBLE>.Instance;
	}

	void OnEnable()
	{
		// Unity's object-to-bool check is false when Awake found no SpriteRenderer, and then the
		// visibility is left as it was.
		if (SpriteRenderer)
		{
			switch (ToyBLERef.GetBatteryStatus())
			{
			case ToyBLE.BatteryStatus.BS_CRITICALLY_LOW:
				{
					// bar shown
					gameObject.SetActive(true);
					break;
				}
			case ToyBLE.BatteryStatus.BS_33_PERCENT:
			case ToyBLE.BatteryStatus.BS_66_PERCENT:
			case ToyBLE.BatteryStatus.BS_FULL:
			default:
				{
					// bar hidden
					gameObject.SetActive(false);
					break;
				}
			}
		}
	}
}
