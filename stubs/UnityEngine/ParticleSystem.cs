// Stand-in for the Unity engine: ParticleSystem, a holder of its module settings and the particles
// last set; nothing is simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float startSize = 1f;
        int maxParticles = 1000;
        bool emissionEnabled = true;
        Particle[] particles = new Particle[0];

        public void Play() { }
        public void Stop() { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public int GetParticles(Particle[] into)
        {
            int n = System.Math.Min(into.Length, particles.Length);
            System.Array.Copy(particles, into, n);
            return n;
        }

        public void SetParticles(Particle[] from, int size)
        {
            particles = new Particle[System.Math.Min(size, maxParticles)];
            System.Array.Copy(from, particles, particles.Length);
        }

        // The modules are views on their system: a copy set changes the system, as in the engine.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float startSize { get => ps.startSize; set => ps.startSize = value; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }

        public struct Particle
        {
            public float startSize;
            public float startLifetime;
            public float remainingLifetime;
            public Vector3 rotation3D;
        }
    }
}
