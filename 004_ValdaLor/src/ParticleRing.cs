#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ValdaLor
{
    /// <summary>
    ///     Particle Ring : Work as a particle emitter outsite GPU. So, calculation occurs on CPU.
    ///     Create ring in particle effect.
    /// </summary>
    public class ParticleRing : Component, I3DComponent
    {
        #region Vertex Declaration

        /// <summary>
        ///     A structure to define vertex of type position, color, point size and normal.
        /// </summary>
        public struct VertexPointSprite
        {
            public Vector3 Position;
            public float PointSize;
            public Color Color;
            public Vector3 Normal;

            public VertexPointSprite(Vector3 Position, Color Color, float PointSize, Vector3 Normal)
            {
                this.Position = Position;
                this.Color = Color;
                this.PointSize = PointSize;
                this.Normal = Normal;
            }

            /// <summary>
            /// Position (12 bytes) + point size (4) + color (4) puts the Normal at offset 20, so the
            /// stride is 32 bytes (12 + 4 + 4 + 12), the size of the struct.
            /// </summary>
            public static int SizeInBytes = (3 * 4) + 4 + 4 + (3 * 4);
            public static VertexElement[] VertexElements = new VertexElement[]
            {
                    new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                    new VertexElement(0, sizeof(float) * 3, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.PointSize, 0),
                    new VertexElement(0, sizeof(float) * 4, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
                    new VertexElement(0, sizeof(float) * 5, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            };
        }

        /// <summary>
        /// Indexed the same way as points: entry i is the vertex of particle i whether it is alive
        /// or not.
        /// </summary>
        public VertexPointSprite[] originalVertices = null;
        /// <summary>
        /// Only the live particles, packed in index order; rebuilt from originalVertices on every
        /// CalculateDrawVertices call.
        /// </summary>
        public VertexPointSprite[] drawVertices = null;
        VertexDeclaration vertexDeclaration;

        Color particlesColor = Color.Red;
        bool randomColorOn = false;

        #endregion

        #region Fields

        // Effect used to draw the particles
        Effect effect;

        // Origin boundary given at construction
        Vector3 minOriginPosition;
        Vector3 maxOriginPosition;

        // State of every particle
        OneParticle[] points;
        int totalNumberOfPoints;
        int totalNumberOfLivePoints;

        // Size of particle
        float minParticleSize = 2;
        float maxParticleSize = 8;

        // Liftime of particle
        int minLifeTime = 2;
        int maxLifeTime = 10;

        // Velocity Of Particle.
        float minParticleVelocity = -0.005f;
        float maxParticleVelocity = 0.005f;

        // Acceleration Of Particle. Not yet in use
        float particlesAcceleration = 0f;

        // External Force of particle. Not yet in use
        float particlesExternalForce = 0f;

        // Particle Movement
        bool particleMoveOn = true;

        // Skip dead particle or reuse.
        bool setParticlesAgain = false;

        // Minimum and maximum direction of particle where it will be fire.
        Vector3 minParticlesDirection;
        Vector3 maxParticlesDirection;
        /// <summary>
        /// Scratch value reused per particle in UpdatePositionColor: the offset from center, so
        /// particles move radially.
        /// </summary>
        Vector3 particlesDirection;

        /// <summary>
        /// For Ring Creation.
        /// </summary>

        // Width of Ring
        float ringWidth = 1;

        /// <summary>
        /// Advanced by rotationIncr on every GetRandomCirclePoint call, so successive spawns walk
        /// around the ring instead of landing at random angles.
        /// </summary>
        float rotationAngle = 0;
        float rotationIncr = 0.01f;
        RotationAxis rotateAroundAxis = RotationAxis.AxisZ;
        Vector3 position = Vector3.Zero;
        Matrix rotation = Matrix.Identity;
        /// <summary>
        /// Z is -1 by default; this is only stored and returned by Scale, nothing here reads it for
        /// drawing.
        /// </summary>
        Vector3 scale = new Vector3(1.0f, 1.0f, -1.0f);
        BoundingBox boundingBox = new BoundingBox(new Vector3(-1, -1, -1), new Vector3(1, 1, 1));

        // Next, both for deal with boundary. Particle only releases within this 2.
        Vector3 minPosition;
        Vector3 maxPosition;

        #endregion

        #region Properties

        // Returns particles which are in live.
        public int TotalNumberOfLivePoints
        {
            get { return totalNumberOfLivePoints; }
        }

        //  How many points to be activated at a time.
        int pointsToActiveOnce;
        public int PointsToActivateOnce
        {
            get { return pointsToActiveOnce; }
            set { pointsToActiveOnce = value; }
        }

        //  Setters and getters of particles' color and randomColorOn. randomColorOn is for random color of particle.
        public Color ParticlesColor
        {
            get { return particlesColor; }
            set { particlesColor = value; }
        }
        public bool RandomColorOn
        {
            get { return randomColorOn; }
            set { randomColorOn = value; }
        }

        // Setter and getter of velocity.
        public float MinParticlesVelocity
        {
            get { return minParticleVelocity; }
            set { minParticleVelocity = value; }
        }
        public float MaxParticlesVelocity
        {
            get { return maxParticleVelocity; }
            set { maxParticleVelocity = value; }
        }

        // Setter and getter of acceleration ans externar force. Not in use.
        public float ParticlesAcceleration
        {
            get { return particlesAcceleration; }
            set { particlesAcceleration = value; }
        }
        public float ParticlesExternalForce
        {
            get { return particlesExternalForce; }
            set { particlesExternalForce = value; }
        }

        // Setter and getter of reAlive.
        public bool SetParticlesAgain
        {
            get { return setParticlesAgain; }
            set { setParticlesAgain = value; }
        }

        // Setter and getter for particle movement
        public bool ParticleMoveOn
        {
            get { return particleMoveOn; }
            set { particleMoveOn = value; }
        }

        // Setter and getter for ring rotation
        public RotationAxis RotateAroundAxis
        {
            get { return rotateAroundAxis; }
            set { rotateAroundAxis = value; }
        }

        #endregion

        // center of ring
        Vector3 center;
        public Vector3 Center
        {
            get { return center; }
            set { center = value; }
        }

        // outer point of ring. Basically, where the ring is using in our case.
        Vector3 outerPoint;
        public Vector3 PointOnCircle
        {
            get { return outerPoint; }
            set { outerPoint = value; }
        }

        // radius of ring
        float radius;

        // ring point thickness
        public float RingWidth
        {
            get { return ringWidth; }
            set { ringWidth = value; }
        }

        public virtual Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Converted through Rotation, so setting this replaces the whole rotation matrix.
        /// </summary>
        public virtual Vector3 EulerRotation
        {
            get { return MathUtil.MatrixToVector3(Rotation); }
            set { Rotation = MathUtil.Vector3ToMatrix(value); }
        }

        public virtual Matrix Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public virtual Vector3 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public virtual BoundingBox BoundingBox
        {
            get { return boundingBox; }
        }

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ParticleRing(Effect particleEffect, int totalPoints, Vector3 minOriginPosition, Vector3 maxOriginPosition, GameScreen Parent
            ) : base(Parent)
        {
            effect = particleEffect;
            totalNumberOfPoints = totalPoints;


            this.minOriginPosition = minOriginPosition;
            this.maxOriginPosition = maxOriginPosition;

            // Built once here from the static element list; needs Engine.GraphicsDevice to exist
            // before any ring is constructed.
            vertexDeclaration = new VertexDeclaration(Engine.GraphicsDevice, VertexPointSprite.VertexElements);

            // Center and PointOnCircle are still zero at this point, so the initial particles get
            // radius 0 plus width jitter; all start dead and are repositioned by
            // ReCreateNewParticle when activated.
            SetUpAllPoints();
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Set boundary.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetBoundaryPoints(Vector3 min, Vector3 max)
        {
            minPosition = min;
            maxPosition = max;
        }

        /// <summary>
        /// Set particles direction.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetParticlesDirection(Vector3 min, Vector3 max)
        {
            minParticlesDirection = min;
            maxParticlesDirection = max;
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Creates array of particle.
        /// </summary>

        private void SetUpAllPoints()
        {
            points = new OneParticle[totalNumberOfPoints];
            originalVertices = new VertexPointSprite[totalNumberOfPoints];

            // The position argument is ignored by CreateNewParticle, which calls
            // GetRandomCirclePoint itself, so each loop step advances rotationAngle twice.
            for (int i = 0; i < totalNumberOfPoints; i++)
            {
                CreateNewParticle(i, GetRandomCirclePoint());
            }

            CalculateDrawVertices();
        }

        /// <summary>
        /// Updates ring which moving point by point around circle axis.
        /// </summary>
        /// <returns>Get circle point in circle ring</returns>
        public Vector3 GetRandomCirclePoint()
        {
            // Starting from outerPoint keeps the coordinate along the rotation axis, e.g. Z for
            // AxisZ, equal to that of outerPoint.
            Vector3 point = outerPoint;

            // Calculate radius from two points : center and outer given point. 
            radius = Vector3.Distance(center, outerPoint);

            // Add ring width to balance from inner and outer distance of circle.
            radius = radius + MathHelper.Lerp(-ringWidth / 2, ringWidth / 2, RandomVarClass.GetRandomFloat());

            rotationAngle += rotationIncr;
            // Wraps near 2π; resetting to 0 instead of subtracting 6.28 drops the small overshoot.
            if (rotationAngle > 6.28f)
            {
                rotationAngle = 0;
            }

            if (rotateAroundAxis == RotationAxis.AxisZ)
            {
                point.X = center.X + radius * (float)Math.Cos(rotationAngle);
                point.Y = center.Y + radius * (float)Math.Sin(rotationAngle);
            }

            if (rotateAroundAxis == RotationAxis.AxisX)
            {
                point.Y = center.Y + radius * (float)Math.Cos(rotationAngle);
                point.Z = center.Z + radius * (float)Math.Sin(rotationAngle);
            }

            if (rotateAroundAxis == RotationAxis.AxisY)
            {
                point.X = center.X + radius * (float)Math.Cos(rotationAngle);
                point.Z = center.Z + radius * (float)Math.Sin(rotationAngle);
            }

            return point;
        }

        /// <summary>
        /// Setting the minimum and maximum point size of particle.
        /// </summary>
        public void SetParticleSize(float minSize, float maxSize)
        {
            this.minParticleSize = minSize;
            this.maxParticleSize = maxSize;
        }

        /// <summary>
        /// Setting the minimum and maximum lifetime of paricle.
        /// </summary>
        public void SetParticleLifeTime(int minTime, int maxTime)
        {
            this.minLifeTime = minTime;
            this.maxLifeTime = maxTime;
        }

        /// <summary>
        /// Overriding component update function.
        /// </summary>
        public override void Update()
        {
            // Whole seconds of total game time, so age and lifetime are measured in seconds since
            // the game started, not per-frame deltas.
            int time = (int)Engine.GameTime.TotalGameTime.TotalSeconds;

            effect.Parameters["World"].SetValue(Engine.Services.GetService<Camera>().World);
            effect.Parameters["View"].SetValue(Engine.Services.GetService<Camera>().ViewMatrix);
            effect.Parameters["Projection"].SetValue(Engine.Services.GetService<Camera>().ProjectionMatrix);

            // Draw vertices are built before ages and positions change this frame, so Draw shows
            // last frame's live set and the live count lags by one update.
            CalculateDrawVertices();

            UpdateAllPointsAge(time);
            if (particleMoveOn)
            {
                UpdatePositionColor();
            }

            // Reactivate all points.
            if (totalNumberOfLivePoints < totalNumberOfPoints)
            {
                ActivateParticles(pointsToActiveOnce);
            }
        }

        /// <summary>
        /// Updating position and color(if randomColorOnset as true).
        /// </summary>
        private void UpdatePositionColor()
        {
            for (int i = 0; i < totalNumberOfPoints; i++)
            {
                // Update particle only if it's alive.
                if (points[i].alive)
                {
                    // Direction is the offset from center, not a unit vector, so speed grows with
                    // distance: at 5 units out with velocity 0.005 a particle moves 0.025 per
                    // update.
                    particlesDirection = (originalVertices[i].Position - center);

                    // A negative lerp result moves the particle toward the center instead of
                    // outward.
                    originalVertices[i].Position += MathHelper.Lerp(minParticleVelocity, maxParticleVelocity, RandomVarClass.GetRandomFloat()) * particlesDirection;

                    //  Set color only randomColorOn is true. Otherwise original color set by user is being used.
                    if (randomColorOn)
                    {
                        originalVertices[i].Color = RandomVarClass.GetRandomColor();
                    }
                    else
                    {
                        originalVertices[i].Color = particlesColor;
                    }

                    // Calculation for setting boundary. Only particle within the boundary is updating(position and colors)
                    Vector3 particlePosition = originalVertices[i].Position;
                    particlePosition.X = MathHelper.Clamp(particlePosition.X, minPosition.X, maxPosition.X);
                    particlePosition.Y = MathHelper.Clamp(particlePosition.Y, minPosition.Y, maxPosition.Y);
                    particlePosition.Z = MathHelper.Clamp(particlePosition.Z, minPosition.Z, maxPosition.Z);

                    // Clamp returns the bound exactly when the position is at or past it, so an
                    // exact equality check is enough to detect leaving the box.
                    if (particlePosition.X == minPosition.X || particlePosition.X == maxPosition.X ||
                         particlePosition.Y == minPosition.Y || particlePosition.Y == maxPosition.Y ||
                         particlePosition.Z == minPosition.Z || particlePosition.Z == maxPosition.Z)
                    {
                        // The clamped position is not written back; the dead particle keeps its
                        // out-of-bounds position until it is recreated.
                        points[i].alive = false;
                        // stop particles only, not stop at all.
                        // For this, Set setParticlesAgain to false and reAlive also have to set false.
                        if (!setParticlesAgain)
                            points[i].reAlive = false;
                    }
                    else
                    {
                        originalVertices[i].Position = particlePosition;
                    }
                }
            }
        }

        /// <summary>
        /// Calculating vertices which is being used in drawing.
        /// </summary>
        private void CalculateDrawVertices()
        {
            int totalDrawVertices = 0;
            // totalDrawVertices hold live(alive) particle.
            for (int i = 0; i < totalNumberOfPoints; i++)
            {
                if (points[i].alive)
                {
                    totalDrawVertices++;
                }
            }

            // We need to allocate live particle not all the particle.
            drawVertices = new VertexPointSprite[totalDrawVertices];
            totalNumberOfLivePoints = totalDrawVertices;

            int index = 0;
            for (int i = 0; i < totalNumberOfPoints; i++)
            {
                if (points[i].alive)
                {
                    drawVertices[index] = originalVertices[i];
                    index++;
                }
            }
        }

        /// <summary>
        /// Creating a new particle with all required properties.
        /// </summary>
        private void CreateNewParticle(int index, Vector3 position)
        {
            points[index].alive = false;
            // The int cast truncates, so with the defaults 2 and 10 lifetimes run from 2 to 9 and
            // reach 10 only when the random value is exactly 1.
            points[index].lifeTime = (int)MathHelper.Lerp(minLifeTime, maxLifeTime, RandomVarClass.GetRandomFloat());
            points[index].age = 0;
            // Alive stays false here; particles first become visible through ActivateParticles.
            points[index].started = false;
            points[index].reAlive = true;

            originalVertices[index].Position = GetRandomCirclePoint();
            originalVertices[index].PointSize = MathHelper.Lerp(minParticleSize, maxParticleSize, RandomVarClass.GetRandomFloat());

            if (!randomColorOn)
            {
                originalVertices[index].Color = particlesColor;
            }
            else
            {
                originalVertices[index].Color = RandomVarClass.GetRandomColor();
            }

            originalVertices[index].Normal = new Vector3(0, 1, 0);
        }

        /// <summary>
        /// Re-Creating a new particle.
        /// </summary>
        private void ReCreateNewParticle(int index)
        {
            originalVertices[index].Position = GetRandomCirclePoint();
            originalVertices[index].PointSize = MathHelper.Lerp(minParticleSize, maxParticleSize, RandomVarClass.GetRandomFloat());

            if (!randomColorOn)
            {
                originalVertices[index].Color = particlesColor;
            }
            else
            {
                originalVertices[index].Color = RandomVarClass.GetRandomColor();
            }

            originalVertices[index].Normal = new Vector3(0, 1, 0);
        }

        /// <summary>
        /// Use of different kind of particle at runtime.
        /// </summary>
        public void ActivateParticles(int NumberOfParticles)
        {
            int activateParticles = 0;
            int ptIndex = 0;

            // Scans from index 0 every call. When the last index is reached without a candidate,
            // each further step counts as an activation, so the loop always ends after
            // NumberOfParticles steps.
            while (activateParticles < NumberOfParticles)
            {
                if (!points[ptIndex].alive && points[ptIndex].reAlive)
                {
                    ReCreateNewParticle(ptIndex);
                    points[ptIndex].alive = true;
                    points[ptIndex].started = true;
                    points[ptIndex].age = 0;
                    activateParticles++;
                    // At the last index the pointer stays put, and later iterations fall to the
                    // else branch because that particle is now alive.
                    if (ptIndex < totalNumberOfPoints - 1)
                        ptIndex++;
                }
                else
                {
                    if (ptIndex < totalNumberOfPoints - 1)
                    {
                        ptIndex++;
                    }
                    else
                    {
                        activateParticles++;
                    }
                }
            }
        }

        /// <summary>
        /// Updating time of components.
        /// </summary>
        private void UpdateAllPointsAge(int elapsedTime)
        {
            for (int i = 0; i < totalNumberOfPoints; i++)
            {
                if (points[i].alive)
                {
                    // Age holds the current game second, not a duration; deathTime is the
                    // absolute second the particle dies at.
                    points[i].age = elapsedTime;
                    // started is set only by ActivateParticles, so the death time is fixed on the
                    // first age update after activation.
                    if (points[i].started == true)
                    {
                        points[i].deathTime = points[i].age + points[i].lifeTime;
                        points[i].started = false;
                    }
                    // Strictly greater, so a particle lasts lifeTime + 1 whole seconds: one
                    // activated at second 10 with lifetime 3 dies at second 14.
                    if (points[i].age > points[i].deathTime)
                    {
                        points[i].alive = false;

                        if (!setParticlesAgain)
                            points[i].reAlive = false;
                    }
                }
            }
        }
        #endregion

        #region Struct

        /// <summary>
        ///  A structure for keeping light particle alive state, light paricle liftime.
        /// </summary>
        private struct OneParticle
        {
            /// <summary>
            /// reAlive decides whether ActivateParticles may revive a dead particle; it stays true
            /// only while setParticlesAgain is true.
            /// </summary>
            public bool alive, reAlive;
            public int age, lifeTime;
            public int deathTime;
            public bool started;
        }

        #endregion

        #region Annoying drawing part
        /// <summary>
        /// Overriding component draw function.
        /// </summary>
        public override void Draw()
        {
            // drawVertices is set in the constructor through SetUpAllPoints, so it is never null
            // here.
            if (drawVertices.Length > 0)
            {
                DrawParticles();
            }
        }

        /// <summary>
        /// Draw vertex element/ particle according to vertices
        /// </summary>
        private void DrawParticles()
        {
            // Apart from point alpha blending is optional. It will produce light(brightness) between 2 points. 
            Engine.GraphicsDevice.RenderState.PointSpriteEnable = true;
            Engine.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            // Additive blending (One, One): overlapping sprites add up and grow brighter, with no
            // need for depth sorting.
            Engine.GraphicsDevice.RenderState.SourceBlend = Blend.One;
            Engine.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            // Depth writes are off so sprites do not hide one another; they are turned back on
            // after drawing.
            Engine.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;

            Engine.GraphicsDevice.VertexDeclaration = vertexDeclaration;

            effect.Begin();/* This next drawing code is taken from the XNA Particle Sample (Ping Pong). 
           * I've only changed the vertex declaration from VertexPositionColor and made use of my drawVertices array */

            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
            {
                effect.CurrentTechnique.Passes[i].Begin();

                Engine.GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, drawVertices, 0, drawVertices.Length);

                effect.CurrentTechnique.Passes[i].End();
            }

            effect.End();

            // Restores the usual alpha blend settings and turns alpha blending off for whatever
            // draws next.
            Engine.GraphicsDevice.RenderState.PointSpriteEnable = false;
            Engine.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            Engine.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            Engine.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            Engine.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

        }
        #endregion


        #region Dispose


        /// <summary>
        /// Section 4.20: Disposing memory used in this component.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    vertexDeclaration.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
