/*
 * Manipulator behaviours, from None through attraction, repulsion and vortex.
 */
namespace ParticlePlayground {
	public enum MANIPULATORTYPEC {
		None,
		Attractor,
		AttractorGravitational,
		Repellent,
		Property,
		Combined,
		Vortex
	}
}
