using UnityEngine;

// Types of buttons 
public enum Buttons 
{
	/// <summary>
	/// Values follow declaration order from 0. Inserting an entry shifts every later value.
	/// </summary>
	B_DPadUp,
	B_DPadDown,
	B_DPadLeft,
	B_DPadRight,
	B_Primary,
	B_Secondary,
	B_Home,
};
