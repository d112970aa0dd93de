/*
 * Draws debug wireframes for XNA bounding volumes in red: a box as 12 line segments between its 8
 * corners, and a sphere as three unit circles rotated onto the three axis planes, scaled by the
 * radius and moved to the center. Each method lazily creates its own BasicEffect and reads view
 * and projection from the Camera service on every call, so Engine.GraphicsDevice and a registered
 * Camera must exist before the first draw. All arrays, buffers and effects are static and shared
 * by every call; the sphere's vertex and index buffers are rebuilt on each call, with the previous
 * ones disposed first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// Hit both BoundingBox & BoundingSphere
    /// and draw them.
    /// </summary>
    public static class DrawBoundingBoxes
    {
        /// <summary>
        /// Scratch array refilled by DrawBoundingBox on every call, one entry per corner in the
        /// order BoundingBox.GetCorners returns them.
        /// </summary>
        private static VertexPositionColor[] vertices =
            new VertexPositionColor[8];

        /// <summary>
        /// Index pairs, one per edge, 24 indices making 12 lines: the first four pairs loop corners
        /// 0-3, the next four join each of those to its matching corner 4-7, and the last four loop
        /// corners 4-7.
        /// </summary>
        private static int[] indices =
            new int[] { 
                        0, 1,
                        1, 2,
                        2, 3,
                        3, 0,
                        0, 4,
                        1, 5,
                        2, 6,
                        3, 7,
                        4, 5,
                        5, 6,
                        6, 7,
                        7, 4
                        };

        #region Private Static Varables
        /// <summary>
        /// Segments per circle; the angle step becomes 2π/32, about 11.25 degrees.
        /// </summary>
        private const int CIRCLE_NUM_POINTS = 32;
        /// <summary>
        /// Created on the first DrawBoundingBox call and kept for all later calls.
        /// </summary>
        private static BasicEffect boxEffect;
        /// <summary>
        /// Replaced on every DrawBoundingSphere call, with the old buffer disposed first.
        /// </summary>
        private static IndexBuffer indexBuffer;
        private static VertexBuffer vertexBuffer;
        /// <summary>
        /// Entry 0 is a center vertex that the index list never references; entries 1 to 32 are the
        /// rim.
        /// </summary>
        private static VertexPositionColor[] sphereVertices;
        private static short[] sphereIndices;
        private static BasicEffect sphereEffect;
        #endregion

        /// <summary>
        /// Draw a bounding Box.
        /// Default color is Red.
        /// </summary>
        /// <param name="box"></param>
        public static void DrawBoundingBox(BoundingBox box)
        {

            // Vertex colors are enabled so the per-vertex red shows; lighting is off because
            // VertexPositionColor carries no normals.
            if (boxEffect == null)
            {
                boxEffect = new BasicEffect(Engine.GraphicsDevice, null);
                boxEffect.VertexColorEnabled = true;
                boxEffect.LightingEnabled = false;
            }

            /*
             * A BoundingBox has 8 corners. Call BoundingBox.GetCorners().
             * GetCorners return a Vector3[8]
             * Attach the color to each corner.
             *
             */
            Vector3[] corners = box.GetCorners();
            for (int i = 0; i < 8; i++)
            {
                vertices[i].Position = corners[i];
                vertices[i].Color = Color.Red;
            }

            /*
             * Now we have data to draw the box through a series of 
             * lines.
             */
            boxEffect.View = Engine.Services.GetService<Camera>().ViewMatrix;
            // Matrices are read fresh on each draw, so the wireframe follows camera movement.
            boxEffect.Projection = Engine.Services.GetService<Camera>().ProjectionMatrix;

            boxEffect.Begin();

            for (int i = 0; i < boxEffect.CurrentTechnique.Passes.Count; i++)
            {

                boxEffect.CurrentTechnique.Passes[i].Begin();
                // Note Vertex Declaration Disposed
                using (VertexDeclaration vd = new VertexDeclaration(Engine.GraphicsDevice,
                    VertexPositionColor.VertexElements))
                {
                    Engine.GraphicsDevice.VertexDeclaration = vd;

                    // Draws straight from the user arrays with no buffers: 24 indices / 2 = 12
                    // LineList primitives.
                    Engine.GraphicsDevice.DrawUserIndexedPrimitives
                        <VertexPositionColor>(
                        PrimitiveType.LineList,
                        vertices, 0, 8,
                        indices, 0, indices.Length / 2);
                }
                boxEffect.CurrentTechnique.Passes[i].End();
            }
            boxEffect.End();
        }

        /// <summary>
        /// Draw a Sphere with Red on a Z-Axis.
        /// </summary>
        /// <param name="sphere"></param>
        public static void DrawBoundingSphere(BoundingSphere sphere)
        {

            double angle;
            float x, y;
            Vector3 thePoint = new Vector3();

            // 2π / 32 ≈ 0.196 radians between rim points.
            angle = (Math.PI * 2) / CIRCLE_NUM_POINTS;
            // 33 vertices: the center plus 32 rim points.
            sphereVertices = new VertexPositionColor[CIRCLE_NUM_POINTS + 1];

            // Center Vertex (Add one for Center)
            sphereVertices[0] = new VertexPositionColor(Vector3.Zero, Color.Red);

            //Collect Data.
            //Skip since the Center Vertex is already initialized
            for (int i = 1; i <= CIRCLE_NUM_POINTS; i++)
            {
                // Sine gives x and cosine gives y, rounded to 4 places so values like cos(π/2)
                // land on exactly 0: i = 8 gives (1, 0), and i = 32 gives angle 2π, i.e. (0, 1).
                // This is a unit circle in the XY plane; scale sets the real radius.
                x = (float)
                    Math.Round(Math.Sin(angle * i), 4);
                y = (float)
                    Math.Round(Math.Cos(angle * i), 4);
                thePoint = new Vector3(x, y, 0);

                sphereVertices[i] = new
                     VertexPositionColor(thePoint, Color.Red);
            }

            // Post the data to our Vertex Buffer, disposing the one of the previous call
            if (vertexBuffer != null)
                vertexBuffer.Dispose();
            // Byte size is 33 vertices times the size of one VertexPositionColor.
            vertexBuffer = new VertexBuffer(Engine.GraphicsDevice,
                VertexPositionColor.SizeInBytes * sphereVertices.Length,
                BufferUsage.None);

            vertexBuffer.SetData<VertexPositionColor>(sphereVertices);
            //End Vertex Data

            //Collect Index Data
            sphereIndices = new short[CIRCLE_NUM_POINTS + 1];

            // Rim indices 1..32 in order, plus a final 1, give 33 indices and 32 LineStrip
            // segments forming a closed loop.
            for (int i = 0; i < CIRCLE_NUM_POINTS; i++)
            {
                sphereIndices[i] = (short)(i + 1);
            }
            //Close the circle in.
            sphereIndices[CIRCLE_NUM_POINTS] = 1;

            // Post the data to our Index Buffer, disposing the one of the previous call
            if (indexBuffer != null)
                indexBuffer.Dispose();
            // 16-bit index size matches the short array: 2 × 33 = 66 bytes.
            indexBuffer = new IndexBuffer(Engine.GraphicsDevice,
                sizeof(short) * sphereIndices.Length,
                BufferUsage.None, IndexElementSize.SixteenBits);
            indexBuffer.SetData<short>(sphereIndices);

            //END Index

            //Begin Draw
            Matrix scale, translation, rotateY, rotateX;
            int numEffectPasses;

            // XNA uses row vectors, so products apply left to right: any rotation first, then
            // scaling to the radius, then moving to the center.
            scale = Matrix.CreateScale(sphere.Radius);
            translation = Matrix.CreateTranslation(sphere.Center);
            // A 90° turn about Y moves the XY circle into the YZ plane; the 90° turn about X below
            // moves it into the XZ plane.
            rotateY = Matrix.CreateRotationY(
                MathHelper.ToRadians(90));
            rotateX = Matrix.CreateRotationX(
                MathHelper.ToRadians(90));


            if (sphereEffect == null)
            {
                sphereEffect = new BasicEffect(Engine.GraphicsDevice, null);
                sphereEffect.VertexColorEnabled = true;
                sphereEffect.LightingEnabled = false;
            }

            sphereEffect.View =
                Engine.Services.GetService<Camera>().ViewMatrix;
            sphereEffect.Projection =
                Engine.Services.GetService<Camera>().ProjectionMatrix;

            sphereEffect.Begin();

            numEffectPasses = sphereEffect.CurrentTechnique.Passes.Count;

            for (int i = 0; i < numEffectPasses; i++)
            {

                sphereEffect.CurrentTechnique.Passes[i].Begin();

                using (VertexDeclaration vd = new VertexDeclaration(Engine.GraphicsDevice,
                                                VertexPositionColor.VertexElements))
                {
                    Engine.GraphicsDevice.VertexDeclaration = vd;

                    //Draw Z-axis
                    Engine.GraphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, VertexPositionColor.SizeInBytes);
                    Engine.GraphicsDevice.Indices = indexBuffer;

                    // World is changed after the pass has begun, so CommitChanges is needed for
                    // the device to see it before drawing.
                    sphereEffect.World = scale * translation;
                    sphereEffect.CommitChanges();

                    // numVertices counts all 33 vertices including the unused center; 32
                    // primitives consume the 33 indices.
                    Engine.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.LineStrip, 0, 0,
                    sphereVertices.Length, 0, CIRCLE_NUM_POINTS);

                    //Draw X-axis
                    sphereEffect.World = rotateY * scale * translation;
                    sphereEffect.CommitChanges();

                    Engine.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.LineStrip, 0, 0,
                    sphereVertices.Length, 0, CIRCLE_NUM_POINTS);

                    //Draw Y-axis
                    sphereEffect.World = rotateX * scale * translation;
                    sphereEffect.CommitChanges();

                    Engine.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.LineStrip, 0, 0,
                    sphereVertices.Length, 0, CIRCLE_NUM_POINTS);
                }

                sphereEffect.CurrentTechnique.Passes[i].End();
            }

            sphereEffect.End();
        }
    }
}
