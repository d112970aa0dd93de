// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; a rig is a list of point lights keeping their values.
using System.Collections.Generic;

namespace SynapseGaming.LightingSystem.Lights
{
    public class LightRig
    {
        public List<LightGroup> LightGroups { get; private set; }

        /// <summary>
        /// Loaded assets are made by the content stand-in through this constructor: a blank rig
        /// of one group with seven lights (001 reads lights 0 to 6).
        /// </summary>
        internal LightRig()
        {
            LightGroup group = new LightGroup();
            for (int i = 0; i < 7; i++)
            {
                group.Lights.Add(new PointLight());
            }
            LightGroups = new List<LightGroup> { group };
        }

        /// <summary>
        /// Adds a new point light to the rig's first group.
        /// </summary>
        public PointLight CreatePointLight()
        {
            PointLight light = new PointLight();
            LightGroups[0].Lights.Add(light);
            return light;
        }
    }

    public class LightGroup
    {
        public List<PointLight> Lights { get; private set; }

        internal LightGroup()
        {
            Lights = new List<PointLight>();
        }
    }
}
