using UnityEngine;

//This is the stats of a specific enemy 
[System.Serializable]
public struct EndlessEnemiesStats
{
	public Enemy EnemyPrefab;
	public int HP;
	public int Attack;
	public int RageCount;
	/// <summary>
	/// QTEMin and QTEMax give the QTE range for each enemy.
	/// </summary>
	public int QTEMin;
	public int QTEMax;
	public int PointsEarnedPerKill;
}
