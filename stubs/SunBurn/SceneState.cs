// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; a frame begins and ends without rendering.
using Microsoft.Xna.Framework;

namespace SynapseGaming.LightingSystem.Core
{
    public class SceneState
    {
        public void BeginFrameRendering(Matrix view, Matrix projection, GameTime gameTime, SceneEnvironment environment)
        {
        }

        public void EndFrameRendering()
        {
        }
    }
}
