// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; a light keeps the values set on it and lights nothing.
using Microsoft.Xna.Framework;

namespace SynapseGaming.LightingSystem.Lights
{
    public class PointLight
    {
        internal PointLight()
        {
            Enabled = true;
            Intensity = 1;
            World = Matrix.Identity;
        }

        public bool Enabled { get; set; }
        public float Intensity { get; set; }
        public float Radius { get; set; }
        public Vector3 Position { get; set; }
        public Matrix World { get; set; }
    }
}
