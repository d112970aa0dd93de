// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input): the gamepads, a device; pad One is fed by InputQueue, Two to Four are not connected.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (playerIndex != PlayerIndex.One)
            {
                // Pads Two to Four always read as disconnected, with every button up.
                return new GamePadState();
            }
            return new GamePadState(InputQueue.HeldButtons(), InputQueue.Changes);
        }

        public static GamePadCapabilities GetCapabilities(PlayerIndex playerIndex)
        {
            return new GamePadCapabilities(playerIndex == PlayerIndex.One);
        }

        /// <summary>
        /// Silent; true for the connected pad One.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return playerIndex == PlayerIndex.One;
        }

        /// <summary>
        /// Holds the button on pad One for the given number of frames from the next frame on (the stand-in's own call, for tests).
        /// Thumbstick directions also move the stick, triggers pull the trigger fully.
        /// </summary>
        public static void Press(Buttons button, int frames = 3)
        {
            InputQueue.Press(button, frames);
        }
    }

    public struct GamePadState
    {
        private readonly Buttons buttons;

        internal GamePadState(Buttons buttons, int packetNumber)
            : this()
        {
            this.buttons = buttons;
            IsConnected = true;
            PacketNumber = packetNumber;
        }

        public bool IsConnected { get; private set; }

        public int PacketNumber { get; private set; }

        public GamePadButtons Buttons
        {
            get { return new GamePadButtons(buttons); }
        }

        public GamePadDPad DPad
        {
            get { return new GamePadDPad(buttons); }
        }

        /// <summary>
        /// A thumbstick direction held puts its stick at 1 on that axis (Y up).
        /// </summary>
        public GamePadThumbSticks ThumbSticks
        {
            get
            {
                return new GamePadThumbSticks(
                    Stick(Input.Buttons.LeftThumbstickLeft, Input.Buttons.LeftThumbstickRight, Input.Buttons.LeftThumbstickDown, Input.Buttons.LeftThumbstickUp),
                    Stick(Input.Buttons.RightThumbstickLeft, Input.Buttons.RightThumbstickRight, Input.Buttons.RightThumbstickDown, Input.Buttons.RightThumbstickUp));
            }
        }

        public GamePadTriggers Triggers
        {
            get
            {
                // Each trigger is either 0 or 1, unlike XNA's analog trigger values.
                return new GamePadTriggers(IsButtonDown(Input.Buttons.LeftTrigger) ? 1f : 0f,
                    IsButtonDown(Input.Buttons.RightTrigger) ? 1f : 0f);
            }
        }

        public bool IsButtonDown(Buttons button)
        {
            return (buttons & button) == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return (buttons & button) != button;
        }

        private Vector2 Stick(Buttons left, Buttons right, Buttons down, Buttons up)
        {
            // The stick is derived from the direction buttons, the reverse of XNA, where those
            // buttons come from the stick's deflection; left and right held together cancel to 0,
            // and up with right gives (1, 1).
            return new Vector2((IsButtonDown(right) ? 1f : 0f) - (IsButtonDown(left) ? 1f : 0f),
                (IsButtonDown(up) ? 1f : 0f) - (IsButtonDown(down) ? 1f : 0f));
        }
    }

    public struct GamePadButtons
    {
        private readonly Buttons buttons;

        internal GamePadButtons(Buttons buttons)
        {
            this.buttons = buttons;
        }

        public ButtonState A { get { return State(Buttons.A); } }

        public ButtonState B { get { return State(Buttons.B); } }

        public ButtonState X { get { return State(Buttons.X); } }

        public ButtonState Y { get { return State(Buttons.Y); } }

        public ButtonState Start { get { return State(Buttons.Start); } }

        public ButtonState Back { get { return State(Buttons.Back); } }

        public ButtonState LeftShoulder { get { return State(Buttons.LeftShoulder); } }

        public ButtonState RightShoulder { get { return State(Buttons.RightShoulder); } }

        public ButtonState LeftStick { get { return State(Buttons.LeftStick); } }

        public ButtonState RightStick { get { return State(Buttons.RightStick); } }

        private ButtonState State(Buttons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadDPad
    {
        private readonly Buttons buttons;

        internal GamePadDPad(Buttons buttons)
        {
            this.buttons = buttons;
        }

        public ButtonState Up { get { return State(Buttons.DPadUp); } }

        public ButtonState Down { get { return State(Buttons.DPadDown); } }

        public ButtonState Left { get { return State(Buttons.DPadLeft); } }

        public ButtonState Right { get { return State(Buttons.DPadRight); } }

        private ButtonState State(Buttons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadThumbSticks
    {
        internal GamePadThumbSticks(Vector2 left, Vector2 right)
            : this()
        {
            Left = left;
            Right = right;
        }

        public Vector2 Left { get; private set; }

        public Vector2 Right { get; private set; }
    }

    public struct GamePadTriggers
    {
        internal GamePadTriggers(float left, float right)
            : this()
        {
            Left = left;
            Right = right;
        }

        public float Left { get; private set; }

        public float Right { get; private set; }
    }

    public struct GamePadCapabilities
    {
        internal GamePadCapabilities(bool isConnected)
            : this()
        {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; private set; }

        public GamePadType GamePadType
        {
            get { return GamePadType.GamePad; }
        }
    }

    public enum GamePadType
    {
        GamePad = 1,
        Guitar = 6,
        AlternateGuitar = 7,
    }

    public enum ButtonState
    {
        Released = 0,
        Pressed = 1,
    }

    [System.Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftStick = 64,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        BigButton = 2048,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
        LeftThumbstickLeft = 2097152,
        RightTrigger = 4194304,
        LeftTrigger = 8388608,
        RightThumbstickUp = 16777216,
        RightThumbstickDown = 33554432,
        RightThumbstickRight = 67108864,
        RightThumbstickLeft = 134217728,
        LeftThumbstickUp = 268435456,
        LeftThumbstickDown = 536870912,
        LeftThumbstickRight = 1073741824,
    }
}
