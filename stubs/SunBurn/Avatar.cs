// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; the avatar object keeps its renderer and the values set on it.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace SynapseGaming.LightingSystem.Rendering
{
    public class Avatar
    {
        public Avatar(AvatarRenderer renderer, AvatarDescription description)
        {
            Renderer = renderer;
        }

        public AvatarRenderer Renderer { get; private set; }
        public ObjectVisibility ObjectVisibility { get; set; }
        public IList<Matrix> SkinBones { get; set; }
        public Matrix World { get; set; }
    }
}
