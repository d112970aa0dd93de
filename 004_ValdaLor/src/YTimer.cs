/*
 * Measures elapsed game time from the first check of each interval, using Engine.GameTime's total
 * seconds.
 */
namespace ValdaLor
{
    public class YTimer
    {
        /// <summary>
        /// Each YTimer instance times its own interval. Callers that share one interval (Util's
        /// timer members) share one instance.
        /// </summary>
        bool timeFlagStart;
        float startTime;
        float endTime;

        public bool TimeFlagStart
        {
            get { return timeFlagStart; }
            set { timeFlagStart = value; }
        }


        public YTimer()
        {
        }

        /// <summary>
        /// The first call starts the interval. Later calls return true once at least timeRequired
        /// seconds have passed, and that clears the flag so the next call starts a new interval;
        /// for example, started at 10.0 with 2 required, it is false at 11.5 and true at 12.0.
        /// </summary>
        public bool CheckTimeCounter(float timeRequired)
        {
            
            if (!timeFlagStart)
            {                
                startTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;
                endTime = startTime;
                timeFlagStart = true;
            }

            endTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;
            if (endTime - startTime >= timeRequired)
            {
                timeFlagStart = false;
                return true;
            }

            return false;
        }

        public float CheckTimeCounterValue(float timeRequired)
        {
            if (!timeFlagStart)
            {
                startTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;
                endTime = startTime;
                timeFlagStart = true;
            }

            endTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;
            float diff = endTime - startTime;
            
            // Returns the seconds remaining, which go negative once overdue: started at 10 with 5
            // required, at 13 this gives 2. The flag is never cleared here.
            return timeRequired - diff;
        }
        
    }
}
