/*
 * Declares a three-member enumeration: None is 0, Simplex 1 and Perlin 2.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace ParticlePlayground{
	public enum TURBULENCETYPE { None, Simplex, Perlin }


}
