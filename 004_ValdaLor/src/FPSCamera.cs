/*
 * Positions a camera relative to an assigned game object each frame. Update copies the object's
 * rotation, position and movement bounds, puts the look-at point and the eye at offsets turned by
 * that rotation, and then clamps the eye to a box. Registered collision targets are tested against
 * a small cube around the eye; while the cube overlaps one, the eye goes back to its last clear
 * position and the offsets are not reapplied that frame. Call AssignCameraTo and register targets
 * before Update runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    public class FPSCamera : Camera
    {
        #region Fields

        Vector3 rotation;
        Vector3 translation;
        bool isCollidingWithTargets;
        /// <summary>
        /// Eye position from the most recent Update whose cube hit no target; it is restored
        /// whenever the cube overlaps one.
        /// </summary>
        Vector3 safePosition;
        BoundingBox cameraBox;

        /// <summary>
        /// When this is left as the default all-zero box, Update clamps to the assigned object's
        /// own bounds instead.
        /// </summary>
        BoundingBox fpsBoundary;

        Vector3 eulerRotation;
        Vector3 position;
        Vector3 minPos;
        Vector3 maxPos;
        GameObject gameObject;
        List<GameObject> targetObjects = new List<GameObject>();
        /// <summary>
        /// Both offsets are given in the object's unrotated frame: with an identity rotation and
        /// the object at (100,0,0), the eye lands at (50,3,0) and the look-at point at (115,3,0).
        /// </summary>
        Vector3 camOffset = new Vector3(-50, 3, 0);
        Vector3 lookatOffset= new Vector3(15, 3, 0);
        int targetObjCount;

        
        #endregion

        
        public BoundingBox FPSBoundary { get { return fpsBoundary; } set { fpsBoundary = value; } }
        public Vector3 CameraOffset { get { return camOffset; } set { camOffset = value; } }
        public Vector3 LookatOffset { get { return lookatOffset; } set { lookatOffset = value; } }

        #region Constructors

        public FPSCamera(GameScreen Parent) : base(Parent)
        {
            IsDisposable = false;
        }

        public FPSCamera()
        {
            IsDisposable = false;
        }
        #endregion


        /// <summary>
        /// This only adds to the stored deltas; Update replaces translation with the rotated
        /// offsets and zeroes it after every non-colliding frame.
        /// </summary>
        public void RotateTranslate(Vector3 Rotation, Vector3 Translation)
        {
            translation += Translation;
            rotation += Rotation;
        }

        public void AssignCameraTo(GameObject gObject)
        {
            gameObject = gObject;
        }

        /// <summary>
        /// Appends to any earlier targets and keeps only those visible at the time of this call;
        /// later visibility changes do not remove them, and a target passed again is added again.
        /// </summary>
        public void AddCollisionTargets(params GameObject[] targets)
        {
            targetObjCount = targets.Length;
            for (int i = 0; i < targetObjCount; i++)
            {
                if (targets[i].Visible)
                {
                    targetObjects.Add(targets[i]);
                }
            }            
        }

        /// <summary>
        /// Returns true at the first target whose bounding box overlaps the given box, and false
        /// when the list is empty.
        /// </summary>
        public bool VerifyCollision(BoundingBox box)
        {
            if (targetObjects != null)
            {
                targetObjCount = targetObjects.Count;
                for (int i = 0; i < targetObjCount; i++)
                {
                    if (ValdaLorUtilities.TestCollisionBoundingBoxes(box, targetObjects[i].BoundingBox))
                    {
                        return (true);
                    }
                }
            }
            
            return (false);
        }

        Vector3 clampedPosition;
        public override void Update()
        {
            if (gameObject != null)
            {
                eulerRotation = gameObject.EulerRotation;
                position = gameObject.Position;
                minPos = gameObject.MinPosition;
                maxPos = gameObject.MaxPosition;
            }

            // The test uses the eye position left by the previous frame, as a 10-unit cube centred
            // on it.
            cameraBox = new BoundingBox(this.Position - new Vector3(5, 5, 5), this.Position + new Vector3(5, 5, 5));
            isCollidingWithTargets = VerifyCollision(cameraBox);
            if (isCollidingWithTargets)
            {
                // The eye returns to its last clear position and the offsets are not applied this
                // frame.
                this.Position = safePosition;
            }
            else
            {
                safePosition = this.Position;
                Rotation = MathUtil.Vector3ToMatrix(eulerRotation);
                if (gameObject != null)
                {
                    LookAt = position;
                    translation = Vector3.Transform(lookatOffset, Rotation);
                    LookAt += translation;
                    Position = position;
                    translation = Vector3.Transform(camOffset, Rotation);
                    Position += translation;                
                }
                translation = Vector3.Zero;
            }
            
            // With no object assigned, minPos and maxPos stay at zero, so this branch clamps every
            // axis to 0.
            if (fpsBoundary.Min == Vector3.Zero && fpsBoundary.Max == Vector3.Zero)
            {
                clampedPosition = Position;
                clampedPosition.X = MathHelper.Clamp(clampedPosition.X, minPos.X, maxPos.X);
                clampedPosition.Y = MathHelper.Clamp(clampedPosition.Y, minPos.Y, maxPos.Y);
                clampedPosition.Z = MathHelper.Clamp(clampedPosition.Z, minPos.Z, maxPos.Z);
                Position = clampedPosition;
            }
            else
            {
                clampedPosition = Position;
                clampedPosition.X = MathHelper.Clamp(clampedPosition.X, fpsBoundary.Min.X, fpsBoundary.Max.X);
                clampedPosition.Y = MathHelper.Clamp(clampedPosition.Y, fpsBoundary.Min.Y, fpsBoundary.Max.Y);
                clampedPosition.Z = MathHelper.Clamp(clampedPosition.Z, fpsBoundary.Min.Z, fpsBoundary.Max.Z);
                Position = clampedPosition;
            }
        }

        #region component specific disposal

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                }
            }
        }
        #endregion
    }
}
