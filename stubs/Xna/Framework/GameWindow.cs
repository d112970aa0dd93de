// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): the game window, a title and the 1280x720 bounds, no window shown.
namespace Microsoft.Xna.Framework
{
    public class GameWindow
    {
        internal GameWindow()
        {
            Title = string.Empty;
        }

        public string Title { get; set; }

        public Rectangle ClientBounds
        {
            get { return new Rectangle(0, 0, 1280, 720); }
        }
    }
}
