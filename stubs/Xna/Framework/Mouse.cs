// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input): the mouse, a device fed by InputQueue ("mouse NAME [frames]" presses a button, "mouse X Y" moves the cursor).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public static class Mouse
    {
        private static int x;
        private static int y;

        public static MouseState GetState()
        {
            return new MouseState(x, y, InputQueue.HeldMouseButtons());
        }

        public static void SetPosition(int x, int y)
        {
            Mouse.x = x;
            Mouse.y = y;
        }

        /// <summary>
        /// Holds the button (Left, Right, Middle, XButton1 or XButton2) down for the given number of frames from the
        /// next frame on (the stand-in's own call, for tests).
        /// </summary>
        public static void Press(string button, int frames = 3)
        {
            MouseButton value;
            if (!InputQueue.TryName(button, out value))
            {
                throw new ArgumentException("Not a mouse button: " + button, "button");
            }
            InputQueue.Press(value, frames);
        }
    }

    internal enum MouseButton
    {
        Left,
        Right,
        Middle,
        XButton1,
        XButton2,
    }

    public struct MouseState
    {
        private readonly List<MouseButton> held;

        internal MouseState(int x, int y, List<MouseButton> held)
            : this()
        {
            X = x;
            Y = y;
            this.held = held;
        }

        public int X { get; private set; }

        public int Y { get; private set; }

        public int ScrollWheelValue
        {
            get { return 0; }
        }

        public ButtonState LeftButton
        {
            get { return State(MouseButton.Left); }
        }

        public ButtonState MiddleButton
        {
            get { return State(MouseButton.Middle); }
        }

        public ButtonState RightButton
        {
            get { return State(MouseButton.Right); }
        }

        public ButtonState XButton1
        {
            get { return State(MouseButton.XButton1); }
        }

        public ButtonState XButton2
        {
            get { return State(MouseButton.XButton2); }
        }

        private ButtonState State(MouseButton button)
        {
            return held != null && held.Contains(button) ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}
