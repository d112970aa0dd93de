// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; the environment keeps the values set on it.
namespace SynapseGaming.LightingSystem.Core
{
    public class SceneEnvironment
    {
        /// <summary>
        /// Loaded assets are made by the content stand-in through this constructor.
        /// </summary>
        internal SceneEnvironment()
        {
        }

        public bool FogEnabled { get; set; }
        public float ExposureAmount { get; set; }
        public float BloomAmount { get; set; }
    }
}
