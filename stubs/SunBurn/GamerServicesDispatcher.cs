// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; this type only exists as 001's alias target.
namespace SynapseGaming.LightingSystem.Core
{
    public class GamerServicesDispatcher
    {
    }
}
