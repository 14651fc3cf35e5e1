/*
 * Adds periodic healing to HealthComponent; each TickHealthRegen call advances the regen timer by
 * Time.deltaTime.
 */
using UnityEngine;


public class RegenerativeHealthComponent : HealthComponent {

	[Tooltip("Percent Max Health Gained Every Regen Period")]
	[SerializeField] float PercentHealthRegen;
	[Tooltip("How often health is regened in seconds")]
	[SerializeField] float RegenTime;

	float CurrentRegenTime;



	//Tick Timer Stamp

	public void TickHealthRegen()
	{
		// At full health the timer does not run.
		if(CurrentHealth != MaxHealth)
		{
			if(CurrentRegenTime > RegenTime)
			{
				CurrentRegenTime = 0.0f;
				// The amount is truncated to int; for example, MaxHealth 150 at 2.5 percent heals
				// 3 per period, capped at MaxHealth.
				CurrentHealth += (int)(MaxHealth * PercentHealthRegen / 100.0f);
				CurrentHealth = Mathf.Min(MaxHealth, CurrentHealth);
				UpdateHealthBar();
				HealthChanged();
			}

			CurrentRegenTime += Time.deltaTime;
		}
	}
}
