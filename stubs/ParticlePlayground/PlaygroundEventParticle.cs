// Stand-in for Particle Playground's PlaygroundEventParticle: the particle an event hands to its
// listeners; src only names the type (in the OnPlaygroundParticle delegate).
namespace ParticlePlayground
{
    public class PlaygroundEventParticle
    {
    }
}
