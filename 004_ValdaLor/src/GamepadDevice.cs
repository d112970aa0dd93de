using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ValdaLor
{
    /// <summary>
    /// Polls one game pad once per frame in Update, as a component of the default screen, and
    /// answers button queries from the last two polls. Thumbstick directions count as buttons.
    /// </summary>
    public class GamepadDevice : InputDevice<GamePadState>
    {
        PlayerIndex playerIndex;
        GamePadState last;
        GamePadState current;
        TimeSpan polledAt = TimeSpan.MinValue;
        float leftMotor;
        float rightMotor;
        /// <summary>
        /// While set, SetVibration only records the motor speeds; ResumeVibration applies them.
        /// </summary>
        public bool vibrationPaused;

        public GamepadDevice(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
            // Seeded so a button already held at start does not count as a change.
            current = GamePad.GetState(playerIndex);
            last = current;
        }

        public override GamePadState State
        {
            get { return current; }
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        public bool IsConnected
        {
            get { return current.IsConnected; }
        }

        /// <summary>
        /// A second call in the same frame (same game time) keeps the first poll, so no edge is
        /// lost. 001 calls this by hand while paused, before Engine.Update calls it again.
        /// </summary>
        public override void Update()
        {
            if (Engine.GameTime.TotalGameTime == polledAt)
            {
                return;
            }
            polledAt = Engine.GameTime.TotalGameTime;
            last = current;
            current = GamePad.GetState(playerIndex);
        }

        public bool IsButtonDown(Buttons button)
        {
            return current.IsButtonDown(button);
        }

        /// <summary>
        /// True only when the button was up on the previous poll and is down now.
        /// </summary>
        public bool WasButtonPressed(Buttons button)
        {
            return last.IsButtonUp(button) && current.IsButtonDown(button);
        }

        /// <summary>
        /// True only when the button was down on the previous poll and is up now.
        /// </summary>
        public bool WasButtonReleased(Buttons button)
        {
            return last.IsButtonDown(button) && current.IsButtonUp(button);
        }

        public void SetVibration(float leftMotor, float rightMotor)
        {
            this.leftMotor = leftMotor;
            this.rightMotor = rightMotor;
            if (!vibrationPaused)
            {
                GamePad.SetVibration(playerIndex, leftMotor, rightMotor);
            }
        }

        /// <summary>
        /// Stills the motors but keeps their speeds for ResumeVibration.
        /// </summary>
        public void PauseVibration()
        {
            vibrationPaused = true;
            GamePad.SetVibration(playerIndex, 0, 0);
        }

        public void ResumeVibration()
        {
            vibrationPaused = false;
            GamePad.SetVibration(playerIndex, leftMotor, rightMotor);
        }

        /// <summary>
        /// Stills the motors and forgets their speeds.
        /// </summary>
        public void StopVibration()
        {
            leftMotor = 0;
            rightMotor = 0;
            GamePad.SetVibration(playerIndex, 0, 0);
        }
    }
}
