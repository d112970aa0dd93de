/*
 * Holds one thrown knife's model, its throw start and end points, and its state.
 */
using Microsoft.Xna.Framework;

namespace CrazyRideWithZombies
{
    class Knife
    {
        internal AnimationGO body;
        internal Vector3 startPos;
        internal Vector3 endPos;
        internal HurdleState state;

    }
}
