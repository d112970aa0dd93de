// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): graphics resources and textures, sizes and a texture's pixels, no rendering.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        private GraphicsDevice graphicsDevice;
        private bool isDisposed;

        internal GraphicsResource(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
        }

        /// <summary>
        /// The asset name when loaded through ContentManager; null for resources the code creates.
        /// </summary>
        public string Name { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }

    public abstract class Texture : GraphicsResource
    {
        internal Texture(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }
    }

    public class Texture2D : Texture
    {
        private int width;
        private int height;
        private byte[] pixels;

        /// <summary>
        /// The blank 64x64 placeholder ContentManager loads.
        /// </summary>
        internal Texture2D()
            : this(null, 64, 64)
        {
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : base(graphicsDevice)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : this(graphicsDevice, width, height)
        {
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// Keeps a copy of the pixels for GetData.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
            if (data == null)
                throw new ArgumentNullException("data");
            pixels = MemoryMarshal.AsBytes(data.AsSpan()).ToArray();
        }

        /// <summary>
        /// Fills data with the pixels last set; a texture never set (a blank placeholder) reads as zeros.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            if (data == null)
                throw new ArgumentNullException("data");
            Span<byte> target = MemoryMarshal.AsBytes(data.AsSpan());
            target.Clear();
            if (pixels != null)
                pixels.AsSpan(0, Math.Min(pixels.Length, target.Length)).CopyTo(target);
        }
    }

    public class TextureCube : Texture
    {
        internal TextureCube()
            : base(null)
        {
        }
    }

    public class RenderTarget2D : GraphicsResource
    {
        private int width;
        private int height;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// A blank, unnamed texture of the target's size.
        /// </summary>
        public Texture2D GetTexture()
        {
            return new Texture2D(GraphicsDevice, width, height);
        }
    }
}
