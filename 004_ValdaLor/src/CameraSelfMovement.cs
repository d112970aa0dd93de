using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// BasicSelfMovement for a camera: the movement runs on a model-less GameObject that carries
    /// the camera's Position in and out of each update. It sits on the camera's screen, which
    /// updates it.
    /// </summary>
    public class CameraSelfMovement : BasicSelfMovement
    {
        Camera camera;
        bool circlingOnce;
        bool circlingHalf;
        float circledAngle;

        public CameraSelfMovement(Camera camera)
            : base(CameraObject(camera), SelfMovementTypes.MoveOut, camera.parent)
        {
            this.camera = camera;
        }

        /// <summary>
        /// Kept off the screen, so it is neither clamped nor drawn.
        /// </summary>
        private static GameObject CameraObject(Camera camera)
        {
            Model noModel = null;
            GameObject cameraObject = new GameObject(ref noModel, camera.Position, BoundingBoxTypes.None, camera.parent);
            camera.parent.components.Remove(cameraObject);
            return cameraObject;
        }

        public SelfCameraMovementTypes CameraSelfMovementType
        {
            set { SelfMovementType = (SelfMovementTypes)value; }
        }

        public float RotationIncrement
        {
            set { CirclingSpeed = value; }
        }

        /// <summary>
        /// Circling stops after one full turn.
        /// </summary>
        public bool CirclingOnce
        {
            set { circlingOnce = value; }
        }

        /// <summary>
        /// Circling stops after half a turn; it wins over CirclingOnce.
        /// </summary>
        public bool CirclingHalf
        {
            set { circlingHalf = value; }
        }

        public void CirclingReset()
        {
            SetDefaultRotation();
            circledAngle = 0;
            CirclingOn = true;
        }

        public override void Update()
        {
            SceneObject.Position = camera.Position;
            base.Update();
            camera.Position = SceneObject.Position;

            if (SelfMovementType == SelfMovementTypes.Circling && CirclingOn && (circlingOnce || circlingHalf))
            {
                circledAngle += CirclingSpeed;
                if (circledAngle >= (circlingHalf ? MathHelper.Pi : MathHelper.TwoPi))
                {
                    CirclingOn = false;
                }
            }
        }
    }

    /// <summary>
    /// The step of a camera script that runs now.
    /// </summary>
    public struct CameraScriptingStructure
    {
        public SelfCameraMovementTypes currentScriptingType;
        public bool active;
    }

    /// <summary>
    /// The camera's movement types, each the value of the SelfMovementTypes member it runs.
    /// </summary>
    public enum SelfCameraMovementTypes
    {
        Moveout = SelfMovementTypes.MoveOut,
        MoveInPath = SelfMovementTypes.MoveInPath,
        Oscillating = SelfMovementTypes.Oscillating,
        Circling = SelfMovementTypes.Circling
    }
}
