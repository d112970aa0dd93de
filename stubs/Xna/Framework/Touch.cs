// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input.Touch): the namespace only, no touch panel exists here.
namespace Microsoft.Xna.Framework.Input.Touch
{
    public static class TouchPanel
    {
    }
}
