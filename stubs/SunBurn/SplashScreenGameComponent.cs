// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; the splash writes one line to the terminal screen.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SynapseGaming.LightingSystem.Core
{
    /// <summary>
    /// The SunBurn splash: shown for two seconds of game time, after which DisplayComplete is true.
    /// </summary>
    public class SplashScreenGameComponent : DrawableGameComponent
    {
        static readonly TimeSpan displayTime = TimeSpan.FromSeconds(2);
        TimeSpan shownTime;

        public static bool DisplayComplete { get; private set; }

        public SplashScreenGameComponent(Game game, GraphicsDeviceManager graphics)
            : base(game)
        {
            // Each new game shows its own splash.
            DisplayComplete = false;
        }

        public override void Update(GameTime gameTime)
        {
            shownTime += gameTime.ElapsedGameTime;
            if (shownTime >= displayTime)
            {
                DisplayComplete = true;
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!DisplayComplete)
            {
                TerminalScreen.Write("SunBurn splash");
            }
            base.Draw(gameTime);
        }
    }
}
