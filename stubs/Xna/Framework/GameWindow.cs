// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): the game window, its title; no window shown.
namespace Microsoft.Xna.Framework
{
    public class GameWindow
    {
        internal GameWindow()
        {
            Title = string.Empty;
        }

        public string Title { get; set; }
    }
}
