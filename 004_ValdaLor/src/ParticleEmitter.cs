/*
 * Turns the movement of a point into a steady stream of particles for a ParticleSystem. The timed
 * Update spreads emissions evenly along the path since the last call and carries unspent time into
 * the next call, so the rate holds across uneven frame times.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ValdaLor
{
    public class ParticleEmitter : IDisposable
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector3 previousPosition;


        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond,
            Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // A rate of zero gives an infinite interval, so the timed Update never emits.
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            this.previousPosition = initialPosition;
        }


        float timeLeftOver;


        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (dt > 0)
            {
                Vector3 velocity = (newPosition - previousPosition) / dt;

                // Worked case: at 4 particles per second (interval 0.25), with 0.125 s left over
                // and dt = 0.5, timeToSpend is 0.625. Two particles are added, at mu 0.25 and 0.75
                // of the path, and 0.125 s carries over. All particles in one call share the
                // frame's average velocity.
                float timeToSpend = timeLeftOver + dt;
                float currentTime = -timeLeftOver;

                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    float mu = currentTime / dt;

                    Vector3 position = Vector3.Lerp(previousPosition, newPosition, mu);

                    particleSystem.AddParticle(position, velocity);
                }

                timeLeftOver = timeToSpend;
            }

            previousPosition = newPosition;
        }

        /// <summary>
        /// Adds one particle directly, without touching timeLeftOver or previousPosition.
        /// </summary>
        public void Update(Vector3 newPosition, Vector3 direction)
        {
            particleSystem.AddParticle(newPosition, direction);
        }

        #region Dispose Methods
        /// <summary>
        /// Also disposes the particle system passed to the constructor.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose all our unmanaged memory usage.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                //Dispose managed resources.
                if (disposing)
                {
                    //Clean up any resources being used
                    particleSystem.Dispose();
                }
            }
        }
        #endregion
    }
}
