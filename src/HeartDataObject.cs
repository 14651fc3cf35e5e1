/*
 * Serializable heart health: Init sets current health to MaxHealth, and TakeDamage subtracts from
 * it. BreakHeart raises OnHeartBrokenEvent directly.
 */
using UnityEngine;

[System.Serializable]
public class HeartDataObject 
{
	public int MaxHealth;
	public int DamageDone;

	public float TimeToAttack;

	public float TimeToFlourish;

	private int CurrentHealth;

	public delegate void HeartBrokenDelegate();
	public event HeartBrokenDelegate OnHeartBrokenEvent;

    public void TakeDamage(int Damage)
	{
		CurrentHealth -= Damage;
		// Raised on every hit that leaves health at or below zero, so MaxHealth 3 breaks on the
		// third hit of 1.
		if( CurrentHealth <= 0 )
		{
			OnHeartBrokenEvent();
		}
	}

	public void BreakHeart()
	{
		OnHeartBrokenEvent();
	}

	public void Init()
	{
		CurrentHealth = MaxHealth;
	}

	public void SetCurrentHealth( int InNewHealth )
	{
		CurrentHealth = InNewHealth;
	}
}
