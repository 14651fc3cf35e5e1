/*
 * Particle event triggers: birth, death, collision or elapsed time.
 */
namespace ParticlePlayground {
	public enum EVENTTYPEC {
		Birth,
		Death,
		Collision,
		Time
	}
}
