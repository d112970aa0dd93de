// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): the graphics device manager, a device at once, nothing rendered.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        private readonly GraphicsDevice graphicsDevice = new GraphicsDevice();

        /// <summary>
        /// Creates the (1280x720) device at once and registers itself in game.Services as IGraphicsDeviceService.
        /// </summary>
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 1280;
            PreferredBackBufferHeight = 720;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        /// <summary>
        /// The device keeps its size: nothing is shown.
        /// </summary>
        public void ApplyChanges()
        {
        }
    }
}
