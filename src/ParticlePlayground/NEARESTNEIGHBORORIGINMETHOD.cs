/*
 * Origin kinds for nearest neighbor lookups: point, vector or transform.
 */
namespace ParticlePlayground {
	public enum NEARESTNEIGHBORORIGINMETHOD {
		SourcePoint,
		Vector3,
		Transform
	}
}
