namespace ValdaLor
{
    /// <summary>
    /// The frame rate counter Engine.FpsCounter holds. The games' FrameRateCounter (001 and 003)
    /// is this counter: each derives from it and does the counting.
    /// </summary>
    public class FpsCounter : Component
    {
        public FpsCounter()
        {
        }

        public FpsCounter(GameScreen parent)
            : base(parent)
        {
        }
    }
}
