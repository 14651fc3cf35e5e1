/*
 * Languages offered for localization, numbered from 0 upward in declaration order.
 */
using UnityEngine;

public enum LocalizationSettings
{
	English,
	French,
	German,
	Spanish,
}
