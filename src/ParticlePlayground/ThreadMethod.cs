/*
 * Declares three enumerations whose shared member names carry different numbers, so OnePerSystem
 * is 2 in ThreadMethodLocal but 1 in ThreadMethod.
 */
using UnityEngine;




namespace ParticlePlayground
{	
    public enum ThreadMethodLocal { Inherit, NoThreads, OnePerSystem, OneForAll }

    public enum ThreadMethod { NoThreads, OnePerSystem, OneForAll, Automatic }
    public enum ThreadMethodComponent { InsideParticleCalculation, OnePerSystem, OneForAll }



}
