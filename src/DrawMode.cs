using UnityEngine;

// DrawMode
//      describes whether the gizmage should be drawn as Wire or Solid objects
internal enum DrawMode {
	/// <summary>
	/// Order sets the int that Unity stores for this enum.
	/// </summary>
	Wire,
	Solid,
}
