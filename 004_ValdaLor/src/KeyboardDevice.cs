using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ValdaLor
{
    /// <summary>
    /// Polls the keyboard once per frame in Update, as a component of the default screen, and
    /// answers key queries from the last two polls.
    /// </summary>
    public class KeyboardDevice : InputDevice<KeyboardState>
    {
        KeyboardState last;
        KeyboardState current;
        TimeSpan polledAt = TimeSpan.MinValue;

        public KeyboardDevice()
        {
            // Seeded so a key already held at start does not count as a change.
            current = Keyboard.GetState();
            last = current;
        }

        public override KeyboardState State
        {
            get { return current; }
        }

        /// <summary>
        /// A second call in the same frame (same game time) keeps the first poll, so no edge is
        /// lost.
        /// </summary>
        public override void Update()
        {
            if (Engine.GameTime.TotalGameTime == polledAt)
            {
                return;
            }
            polledAt = Engine.GameTime.TotalGameTime;
            last = current;
            current = Keyboard.GetState();
        }

        public bool IsKeyDown(Keys key)
        {
            return current.IsKeyDown(key);
        }

        /// <summary>
        /// True only when the key was down on the previous poll and is up now.
        /// </summary>
        public bool WasKeyReleased(Keys key)
        {
            return last.IsKeyDown(key) && current.IsKeyUp(key);
        }
    }
}
