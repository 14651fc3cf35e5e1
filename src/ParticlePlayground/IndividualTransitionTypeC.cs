/*
 * Per-particle transition curves, with Inherit taking the parent's setting.
 */
namespace ParticlePlayground {
	public enum INDIVIDUALTRANSITIONTYPEC {
		Inherit,
		Linear,
		EaseIn,
		EaseOut
	}
}
