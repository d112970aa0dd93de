using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// A pool of particles made from settings loaded by name. Each particle lives for the
    /// settings' Duration of game time and is then retired, oldest first.
    /// </summary>
    public class ParticleSystem : Component
    {
        static Random random = new Random();

        ParticleSettings settings;
        Texture2D texture;
        Color minColor;
        Color maxColor;
        Vector2 startSize;
        Vector2 endSize;
        /// <summary>
        /// The live particles, oldest first; Time is the system time each was added at.
        /// </summary>
        List<ParticleVertex> particles = new List<ParticleVertex>();
        float currentTime;

        /// <summary>
        /// Loads the settings asset (a name under Content/, e.g. "Particles/SnowBlastSettings1")
        /// and joins the default screen.
        /// </summary>
        public ParticleSystem(string settingsName)
        {
            SetUp(settingsName);
        }

        public ParticleSystem(string settingsName, GameScreen parent)
            : base(parent)
        {
            SetUp(settingsName);
        }

        private void SetUp(string settingsName)
        {
            settings = Engine.Content.Load<ParticleSettings>("Content/" + settingsName);
            texture = Engine.Content.Load<Texture2D>("Content/" + settings.TextureName);
            minColor = settings.MinColor;
            maxColor = settings.MaxColor;
            startSize = new Vector2(settings.MinStartSize, settings.MaxStartSize);
            endSize = new Vector2(settings.MinEndSize, settings.MaxEndSize);
        }

        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        /// <summary>
        /// Each particle's colour lies between MinColor and MaxColor.
        /// </summary>
        public Color MinColor
        {
            get { return minColor; }
            set { minColor = value; }
        }

        public Color MaxColor
        {
            get { return maxColor; }
            set { maxColor = value; }
        }

        /// <summary>
        /// Smallest (X) and largest (Y) size a particle starts at.
        /// </summary>
        public Vector2 StartSize
        {
            get { return startSize; }
            set { startSize = value; }
        }

        /// <summary>
        /// Smallest (X) and largest (Y) size a particle ends at.
        /// </summary>
        public Vector2 EndSize
        {
            get { return endSize; }
            set { endSize = value; }
        }

        /// <summary>
        /// Adds a particle unless MaxParticles are alive; then the new one is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (particles.Count >= settings.MaxParticles)
            {
                return;
            }
            ParticleVertex particle;
            particle.Position = position;
            particle.Velocity = velocity;
            // Picks where between the minimum and maximum colour and size this particle lies.
            particle.Random = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
            particle.Time = currentTime;
            particles.Add(particle);
        }

        public override void Update()
        {
            currentTime += (float)Engine.GameTime.ElapsedGameTime.TotalSeconds;
            float duration = (float)settings.Duration.TotalSeconds;
            while (particles.Count > 0 && currentTime - particles[0].Time >= duration)
            {
                particles.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// The settings a ParticleSystem loads by asset name. A blank instance gives a working
    /// system: up to 100 white particles of size 1 growing to 2, living one second.
    /// </summary>
    public class ParticleSettings
    {
        /// <summary>
        /// Texture asset name under Content/.
        /// </summary>
        public string TextureName = "Particles/particle";
        public int MaxParticles = 100;
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;
        public float MinStartSize = 1;
        public float MaxStartSize = 1;
        public float MinEndSize = 2;
        public float MaxEndSize = 2;
    }
}
