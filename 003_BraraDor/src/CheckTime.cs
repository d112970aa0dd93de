/*
 * Reports whether a given number of seconds of game time has passed across repeated calls. The
 * first call after construction, Reset or a success records the start from the engine clock, and
 * later calls measure against it.
 */
using ValdaLor;

namespace BraraDor
{
    public class CheckTime
    {
        bool timeFlagStart;
        float startTime;
        float endTime;
        public CheckTime()
        {
            timeFlagStart = false;
            startTime = endTime = 0.0f;
        }

        public void Reset()
        {
            timeFlagStart = false;
            startTime = endTime = 0.0f;
        }

        public bool CheckTimeCounter(float timeRequired)
        {
            if (!timeFlagStart)
            {
                startTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;
                endTime = startTime;
                timeFlagStart = true;
            }

            endTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;

            // For example, with timeRequired 2 and a start at 10.0 s, calls return false until the
            // clock reads 12.0 s. That call clears the flag, so the next call starts a new
            // interval.
            if (endTime - startTime >= timeRequired)
            {
                timeFlagStart = false;
                return true;
            }

            return false;
        }

    }
}
