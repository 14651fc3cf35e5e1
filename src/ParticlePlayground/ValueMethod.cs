/*
 * Declares two enumerations, each with two members valued 0 and 1 in declaration order.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace ParticlePlayground{
	public enum VALUEMETHOD { Constant, RandomBetweenTwoValues }
	public enum TrackingMethod { ManipulatorId, ParticleId }






}
