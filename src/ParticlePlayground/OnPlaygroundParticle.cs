/*
 * Delegate type for handlers receiving one PlaygroundEventParticle each.
 */
namespace ParticlePlayground {
	public delegate void OnPlaygroundParticle(PlaygroundEventParticle particle);
}
