/*
 * Event broadcast destinations: target, listeners, or both of them.
 */
namespace ParticlePlayground {
	public enum EVENTBROADCASTC {
		Target,
		EventListeners,
		Both
	}
}
