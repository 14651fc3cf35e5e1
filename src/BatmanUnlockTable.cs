/*
 * Turns an editable list of level-to-upgrade entries into a lookup keyed by level name, then sums
 * the upgrades of completed levels into a new BatmanStats. Intialize must run first; until then
 * the dictionary is empty, every level lookup returns the None result and GetBatmanBonuses adds
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Batman/Batman Unlock Table")]
public class BatmanUnlockTable : ScriptableObject {
    public List<UnlockTableEntry> UnlockTable;
    private Dictionary<string, BatmanUpgradeData> UnlockDictionary = new Dictionary<string, BatmanUpgradeData>();

    BatmanStats BatmanEquipmentBonus;

    public void Intialize()
    {
        for (int i = 0; i < UnlockTable.Count; ++i)
        {
            // A repeated level name keeps its first entry, and a second Intialize call adds
            // nothing that is already present.
            if (!UnlockDictionary.ContainsKey(UnlockTable[i].LevelName))
            {
                UnlockDictionary.Add(UnlockTable[i].LevelName, new BatmanUpgradeData(UnlockTable[i].LevelUpgrade, UnlockTable[i].UpgradeAmount));
            }
        }
    }

    public BatmanStats GetBatmanBonuses(List<string> CompletedLevels)
    {
        // A fresh instance is built on each call, so bonuses never carry over between calls; a
        // level listed twice in CompletedLevels is added twice.
        BatmanEquipmentBonus = (BatmanStats)ScriptableObject.CreateInstance(typeof(BatmanStats));
        for(int i = 0; i < CompletedLevels.Count; ++i)
        {
            if (UnlockDictionary.ContainsKey(CompletedLevels[i]))
            {
                AddLevelBonus(ref BatmanEquipmentBonus, UnlockDictionary[CompletedLevels[i]]);
            }
        }

        return BatmanEquipmentBonus;

    }

    public BatmanUpgradeData GetLevelUpgrade(string LevelName)
    {
        if(UnlockDictionary.ContainsKey(LevelName))
        {
           return UnlockDictionary[LevelName];
        }

        // A level name not in the table gets a None upgrade with an amount of 0.
        return new BatmanUpgradeData(UpgradeType.None, 0);
    }

    private void AddLevelBonus(ref BatmanStats CurrentStats, BatmanUpgradeData RecievedUpgrade)
    {
        int UpgradeAmount = RecievedUpgrade.Amount;

        // Only Armor (into Health), Melee_Attack and Ranged_Attack change stats; any other type
        // falls through the switch. Example: completed levels granting Armor 2 and Armor 3 raise
        // Health by 5.
        switch (RecievedUpgrade.Type)
        {
            case UpgradeType.Armor:
                CurrentStats.Health += UpgradeAmount;
                break;
            case UpgradeType.Melee_Attack:
                CurrentStats.MeleeAttackPower += UpgradeAmount;
                break;
            case UpgradeType.Ranged_Attack:
                CurrentStats.RangedAttackPower += UpgradeAmount;
                break;
        }
    }
}
