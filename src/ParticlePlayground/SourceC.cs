/*
 * Declares five enumerations whose members take implicit values from zero in declaration order, so
 * SOURCEC.Spline is 7; inserting or reordering members shifts every later value.
 */
using UnityEngine;


namespace ParticlePlayground
{
	public enum SOURCEC { State, Transform, WorldObject, SkinnedWorldObject, Script, Paint, Projection, Spline }
	public enum SORTINGC { Scrambled, ScrambledLinear, Burst, Linear, Reversed, NearestNeighbor, NearestNeighborReversed, Custom }
	public enum TARGETSORTINGC { Scrambled, Linear, Reversed }

	public enum TRANSITIONTYPEC { Linear, EaseIn, EaseOut }

	public enum SPLINETARGETMETHOD { SplineTime, ParticleTime }

}
