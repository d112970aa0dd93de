using System;
using Microsoft.Xna.Framework;

namespace ValdaLor
{
    /// <summary>
    /// Screen projection and collision tests.
    /// </summary>
    public static class ValdaLorUtilities
    {
        /// <summary>
        /// The pixel the Camera service shows the world point at.
        /// </summary>
        public static Vector2 Convert3DTo2D(Vector3 position)
        {
            Camera camera = Engine.Services.GetService<Camera>();
            Vector3 screen = Engine.GraphicsDevice.Viewport.Project(position, camera.ProjectionMatrix, camera.ViewMatrix, Matrix.Identity);
            return new Vector2(screen.X, screen.Y);
        }

        /// <summary>
        /// True when the boxes overlap or touch.
        /// </summary>
        public static bool TestCollisionBoundingBoxes(BoundingBox box1, BoundingBox box2)
        {
            return box1.Intersects(box2);
        }

        public static bool TestCollision(GameObject object1, GameObject object2)
        {
            return TestCollisionBoundingBoxes(object1.BoundingBox, object2.BoundingBox);
        }
    }
}
