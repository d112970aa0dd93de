// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; 001 only declares a field of this type.
namespace SynapseGaming.LightingSystem.Rendering
{
    public class HighDynamicRangePostProcessor
    {
    }
}
