// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; the manager holds no resources.
using System;

namespace SynapseGaming.LightingSystem.Core
{
    public class LightingSystemManager
    {
        public LightingSystemManager(IServiceProvider services)
        {
        }

        public void Unload()
        {
        }
    }
}
