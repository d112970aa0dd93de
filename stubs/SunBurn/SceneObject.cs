// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; a scene object keeps the values set on it.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SynapseGaming.LightingSystem.Rendering
{
    public enum ObjectType
    {
        Static,
        Dynamic
    }

    /// <summary>
    /// Both spellings of the shadow-casting value are used by the games; they mean the same.
    /// </summary>
    public enum ObjectVisibility
    {
        None,
        RenderedAndCastShadow,
        RenderedAndCastShadows = RenderedAndCastShadow
    }

    public class SceneObject
    {
        public SceneObject(Model model)
        {
        }

        public Matrix World { get; set; }
        public ObjectType ObjectType { get; set; }
        public ObjectVisibility Visibility { get; set; }
        public Matrix[] SkinBones { get; set; }
    }
}
