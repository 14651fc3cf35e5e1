/*
 * Declares a two-member enumeration: SourcePosition is 0 and ParticleDeltaPosition is 1.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace ParticlePlayground{
    public enum VELOCITYBENDINGTYPEC { SourcePosition, ParticleDeltaPosition }	
}
