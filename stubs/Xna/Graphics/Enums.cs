// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): the enums the code names, no rendering.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// These enums declare only some of XNA's members (ClearOptions has no Stencil, CullMode no
    /// None), so code naming the others will not compile against them.
    /// </summary>
    public enum SpriteBlendMode
    {
        AlphaBlend = 1
    }

    public enum SpriteSortMode
    {
        Deferred,
        Immediate
    }

    public enum SaveStateMode
    {
        None,
        SaveState
    }

    public enum SpriteEffects
    {
        None = 0
    }

    [Flags]
    public enum ClearOptions
    {
        Target = 1,
        DepthBuffer = 2
    }

    public enum PrimitiveType
    {
        PointList = 1,
        LineList = 2,
        LineStrip = 3,
        TriangleList = 4,
        TriangleStrip = 5
    }

    public enum Blend
    {
        Zero = 1,
        One = 2,
        SourceAlpha = 5,
        InverseSourceAlpha = 6
    }

    public enum CullMode
    {
        CullClockwiseFace = 2,
        CullCounterClockwiseFace = 3
    }

    public enum SurfaceFormat
    {
        Color = 1,
        Single = 17
    }

    public enum TextureAddressMode
    {
        Wrap = 1
    }

    public enum TextureUsage
    {
        None = 0
    }

    public enum BufferUsage
    {
        None = 0,
        WriteOnly = 8
    }

    public enum IndexElementSize
    {
        SixteenBits = 0,
        ThirtyTwoBits = 1
    }

    public enum VertexElementFormat
    {
        Single = 0,
        Vector2 = 1,
        Vector3 = 2,
        Color = 4
    }

    public enum VertexElementMethod
    {
        Default = 0
    }

    public enum VertexElementUsage
    {
        Position = 0,
        Normal = 3,
        PointSize = 4,
        TextureCoordinate = 5,
        Color = 10
    }
}
