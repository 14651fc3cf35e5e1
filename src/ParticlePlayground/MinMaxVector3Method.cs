/*
 * Four ways to pick vectors between minimum and maximum.
 */
namespace ParticlePlayground {
	public enum MINMAXVECTOR3METHOD {
		Rectangular,
		RectangularLinear,
		Spherical,
		SphericalLinear
	}
}
