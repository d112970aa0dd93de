// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; this type only makes 001's `using SynapseGaming.LightingSystem.Input` compile.
namespace SynapseGaming.LightingSystem.Input
{
    public static class InputNamespace
    {
    }
}
