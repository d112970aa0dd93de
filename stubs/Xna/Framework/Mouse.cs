// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input): the mouse, a device with a position and no buttons pressed.
namespace Microsoft.Xna.Framework.Input
{
    public static class Mouse
    {
        private static int x;
        private static int y;

        public static MouseState GetState()
        {
            return new MouseState(x, y);
        }

        public static void SetPosition(int x, int y)
        {
            Mouse.x = x;
            Mouse.y = y;
        }
    }

    public struct MouseState
    {
        internal MouseState(int x, int y)
            : this()
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }

        public int Y { get; private set; }

        public int ScrollWheelValue
        {
            get { return 0; }
        }

        public ButtonState LeftButton
        {
            get { return ButtonState.Released; }
        }

        public ButtonState MiddleButton
        {
            get { return ButtonState.Released; }
        }

        public ButtonState RightButton
        {
            get { return ButtonState.Released; }
        }

        public ButtonState XButton1
        {
            get { return ButtonState.Released; }
        }

        public ButtonState XButton2
        {
            get { return ButtonState.Released; }
        }
    }
}
