/*
 * Maps upgrade types to icon objects in an editable asset. GetIcon scans the list in order and
 * returns the first icon whose Type matches, so a later entry with the same type is never used.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnlockIcon
{
    public GameObject Icon;
    public UpgradeType Type;
}


[CreateAssetMenu(menuName = "Batman/Batman Unlock Icons")]
public class BatmanUnlockIcons : ScriptableObject {
    public GameObject                           DefaultIcon;
    public List<UnlockIcon>                     UnlockIcons = new List<UnlockIcon>();

    public GameObject GetIcon(UpgradeType Type)
    {
        for (int i = 0; i < UnlockIcons.Count; ++i)
        {
            UnlockIcon DataToUse = UnlockIcons[i];
            if (DataToUse.Type == Type)
            {
                return DataToUse.Icon;
            }
        }

        // With no matching entry, including an empty list, DefaultIcon is returned.
        return DefaultIcon;
    }
}
