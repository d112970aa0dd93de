// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; the preferences are kept and change nothing.
namespace SynapseGaming.LightingSystem.Core
{
    public enum DetailPreference
    {
        Performance,
        Low
    }

    public enum SamplingPreference
    {
        Anisotropic,
        Trilinear
    }

    public class LightingSystemPreferences
    {
        public DetailPreference EffectDetail { get; set; }
        public DetailPreference PostProcessingDetail { get; set; }
        public DetailPreference ShadowDetail { get; set; }
        public DetailPreference TextureQuality { get; set; }
        public SamplingPreference TextureSampling { get; set; }
        public int MaxAnisotropy { get; set; }
        public float ShadowQuality { get; set; }
    }
}
