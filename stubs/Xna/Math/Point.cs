// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Point.
namespace Microsoft.Xna.Framework
{
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
