/*
 * Chooses between 3D and 2D physics for particle collisions.
 */
namespace ParticlePlayground {
	public enum COLLISIONTYPEC {
		Physics3D,
		Physics2D
	}
}
