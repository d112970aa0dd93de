/*
 * Declares the HurdleState and Move enumerations, each starting at None.
 */
namespace CrazyRideWithZombies
{
    enum HurdleState
    {
        None,
        Active,
        InActive
    }

    enum Move
    {
        None,
        Forward,
        BackWard,
        SitIdle
    }
}
