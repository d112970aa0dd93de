using System;

namespace ValdaLor
{
    /// <summary>
    /// Common base of the movement components: the object moved, and the reset of the
    /// movement's own rotation that Agent calls when it brings the object back.
    /// </summary>
    public abstract class BasicMovement : Component
    {
        protected BasicMovement(GameScreen parent)
            : base(parent)
        {
        }

        public abstract GameObject SceneObject { get; set; }

        public abstract void SetDefaultRotation();
    }

    public enum BehaviourState
    {
        Idle,
        Wander,
        Chasing,
        Evade,
        FireAway
    }

    /// <summary>
    /// What happens when the object reaches its boundary: None leaves it, Death hides it.
    /// </summary>
    public enum BoundaryConditionState
    {
        None,
        Death
    }

    public enum SelfMovementTypes
    {
        Rotation,
        Wobble,
        Jumping,
        MoveOut,
        MoveInPath,
        Oscillating,
        Circling
    }

    public enum RotationAxis
    {
        AxisX,
        AxisY,
        AxisZ
    }
}
