namespace ValdaLor
{
    public class YTimer
    {
        /// <summary>
        /// These fields are static, so every YTimer instance shares one interval. Starting or
        /// finishing it in one instance affects all of them.
        /// </summary>
        static bool timeFlagStart;
        static float startTime;
        static float endTime;

        public bool TimeFlagStart
        {
            get { return timeFlagStart; }
            set { timeFlagStart = value; }
        }


        public YTimer()
        {
        }

        /// <summary>
        /// The first call starts timing. It returns true once timeRequired seconds have passed and
        /// then re-arms, so the next call starts a new interval.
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
            
            // Does not re-arm, and goes negative after the deadline. With 10 required and 3.5
            // elapsed it returns 6.5.
            return timeRequired - diff;
        }
        
    }
}
