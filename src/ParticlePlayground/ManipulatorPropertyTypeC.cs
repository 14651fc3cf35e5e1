/*
 * Properties a manipulator can change, covering color, velocity, size, targets, death and forces.
 */
namespace ParticlePlayground {
	public enum MANIPULATORPROPERTYTYPEC {
		None,
		Color,
		Velocity,
		AdditiveVelocity,
		Size,
		Target,
		Death,
		Attractor,
		Gravitational,
		Repellent,
		LifetimeColor,
		Vortex,
		MeshTarget,
		SkinnedMeshTarget,
		Turbulence,
		StateTarget,
		SplineTarget
	}
}
