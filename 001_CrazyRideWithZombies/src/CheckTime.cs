using ValdaLor;

namespace CrazyRideWithZombies
{
    /// <summary>
    /// Helper class to check elapsed time after an event occurs
    /// </summary>
    public class CheckTime
    {
        /// <summary>
        /// Flag to check whether to start counting
        /// </summary>
        private bool timeFlagStart;
        /// <summary>
        /// Start time
        /// </summary>
        private float startTime;
        /// <summary>
        /// End time
        /// </summary>
        private float endTime;

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckTime()
        {
            timeFlagStart = false;
            startTime = endTime = 0;
        }

        /// <summary>
        /// Reset checker
        /// </summary>
        public void Reset()
        {
            this.timeFlagStart = false;
            this.startTime = this.endTime = 0;
        }

        /// <summary>
        /// Check elapsed time after an event occurs
        /// Use update method to call it continously until it returns true
        /// </summary>
        /// <returns>
        /// true if time ellapsed, false otherwise
        /// </returns>
        public bool CheckTimeCounter(float timeRequired)
        {
            // The first call after a reset or a completed wait starts the clock.
            if (!timeFlagStart)
            {
                startTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;
                endTime = startTime;
                timeFlagStart = true;
            }
            endTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;
            // Uses total game time, so the wait is measured in game seconds. With timeRequired of
            // 2, the call returns true about two seconds after the first one.
            if (endTime - startTime >= timeRequired)
            {
                // Returning true re-arms the timer, so the next call starts a new wait.
                timeFlagStart = false;
                return true;
            }
            return false;
        }
    }
}
