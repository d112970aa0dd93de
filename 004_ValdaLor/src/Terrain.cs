/*
 * Builds a textured height-field mesh from a height-map texture and draws it with BasicEffect,
 * using the view and projection of the Camera taken from the engine services. The constructor
 * reads every pixel once, fills a vertex array and a snaking index list, and uploads both to GPU
 * buffers. The vertex array is kept, so GetHeightAt answers height queries without reading the
 * texture again. Utilities.TerrainInfo holds one terrain in a static field.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// A grid of one vertex per height-map pixel: pixel (x, y) stands at (x, height, -y), its height
    /// the pixel's red value times HeightScale, drawn as one triangle strip that snakes row by row.
    /// </summary>
    public class Terrain : Component, I3DComponent
    {
        Texture2D heightMap;
        Texture2D texture;
        VertexPositionNormalTexture[] vertices;
        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;
        VertexDeclaration myVertexDeclaration;
        BasicEffect effect;
        /// <summary>
        /// A red value of 255 gives a height of 25.5 units, and 0 gives 0.
        /// </summary>
        const float HeightScale = 0.1f;

        public Terrain(Texture2D heightMap, Texture2D texture, GameScreen parent)
            : base(parent)
        {
            this.heightMap = heightMap;
            this.texture = texture;
            int width = heightMap.Width;
            int height = heightMap.Height;

            // GetData fills the array row by row, so pixel (x, y) sits at index x + y * width, the
            // same index its vertex gets.
            Color[] pixels = new Color[width * height];
            heightMap.GetData(pixels);
            vertices = new VertexPositionNormalTexture[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    vertices[x + y * width].Position = new Vector3(x, pixels[x + y * width].R * HeightScale, -y);
                    vertices[x + y * width].Normal = Vector3.Up;
                    // U and V start at 0 and stop one texel short of 1; a width of 4 gives u
                    // values of 0, 0.25, 0.5 and 0.75.
                    vertices[x + y * width].TextureCoordinate = new Vector2((float)x / width, (float)y / height);
                }
            }

            // Each of the height - 1 pairs of rows adds two indices per column, so a 4 by 3 map
            // needs 4 * 2 * 2 = 16 indices.
            int[] indices = new int[width * 2 * (height - 1)];
            int i = 0;
            for (int y = 0; y < height - 1; y++)
            {
                for (int step = 0; step < width; step++)
                {
                    // Even rows run left to right, odd rows back, so the strip never jumps.
                    int x = (y % 2 == 0) ? step : width - 1 - step;
                    // Each step pairs a vertex with the one directly below it in the next row,
                    // which gives the strip its two-row zigzag.
                    indices[i++] = x + y * width;
                    indices[i++] = x + (y + 1) * width;
                }
            }

            GraphicsDevice device = Engine.GraphicsDevice;
            vertexBuffer = new VertexBuffer(device, vertices.Length * VertexPositionNormalTexture.SizeInBytes, BufferUsage.WriteOnly);
            vertexBuffer.SetData(vertices);
            indexBuffer = new IndexBuffer(device, indices.Length * sizeof(int), BufferUsage.WriteOnly, IndexElementSize.ThirtyTwoBits);
            indexBuffer.SetData(indices);
            myVertexDeclaration = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);
            effect = new BasicEffect(device, null);
        }

        public Texture2D HeightMap
        {
            get { return heightMap; }
        }

        public Texture2D Texture
        {
            get { return texture; }
        }

        public VertexBuffer VertexBuffer
        {
            get { return vertexBuffer; }
        }

        public IndexBuffer IndexBuffer
        {
            get { return indexBuffer; }
        }

        public VertexDeclaration MyVertexDeclaration
        {
            get { return myVertexDeclaration; }
        }

        /// <summary>
        /// The height of the vertex nearest to (x, z); points off the map take the nearest edge.
        /// </summary>
        public float GetHeightAt(float x, float z)
        {
            // Rounding picks the nearest grid point, and rows run along -z, so z is negated: (2.6,
            // -1.4) gives column 3, row 1. The clamps keep both indices inside the map.
            int column = (int)MathHelper.Clamp((float)Math.Round(x), 0, heightMap.Width - 1);
            int row = (int)MathHelper.Clamp((float)Math.Round(-z), 0, heightMap.Height - 1);
            return vertices[column + row * heightMap.Width].Position.Y;
        }

        public override void Draw()
        {
            // The camera is fetched on every draw, so it follows whatever Camera the services hold
            // at that moment.
            Camera camera = Engine.Services.GetService<Camera>();
            GraphicsDevice device = Engine.GraphicsDevice;
            effect.World = Matrix.Identity;
            effect.View = camera.ViewMatrix;
            effect.Projection = camera.ProjectionMatrix;
            effect.Texture = texture;
            effect.TextureEnabled = true;

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.VertexDeclaration = myVertexDeclaration;
                device.Vertices[0].SetSource(vertexBuffer, 0, VertexPositionNormalTexture.SizeInBytes);
                device.Indices = indexBuffer;
                // A strip of n indices draws n - 2 triangles, so 16 indices give 14. At each turn
                // between rows the end vertex repeats, which makes the two triangles there
                // zero-area.
                device.DrawIndexedPrimitives(PrimitiveType.TriangleStrip, 0, 0, vertices.Length, 0, heightMap.Width * 2 * (heightMap.Height - 1) - 2);
                pass.End();
            }
            effect.End();
        }
    }

    public static class Utilities
    {
        /// <summary>
        /// The terrain BasicFreeMovement keeps objects with MoveOnTerrain on.
        /// </summary>
        public static Terrain TerrainInfo;
    }
}
