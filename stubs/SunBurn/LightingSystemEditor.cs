// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; there is no in-game editor.
using System;
using Microsoft.Xna.Framework;

namespace SynapseGaming.LightingSystem.Editor
{
    public class LightingSystemEditor
    {
        public LightingSystemEditor(IServiceProvider services, GraphicsDeviceManager graphics, Game game)
        {
        }

        public float MoveScale { get; set; }
    }
}
