using System;
using Microsoft.Xna.Framework;

namespace ValdaLor
{
    /// <summary>
    /// Looks from Position at LookAt. The games register one as a service, and the engine's
    /// drawing code takes its View and Projection from there.
    /// </summary>
    public class Camera : Component
    {
        Vector3 position;
        Vector3 lookAt;
        Vector3 upVector = Vector3.Up;
        Matrix rotation = Matrix.Identity;

        public Camera()
        {
            SetUp(Vector3.Zero, Vector3.Forward);
        }

        public Camera(GameScreen parent)
            : base(parent)
        {
            SetUp(Vector3.Zero, Vector3.Forward);
        }

        public Camera(Vector3 position, Vector3 lookAt)
        {
            SetUp(position, lookAt);
        }

        private void SetUp(Vector3 position, Vector3 lookAt)
        {
            this.position = position;
            this.lookAt = lookAt;
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 LookAt
        {
            get { return lookAt; }
            set { lookAt = value; }
        }

        public Vector3 UpVector
        {
            get { return upVector; }
            set { upVector = value; }
        }

        public Matrix Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        /// <summary>
        /// Built from Position, LookAt and UpVector on each read, so it never lags a move.
        /// </summary>
        public Matrix ViewMatrix
        {
            get { return Matrix.CreateLookAt(position, lookAt, upVector); }
        }

        /// <summary>
        /// A 45 degree perspective for the viewport's aspect ratio, from 0.1 to 10000 units.
        /// </summary>
        public Matrix ProjectionMatrix
        {
            get { return Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Engine.GraphicsDevice.Viewport.AspectRatio, 0.1f, 10000f); }
        }

        /// <summary>
        /// The camera's own world transform: Rotation, then a move to Position.
        /// </summary>
        public Matrix World
        {
            get { return rotation * Matrix.CreateTranslation(position); }
        }
    }
}
