/*
 * Pairs an upgrade type with an amount in a read-only struct; MissionUpgrade shows that amount on
 * a mission-complete stamp.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct BatmanUpgradeData
{
    UpgradeType _Type;
    int _Amount;

    public BatmanUpgradeData(UpgradeType Type, int Amount)
    {
        _Type = Type;
        _Amount = Amount;
    }

    /// <summary>
    /// Copies both fields from another value.
    /// </summary>
    public BatmanUpgradeData(BatmanUpgradeData Data)
    {
        _Type = Data.Type;
        _Amount = Data.Amount;
    }

    public UpgradeType Type { get { return _Type; } }
    public int Amount { get { return _Amount; } }
}



public class MissionUpgrade : MonoBehaviour
{
    [SerializeField]
    Text UIText = null;

    BatmanUpgradeData StatChange = new BatmanUpgradeData();
	
	public void Initialize (BatmanUpgradeData Data)
    {
        StatChange = Data;
        // Amount 3 shows as "+ 3"; UIText must be assigned.
        UIText.text = "+ " + StatChange.Amount;
    }
}
