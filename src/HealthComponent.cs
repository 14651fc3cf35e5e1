/*
 * Tracks an actor's health. Damage lowers it, refreshes any sibling HealthBar and raises
 * OnHealthChanged. Lethal damage that reaches zero marks the actor dead and fires OnActorDied 0.15
 * seconds later, while non-lethal damage leaves 1 health. Health is filled to MaxHealth in Start,
 * so calling SetMaxHealh later does not refill it.
 */
using UnityEngine;
using System.Collections;


public class HealthComponent : MonoBehaviour {

	public delegate void HealthChangedDelegate();
	public event OnDeathDelegate OnActorDied;
	public event HealthChangedDelegate OnHealthChanged;

	public bool canBeReplenished;
	public float MaxHealth;
	protected float CurrentHealth;

	private bool bInvulernable;
	private bool bForceInvulnerable;

	public bool bIsDead;

	protected HealthBar HealthBarComp;

	void Awake() {
		HealthBarComp = gameObject.GetComponent<HealthBar>();
	}

	public void SetForceInvulnerable( bool InForceInvulnerable ) {
		bForceInvulnerable = InForceInvulnerable;
	}

	public void SetCanBeReplenished(bool InValue) {
		canBeReplenished = InValue;
	}

	void Start() {	
		CurrentHealth = MaxHealth;
	}

	public void SetMaxHealh(float InHealth ) {
		MaxHealth = InHealth;
	}

	public float GetCurrentHealth() {
		return CurrentHealth;
	}

	/// <summary>
	/// Only the value 1 turns this flag on; any other value turns it off. The separate force flag
	/// is checked alongside it in IsInvulnerable.
	/// </summary>
	public void SetInvulnerable(int InVul) {
		bInvulernable = InVul == 1;
	}

	public bool IsInvulnerable() {
		return bForceInvulnerable || bInvulernable;
	}

	public void ClearOutDeathDelegate() {
		OnActorDied = null;
	}

	public void HealthChanged() {
		if( OnHealthChanged != null)
			OnHealthChanged();
	}

	public void UpdateHealthBar() {
		if(HealthBarComp != null)
			HealthBarComp.UpdateHealthBar(CurrentHealth/MaxHealth);
	}

	public bool IsBelowAtHealthPercentage(float HealthPercent) {
		// Compares as a percentage; for example, 30 of 120 is 25, so asking about 25 returns true.
		return ((CurrentHealth/MaxHealth) * 100 <= HealthPercent );
	}

	public void TakeDamage( float Damage, EDmgType InDmgType) {
		// Dead or invulnerable actors ignore damage completely, raising neither health events nor
		// a death.
		if(!bIsDead && !IsInvulnerable()) {
			CurrentHealth -= Damage;
			UpdateHealthBar();
			HealthChanged();

			if(CurrentHealth <= 0.0f) {
				if(InDmgType != EDmgType.EDmgType_NonLethal) {
					bIsDead = true;
					// Without death subscribers the actor is still marked dead, but no coroutine
					// runs.
					if(OnActorDied != null) {
						StartCoroutine(DeathCoroutine(InDmgType));
					}
				}
				else {
					CurrentHealth = 1.0f;
				}
			} 
		}	
	}

	public IEnumerator DeathCoroutine(EDmgType InDmgType) {
		yield return new WaitForSeconds(0.150f);
		OnActorDied(InDmgType);
	}

	/// <summary>
	/// Only removes colliding damage objects flagged DestroyOnDamage; no health is subtracted here.
	/// </summary>
	void OnCollisionEnter( Collision collision ) {
		if( collision.gameObject != null ) {
			Damage damage = collision.gameObject.GetComponent<Damage>();
			if( damage != null && damage.DestroyOnDamage ) {
				Destroy( damage.gameObject );
			}
		}
	}
}
