// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): the player index of a controller or signed-in gamer.
namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3,
    }
}
