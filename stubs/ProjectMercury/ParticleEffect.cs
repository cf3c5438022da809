// Stand-in for the ProjectMercury particle library, written for the MonoGame port of Laser Logic.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ProjectMercury
{
    /// <summary>
    /// A burst-style particle effect. Its settings are public so that the content
    /// pipeline can read them from XML (XmlImporter) and the reflective reader can
    /// load them at run time; the live particles are private and never serialized.
    /// An effect is inert until Initialise() is called.
    /// </summary>
    public class ParticleEffect
    {
        /// <summary>Particles released by each Trigger.</summary>
        public int ReleaseQuantity { get; set; } = 8;

        /// <summary>Top launch speed in pixels per second (each particle gets 50-100% of it).</summary>
        public float ReleaseSpeed { get; set; } = 60f;

        /// <summary>Seconds a particle lives; it fades out linearly over that time.</summary>
        public float Lifetime { get; set; } = 0.5f;

        public Color ReleaseColour { get; set; } = Color.White;

        /// <summary>Particle size in pixels.</summary>
        public float ReleaseScale { get; set; } = 4f;

        /// <summary>Additive blending if true, alpha blending otherwise.</summary>
        public bool Additive { get; set; } = true;

        internal struct Particle
        {
            public Vector2 Position;
            public Vector2 Velocity;
            public float Age;
        }

        private static readonly Random random = new Random();
        private readonly List<Particle> particles = new List<Particle>();
        private bool initialised;

        internal List<Particle> Particles => particles;

        /// <summary>Nothing to load: the renderer supplies the particle texture.</summary>
        public void LoadContent(ContentManager content)
        {
        }

        /// <summary>Makes the effect live, with no particles.</summary>
        public void Initialise()
        {
            particles.Clear();
            initialised = true;
        }

        /// <summary>Releases ReleaseQuantity particles at the position, in random directions.</summary>
        public void Trigger(Vector2 position)
        {
            if (!initialised || Lifetime <= 0f)
                return;
            for (int i = 0; i < ReleaseQuantity; i++)
            {
                float angle = (float)(random.NextDouble() * MathHelper.TwoPi);
                float speed = ReleaseSpeed * (0.5f + 0.5f * (float)random.NextDouble());
                particles.Add(new Particle
                {
                    Position = position,
                    Velocity = new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * speed,
                });
            }
        }

        /// <summary>Ages and moves the particles, dropping those past their lifetime.</summary>
        public void Update(float seconds)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.Age += seconds;
                if (p.Age >= Lifetime)
                {
                    particles[i] = particles[particles.Count - 1];
                    particles.RemoveAt(particles.Count - 1);
                    continue;
                }
                p.Position += p.Velocity * seconds;
                particles[i] = p;
            }
        }

        /// <summary>Colour of a particle, fading to transparent (premultiplied) as it ages.</summary>
        internal Color ColourOf(in Particle p) => ReleaseColour * (1f - p.Age / Lifetime);
    }
}
