// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): GraphicsDevice and its state objects, kept as plain values, no rendering.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class GraphicsDevice
    {
        private Viewport viewport;
        private PresentationParameters presentationParameters = new PresentationParameters();
        private DisplayMode displayMode = new DisplayMode();
        private RenderState renderState = new RenderState();
        private SamplerStateCollection samplerStates = new SamplerStateCollection();
        private ClipPlaneCollection clipPlanes = new ClipPlaneCollection();
        private VertexStreamCollection vertices = new VertexStreamCollection();

        /// <summary>
        /// A 1280x720 device, as GraphicsDeviceManager creates it.
        /// </summary>
        internal GraphicsDevice()
        {
            viewport.Width = 1280;
            viewport.Height = 720;
            viewport.MaxDepth = 1f;
            presentationParameters.BackBufferWidth = 1280;
            presentationParameters.BackBufferHeight = 720;
        }

        public Viewport Viewport
        {
            get { return viewport; }
            set { viewport = value; }
        }

        public PresentationParameters PresentationParameters
        {
            get { return presentationParameters; }
        }

        public DisplayMode DisplayMode
        {
            get { return displayMode; }
        }

        public RenderState RenderState
        {
            get { return renderState; }
        }

        public SamplerStateCollection SamplerStates
        {
            get { return samplerStates; }
        }

        public ClipPlaneCollection ClipPlanes
        {
            get { return clipPlanes; }
        }

        public VertexStreamCollection Vertices
        {
            get { return vertices; }
        }

        public VertexDeclaration VertexDeclaration { get; set; }

        public IndexBuffer Indices { get; set; }

        /// <summary>
        /// Clears nothing here, where XNA fills the render target with the color.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        /// <summary>
        /// The index and target are ignored here; in XNA this sends later drawing to the target, or
        /// back to the back buffer when given null.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
        }

        /// <summary>
        /// Like the other draw calls below, this draws nothing and checks none of its arguments,
        /// where XNA renders the primitives on the device.
        /// </summary>
        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }

        public int BackBufferHeight { get; set; }
    }

    public class DisplayMode
    {
        /// <summary>
        /// Always Color here; XNA reports the display's actual format.
        /// </summary>
        public SurfaceFormat Format
        {
            get { return SurfaceFormat.Color; }
        }
    }

    /// <summary>
    /// Holds what the code writes, starting from XNA's defaults.
    /// </summary>
    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }

        public bool AlphaTestEnable { get; set; }

        public CullMode CullMode { get; set; } = CullMode.CullCounterClockwiseFace;

        public bool DepthBufferEnable { get; set; } = true;

        public bool DepthBufferWriteEnable { get; set; } = true;

        public Blend SourceBlend { get; set; } = Blend.One;

        public Blend DestinationBlend { get; set; } = Blend.Zero;

        public bool PointSpriteEnable { get; set; }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; } = TextureAddressMode.Wrap;

        public TextureAddressMode AddressV { get; set; } = TextureAddressMode.Wrap;
    }

    public class SamplerStateCollection
    {
        private readonly SamplerState[] states = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < states.Length; i++)
                states[i] = new SamplerState();
        }

        public SamplerState this[int index]
        {
            get { return states[index]; }
        }
    }

    public class ClipPlane
    {
        public bool IsEnabled { get; set; }

        public Plane Plane { get; set; }
    }

    public class ClipPlaneCollection
    {
        private readonly ClipPlane[] planes = new ClipPlane[6];

        internal ClipPlaneCollection()
        {
            for (int i = 0; i < planes.Length; i++)
                planes[i] = new ClipPlane();
        }

        public ClipPlane this[int index]
        {
            get { return planes[index]; }
        }
    }

    public class VertexStream
    {
        /// <summary>
        /// Ignores its arguments; XNA binds the buffer as this stream's vertex source.
        /// </summary>
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride)
        {
        }
    }

    public class VertexStreamCollection
    {
        private readonly VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < streams.Length; i++)
                streams[i] = new VertexStream();
        }

        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }
}
