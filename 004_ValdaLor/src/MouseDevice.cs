#region File Description
//-----------------------------------------------------------------------------
// MouseDevice.cs
//
//-----------------------------------------------------------------------------
#endregion

#region using statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace ValdaLor
{
    /// <summary>
    /// Polls the mouse once per Update, works out scroll and movement deltas, and raises pressed,
    /// released and held events for each button.
    /// </summary>
    public class MouseDevice : InputDevice<MouseState>, IDisposable
    {
        #region Declarations
        MouseState last;
        /// <summary>
        /// Static and shared by every MouseDevice. The static IsButtonDown and IsButtonUp read
        /// whatever state the most recently updated instance fetched.
        /// </summary>
        static MouseState current;

        MouseButtons[] currentButtons;

        Vector2 position;
        Vector2 delta = Vector2.Zero;
        bool resetMouseAfterUpdate = true;
        float scrollDelta;

        /// <summary>
        /// Reused each frame and cleared at the start of Update. PressedButtons gets a copy of it.
        /// </summary>
        List<MouseButtons> pressed = new List<MouseButtons>();
        #endregion

        #region Constructors
        public MouseDevice()
        {
            // center the mouse cursor on the screen before we start using the
            // delta to calculate any movement. if it's in the corner we won't get 
            // much movement in as it's a relative value not absolute.
            if (resetMouseAfterUpdate)
                Position = new Vector2(Engine.GraphicsDevice.Viewport.Width / 2,
                    (Engine.GraphicsDevice.Viewport.Height / 2));

            // Seeding current here means the first Update compares against a real state instead of
            // a default one. Without it, a button already held would show as just pressed.
            current = Mouse.GetState();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the current mouse state
        /// </summary>
        public override MouseState State
        {
            get { return current; }
        }

        /// <summary>
        /// Returns the last buttons which were pressed. This will contain up to
        /// five values, Left, Right, Middle, X1 and X2
        /// </summary>
        public MouseButtons[] PressedButtons()
        {
            return currentButtons;
        }

        /// <summary>
        /// Gets or sets the mouse cursor position as a vector
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                // Moves the real cursor, not just the stored value. The cast truncates, so (400.7,
                // 300.2) puts the cursor at (400, 300).
                Mouse.SetPosition((int)value.X, (int)value.Y);
            }
        }

        /// <summary>
        /// Returns the scroll position of the scroll wheel on the 
        /// mouse
        /// </summary>
        public float ScrollPosition
        {
            get { return current.ScrollWheelValue; }
        }

        /// <summary>
        /// Gets the change of the scroll wheel value since the last update.
        /// Negative if scrolled down, positive if scrolled up
        /// </summary>
        public float ScrollDelta
        {
            get { return scrollDelta; }
        }

        /// <summary>
        /// Returns the difference between the current mouse position
        /// and the last. Usually this will be a small number such
        /// as 1,-1. This works best when ResetMouseAfterUpdate is set to
        /// true so the bounds of movement are unrestricted.
        /// </summary>
        public Vector2 Delta
        {
            get { return delta; }
        }

        /// <summary>
        /// If set to true the mouse position will reset to the center of the
        /// game window at the end of each update. This allows smooth movement as
        /// the mouse cursor won't be able to exit the screen.
        /// </summary>
        public bool ResetMouseAfterUpdate
        {
            get { return resetMouseAfterUpdate; }
            set { resetMouseAfterUpdate = value; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Invoked when the user holds a mouse button down.
        /// </summary>
        public event InputEventHandler<MouseButtons, MouseState> ButtonPressed;

        /// <summary>
        /// Invoked when the user releases a mouse button
        /// </summary>
        public event InputEventHandler<MouseButtons, MouseState> ButtonReleased;

        /// <summary>
        /// Invoked when the user holds down a mouse button. It's continually
        /// invoked until they release or press again.
        /// </summary>
        public event InputEventHandler<MouseButtons, MouseState> ButtonHeld;
        #endregion

        #region Methods

        /// <summary>
        /// Updates the state of the mouse and raises Pressed / Released / Held
        /// events for the mouse.
        /// </summary>
        public override void Update()
        {
            // last must be taken before the new poll. Every edge test compares last with current.
            last = current;
            float lastScroll = last.ScrollWheelValue;

            current = Mouse.GetState();
            // Position follows the cursor; with centring on it is set to the centre below.
            position = new Vector2(current.X, current.Y);

            pressed.Clear();

            // The change since the previous poll. For example, 240 to 360 gives +120.
            scrollDelta = ScrollPosition - lastScroll;

            // work out how much it's moved since the last frame
            Vector2 center;
            // With centring on, movement is measured from the viewport centre. In an 800x600
            // viewport a cursor at (405, 298) gives a delta of (5, -2). The cursor is then moved
            // back so it never reaches a screen edge.
            if (resetMouseAfterUpdate)
            {
                center = new Vector2(Engine.GraphicsDevice.Viewport.Width / 2,
                    (Engine.GraphicsDevice.Viewport.Height / 2));
                delta = new Vector2(current.X - center.X, current.Y - center.Y);

                // now reset the mouse to the center so we have a large area of 'space'
                // to move the mouse in
                Position = center;
            }
            else
                delta = new Vector2(current.X - last.X, current.Y - last.Y);

            // find out which buttons are pressed
            List<MouseButtons> values = Util.GetEnumValues<MouseButtons>();
            // for each item available in the enum,
            for (int i = 0; i < values.Count; i++)
            {
                // if it is down, add it to the pressed array
                if (IsButtonDown(values[i]))
                    pressed.Add(values[i]);

                // if the event is invoked, raise the event
                if (WasButtonPressed(values[i]))
                    if (ButtonPressed != null)
                        ButtonPressed(this,
                            new InputDeviceEventArgs<MouseButtons, MouseState>(
                            values[i], this));

                // Pressed and released cannot both be true for one button in a frame, so each
                // button raises at most one of these edge events per Update.
                if (WasButtonReleased(values[i]))
                    if (ButtonReleased != null)
                        ButtonReleased(this,
                            new InputDeviceEventArgs<MouseButtons, MouseState>(
                            values[i], this));

                // Held needs the button down in both polls. It first fires on the frame after
                // Pressed and repeats every frame until release.
                if (WasButtonHeld(values[i]))
                    if (ButtonHeld != null)
                        ButtonHeld(this,
                            new InputDeviceEventArgs<MouseButtons, MouseState>(
                            values[i], this));
            }

            // Copied so callers holding an earlier array do not see it change when the list is
            // cleared next frame.
            currentButtons = pressed.ToArray();
        }

        /// <summary>
        /// Returns true if the button is down or false if it is not
        /// </summary>
        /// <param name="Button">Button to check</param>
        public static bool IsButtonDown(MouseButtons Button)
        {
            return IsButtonDown(Button, current);
        }

        // convert our MouseButton enum to the state

        private static bool IsButtonDown(MouseButtons Button, MouseState State)
        {
            return GetButtonState(Button, State) == ButtonState.Pressed ? true : false;
        }

        /// <summary>
        /// Returns true if the button is up or false if it is not
        /// </summary>
        /// <param name="Button">Button to check</param>
        public static bool IsButtonUp(MouseButtons Button)
        {
            return IsButtonUp(Button, current);
        }

        // convert our MouseButton enum to the state

        private static bool IsButtonUp(MouseButtons Button, MouseState State)
        {
            return GetButtonState(Button, State) == ButtonState.Released ? true : false;
        }

        /// <summary>
        /// Returns true only if button is down and was up. (Aka key just pressed)
        /// </summary>
        /// <param name="Button">Button to check</param>
        public bool WasButtonPressed(MouseButtons Button)
        {
            if (IsButtonUp(Button, last) && IsButtonDown(Button, current))
                return true;
            else
                return false;
        }

        // Tests to see if the button was down then is now up
        /// <summary>
        /// Returns true only if button is up and button was down. (Aka key just released)
        /// </summary>
        /// <param name="Button">Button to check</param>
        public bool WasButtonReleased(MouseButtons Button)
        {
            if (IsButtonDown(Button, last) && IsButtonUp(Button, current))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true only if button is down and button was down. (Aka key just held)
        /// </summary>
        /// <param name="Button">Button to check</param>
        public bool WasButtonHeld(MouseButtons Button)
        {
            if (IsButtonDown(Button, last) && IsButtonDown(Button, current))
                return true;
            else
                return false;
        }

        private static ButtonState GetButtonState(MouseButtons Button, MouseState State)
        {
            // A value not listed here reads as Released, so it is never reported as pressed.
            if (Button == MouseButtons.Left)
                return State.LeftButton;
            else if (Button == MouseButtons.Middle)
                return State.MiddleButton;
            else if (Button == MouseButtons.Right)
                return State.RightButton;
            else if (Button == MouseButtons.X1)
                return State.XButton1;
            else if (Button == MouseButtons.X2)
                return State.XButton2;
            else
                return ButtonState.Released;
        }

        /// <summary>
        /// Releases all resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {

                }
            }
        }
        #endregion
    }
}
