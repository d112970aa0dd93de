// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Plane (Normal . p + D = 0).
namespace Microsoft.Xna.Framework
{
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector4 value)
        {
            Normal = new Vector3(value.X, value.Y, value.Z);
            D = value.W;
        }
    }
}
