using UnityEngine;

/// <summary>
/// Drives a cutoff shader on several renderers through one shared material copy.
/// </summary>
public class HealthBar : MonoBehaviour {

	[SerializeField] Material HealthBarRendererMaterial;
	[SerializeField] Renderer[] HealthBarRenderer;
	[SerializeField] Color FullHealthColor;
	[SerializeField] Color NoHealthColor;

	Material HealthBarMaterialInstance;

	private const float MinHealthPercent = 0.01f;

	// Use this for initialization
	void Awake () 
	{
		// A per-instance copy so changing cutoff and color does not alter the shared asset or
		// other bars.
		HealthBarMaterialInstance = new Material (HealthBarRendererMaterial);
		for (int i = 0; i < HealthBarRenderer.Length; i++) {
			HealthBarRenderer [i].material = HealthBarMaterialInstance;
		}
	}

	/// <summary>
	/// HealthPercent runs 0 to 1. For 0.75 the cutoff is 0.25 and the color sits a quarter of the
	/// way toward NoHealthColor; 1.0 gives 0.01.
	/// </summary>
	public void UpdateHealthBar( float HealthPercent )
	{
		//Percentage of bar left is inverse of health
		float CalculatedHealthPercent = 1.0f - HealthPercent;

		//Health logically can never be zero since then
		//it would mean all the bars are invisible. Clamp the 
		//lowest health the bar can be at to 1%
		CalculatedHealthPercent = Mathf.Max (CalculatedHealthPercent, MinHealthPercent);

		//Set the cutoff which will cause more or less of the renderer in question to be visible
		HealthBarMaterialInstance.SetFloat ("_Cutoff", CalculatedHealthPercent);

		//Set the current color of the health bar close to the empty color
		HealthBarMaterialInstance.SetColor ("_EmissionColor", Color.Lerp(FullHealthColor, NoHealthColor, CalculatedHealthPercent) );
	}


}
