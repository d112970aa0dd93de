/*
 * Moves one GameObject by itself on every Update, according to the chosen SelfMovementTypes mode:
 * steady Euler rotation, random wobble, random vertical jumps, a straight move toward a target, a
 * walk through a list of points, back-and-forth travel between two points, or circling a center.
 * Each Update runs only the branch for the current mode, and only while the object is visible, so
 * a change to SelfMovementType takes effect on the next call. Most modes also need their On flag
 * set. MoveOut and MoveInPath are started by MoveOutReset or MoveInPathReset instead, and the path
 * walk reuses the move-out target and flag for each step between points.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ValdaLor
{
    /// <summary>
    /// Holds the settings and progress of every mode side by side. Update reads only the fields of
    /// the active mode, so the values of other modes stay as they were while those modes are
    /// inactive.
    /// </summary>
    public class BasicSelfMovement : BasicMovement
    {
        /// <summary>
        /// The object whose Position and EulerRotation Update writes; it is also exposed through
        /// the SceneObject override.
        /// </summary>
        private GameObject sceneObject;
        /// <summary>
        /// Used only by Circling.
        /// </summary>
        RotationAxis rotateAroundAxis = RotationAxis.AxisY;

        private SelfMovementTypes selfMovementType;
        /// <summary>
        /// originalPosition is taken from the object in SetUp, and Jumping overwrites it on every
        /// update with the current X and Z and a Y of zero. rotation is the Euler delta added on
        /// each update in Rotation mode.
        /// </summary>
        private Vector3 originalPosition, rotation;
        private bool rotationOn;
        /// <summary>
        /// rotationIncr is the angle added on each update while circling, and is exposed as
        /// CirclingSpeed.
        /// </summary>
        private float wobbleIntensity, rotationIncr=0.01f;
        /// <summary>
        /// woobleFlag picks the axis of the next wobble: true turns about Y, false turns about Z,
        /// and each wobble update flips it.
        /// </summary>
        private bool woobleFlag, wobbleOn;


        // jumping attributes
        private float jumpingIntensity;
        /// <summary>
        /// jumpFlag alternates between a random vertical offset (true) and a return to the ground
        /// position (false).
        /// </summary>
        private bool jumpFlag, jumpingOn;

        // moveout attributes
        private Vector3 moveOutPosition;
        private float moveOutIncrement = 0.01f;
        /// <summary>
        /// Starts false, so MoveOut does nothing until MoveOutReset is called; Update clears it
        /// when the target is reached.
        /// </summary>
        private bool moveOutActive = false;

        // moveInPath features
        private Vector3[] moveInPathPositions;
        /// <summary>
        /// Index of the path point currently used as the move-out target.
        /// </summary>
        private int moveInPathIndex = 0;
        private bool moveInPathActive = false;

        // oscillating attributes
        private bool oscillateFlag;
        /// <summary>
        /// oscillateFlag true means the object is heading to oscPosition1, false means
        /// oscPosition2; oscillateIncrement is the step handed to MathUtil.NewPositionInDirection.
        /// </summary>
        private float oscillateLimit = 100, oscillateIncrement = 0.01f, incr;
        private Vector3 oscPosition1, oscPosition2;
        private bool oscillatingOn;

        // cirlcing
        private Vector3 circlingCenter;
        private Vector3 circlingPoint;
        /// <summary>
        /// radius is recomputed on every circling update from circlingPoint and circlingCenter;
        /// rotationAngle is the current angle, kept between 0 and about 6.28.
        /// </summary>
        private float radius, rotationAngle;
        private bool circlingOn;


        /// <summary>
        /// Scratch value for the circling target. It starts as a copy of circlingPoint, so the
        /// coordinate on the rotation axis keeps the point's value.
        /// </summary>
        private Vector3 circlingPosition;

        public override GameObject SceneObject
        {
            get { return sceneObject; }
            set { sceneObject = value; }
        }

        public SelfMovementTypes SelfMovementType
        {
            get { return selfMovementType; }
            set { selfMovementType = value; }
        }

        public float WobbleIntensity
        {
            get { return wobbleIntensity; }
            set { wobbleIntensity = value; }
        }

        public float CirclingSpeed
        {
            get { return rotationIncr; }
            set { rotationIncr = value; }
        }

        public float JumpingIntensity
        {
            get { return jumpingIntensity; }
            set { jumpingIntensity = value; }
        }

        public Vector3 Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Vector3 OscPosition1
        {
            get { return oscPosition1; }
            set { oscPosition1 = value; }
        }

        public Vector3 OscPosition2
        {
            get { return oscPosition2; }
            set { oscPosition2 = value; }
        }

        public float OscLimit
        {
            get { return oscillateLimit; }
            set { oscillateLimit = value; }
        }

        public float OscIncr
        {
            get { return oscillateIncrement; }
            set { oscillateIncrement = value; }
        }

        public Vector3 CirclingCenter
        {
            get { return circlingCenter; }
            set { circlingCenter = value; }
        }

        public Vector3 CirclingPoint
        {
            get { return circlingPoint; }
            set { circlingPoint = value; }
        }

        /// <summary>
        /// Current target of MoveOut; MoveInPath replaces it with each path point in turn.
        /// </summary>
        public Vector3 MoveOutPosition
        {
            get { return moveOutPosition; }
            set { moveOutPosition = value; }
        }

        /// <summary>
        /// Read-only from outside. MoveOutReset and MoveInPathReset set it and Update clears it on
        /// arrival, so callers can poll it to learn when a move is done.
        /// </summary>
        public bool MoveOutActive
        {
            get { return moveOutActive; }
        }

        /// <summary>
        /// True from MoveInPathReset until the last point of the path is reached.
        /// </summary>
        public bool MoveInPathActive
        {
            get { return moveInPathActive; }
        }

        public RotationAxis RotateAroundAxis
        {
            get { return rotateAroundAxis; }
            set { rotateAroundAxis = value; }
        }

        public bool RotationOn
        {
            get { return rotationOn; }
            set { rotationOn = value; }
        }

        public bool WobbleOn
        {
            get { return wobbleOn; }
            set { wobbleOn = value; }
        }

        public bool JumpingOn
        {
            get { return jumpingOn; }
            set { jumpingOn = value; }
        }

        public bool OscillatingOn
        {
            get { return oscillatingOn; }
            set { oscillatingOn = value; }
        }

        public bool CirclingOn
        {
            get { return circlingOn; }
            set { circlingOn = value; }
        }

        public float MoveOutIncrement
        {
            get { return moveOutIncrement; }
            set { moveOutIncrement = value; }
        }

        /// <summary>
        /// Defaults to Circling and registers with the object's own parent screen. circlingOn still
        /// starts false, so nothing moves until CirclingOn is set.
        /// </summary>
        public BasicSelfMovement(GameObject sceneObject):base(sceneObject.parent)
        {
            SetUp(sceneObject, SelfMovementTypes.Circling);
        }

        public BasicSelfMovement(GameObject sceneObject, SelfMovementTypes selfMovementType) : base(sceneObject.parent)
        {
            SetUp(sceneObject, selfMovementType);
        }

        public BasicSelfMovement(GameObject sceneObject, SelfMovementTypes selfMovementType, GameScreen parent)
            : base(parent)
        {
            SetUp(sceneObject, selfMovementType);
        }
        public BasicSelfMovement(GameObject sceneObject, SelfMovementTypes selfMovementType,
            RotationAxis rotateAroundAxis):base(sceneObject.parent)
        {
            SetUp(sceneObject, selfMovementType,rotateAroundAxis);
        }

        public BasicSelfMovement(GameObject sceneObject, SelfMovementTypes selfMovementType,
            RotationAxis rotateAroundAxis, GameScreen parent):base(parent)
        {
            SetUp(sceneObject, selfMovementType,rotateAroundAxis);
        }

        /// <summary>
        /// Stores the object and the mode, and records the object's position at this moment as
        /// originalPosition.
        /// </summary>
        private void SetUp(GameObject sceneObject, SelfMovementTypes selfMovementType)
        {
            this.sceneObject = sceneObject;
            this.selfMovementType = selfMovementType;
            originalPosition = sceneObject.Position;
        }

        private void SetUp(GameObject sceneObject, SelfMovementTypes selfMovementType,
            RotationAxis rotateAroundAxis)
        {
            this.sceneObject = sceneObject;
            this.selfMovementType = selfMovementType;
            this.rotateAroundAxis = rotateAroundAxis;
            originalPosition = sceneObject.Position;
        }

        /// <summary>
        /// Only raises the flag. The target must already be in moveOutPosition, and the movement
        /// happens in later Update calls while the mode is MoveOut or MoveInPath.
        /// </summary>
        public void MoveOutReset()
        {
            moveOutActive = true;
        }

        /// <summary>
        /// SetMoveInPositions must already have stored at least one point, because this reads index
        /// 0 at once. The object then heads for the first point, and the path walk advances from
        /// there.
        /// </summary>
        public void MoveInPathReset()
        {
            moveInPathIndex = 0;
            moveOutPosition = moveInPathPositions[moveInPathIndex];
            moveOutActive = true;
            moveInPathActive = true;
        }

        /// <summary>
        /// Circling starts again from angle 0.
        /// </summary>
        public override void SetDefaultRotation()
        {
            rotationAngle = 0;
        }

        /// <summary>
        /// Copies the points into a new array, so later changes to the caller's array don't alter
        /// the path. Calling it during a walk swaps the list but keeps moveInPathIndex.
        /// </summary>
        public void SetMoveInPositions(params Vector3[] positions)
        {
            moveInPathPositions = new Vector3[positions.Length];

            for (int i = 0; i < positions.Length; i++)
            {
                moveInPathPositions[i] = positions[i];
            }
        }

        public override void Update()
        {        

            // Hidden objects don't move and their mode state doesn't advance, so a movement
            // resumes where it stopped once the object is visible again.
            if (sceneObject.Visible == true)
            {   
               
                if (selfMovementType == SelfMovementTypes.Rotation)
                {
                    // The rotation delta is added again on each update, so a value of (0, 0.01, 0)
                    // turns the object a further 0.01 about Y on every call.
                    if(rotationOn)
                    sceneObject.EulerRotation += rotation;
                }

                if (selfMovementType == SelfMovementTypes.Wobble)
                {
                    if (wobbleOn)
                    {
                        // The offset is a Lerp between -wobbleIntensity and wobbleIntensity by a
                        // random amount from RandomVarClass; an amount of 0.5 adds nothing. Each
                        // turn adds to the earlier ones rather than swinging around a fixed rest
                        // angle.
                        if (woobleFlag == true)
                        {
                            sceneObject.EulerRotation += new Vector3(0f, MathHelper.Lerp(-wobbleIntensity,
                                wobbleIntensity, RandomVarClass.GetRandomFloat()), 0f);
                            woobleFlag = false;
                        }
                        else
                        {
                            sceneObject.EulerRotation += new Vector3(0f, 0f, MathHelper.Lerp(-wobbleIntensity,
                                wobbleIntensity, RandomVarClass.GetRandomFloat()));
                            woobleFlag = true;
                        }
                    }
                }

                if (selfMovementType == SelfMovementTypes.Jumping)
                {
                    // Taken fresh on every update, so the ground point follows any X or Z change
                    // made elsewhere, and the return step always puts Y at 0, whatever height the
                    // object began at.
                    originalPosition = new Vector3(sceneObject.Position.X, 0.0f, sceneObject.Position.Z);

                    if (jumpingOn)
                    {
                        if (jumpFlag == true)
                        {
                            sceneObject.Position += new Vector3(0f, MathHelper.Lerp(-jumpingIntensity,
                                jumpingIntensity, RandomVarClass.GetRandomFloat()), 0f);
                            jumpFlag = false;
                        }
                        else
                        {
                            // The alternate update undoes the jump. For example, with intensity 2
                            // and a random amount of 0.75, Lerp gives -2 + 4·0.75 = 1, so the
                            // object rises by 1 and then comes back to Y = 0.
                            sceneObject.Position = originalPosition;
                            jumpFlag = true;
                        }
                    }
                }

                if (selfMovementType == SelfMovementTypes.MoveOut)
                {
                    // When the move is inactive, the current position is written back unchanged
                    // and the object stays put.
                    Vector3 nextPosition = sceneObject.Position;
                    
                   
                    if (moveOutActive == true)
                    {
                        nextPosition = MathUtil.NewPositionInDirection(nextPosition, moveOutPosition, moveOutIncrement);

                        // Arrival counts within 0.1 units, and the object is then placed exactly
                        // on the target. For instance, a step that ends 0.06 short snaps onto
                        // moveOutPosition and clears moveOutActive.
                        if (Vector3.Distance(nextPosition, moveOutPosition) <= 0.1f)
                        {                            
                            nextPosition = moveOutPosition;
                            moveOutActive = false;
                        }
                    }
                    sceneObject.Position = nextPosition;
                }

                if (selfMovementType == SelfMovementTypes.MoveInPath)
                {
                    Vector3 nextPosition = sceneObject.Position;
                    // Once moveInPathActive is false, after the last point, the object keeps its
                    // position until MoveInPathReset starts the path again.
                    if (moveInPathActive == true)
                    {
                        // While moving, this is the same step-and-snap as MoveOut, aimed at the
                        // current path point.
                        if (moveOutActive == true)
                        {
                            nextPosition = MathUtil.NewPositionInDirection(nextPosition, moveOutPosition, moveOutIncrement);

                            if (Vector3.Distance(nextPosition, moveOutPosition) <= 0.1f)
                            {
                                nextPosition = moveOutPosition;
                                moveOutActive = false;
                            }
                        }
                        else
                        {
                            // This branch runs on the update after arrival, so the object pauses
                            // for one update at every point. After the last point the path ends
                            // and the object stays where it is.
                            moveInPathIndex +=1;
                            // For example, with three points, arriving at index 2 and then
                            // stepping the index to 3 ends the walk, leaving the object on the
                            // third point.
                            if (moveInPathIndex < moveInPathPositions.Length)
                            {
                                moveOutPosition = moveInPathPositions[moveInPathIndex];
                                MoveOutReset();
                            }
                            else moveInPathActive = false;

                        }
                    }
                    sceneObject.Position = nextPosition;
                }


                if (selfMovementType == SelfMovementTypes.Oscillating)
                {
                    if (oscillatingOn)
                    {
                        Vector3 nextPosition = sceneObject.Position;

                        // The object steps toward oscPosition1 while the flag is true and toward
                        // oscPosition2 otherwise. The direction flips only when a step lands
                        // between 0.5 and 1 unit from the point being approached: ending 0.8 away
                        // flips it, and the next update heads for the other point.
                        if (oscillateFlag == true)
                        {
                            nextPosition = MathUtil.NewPositionInDirection(nextPosition, oscPosition1, oscillateIncrement);

                            if (Vector3.Distance(nextPosition, oscPosition1) <= 1 && Vector3.Distance(nextPosition, oscPosition1) >= 0.5)
                            {
                                // Inside this branch the flag is always true, so this turns the
                                // object toward oscPosition2.
                                if (oscillateFlag == true) oscillateFlag = false;
                                else oscillateFlag = true;
                            }

                            sceneObject.Position = nextPosition;
                        }
                        else
                        {
                            nextPosition = MathUtil.NewPositionInDirection(nextPosition, oscPosition2, oscillateIncrement);

                            if (Vector3.Distance(nextPosition, oscPosition2) <= 1 && Vector3.Distance(nextPosition, oscPosition2) >= 0.5)
                            {
                                // Inside this branch the flag is always false, so this turns the
                                // object back toward oscPosition1.
                                if (oscillateFlag == true) oscillateFlag = false;
                                else oscillateFlag = true;
                            }

                            sceneObject.Position = nextPosition;
                        }
                    }
                }

                if (selfMovementType == SelfMovementTypes.Circling)
                {
                    if (circlingOn)
                    {
                        // Starting from circlingPoint keeps the coordinate along the chosen axis
                        // equal to the point's. For example, circling about Y keeps the object's
                        // height at circlingPoint.Y.
                        circlingPosition = circlingPoint;

                        // The radius is the full 3D distance, so an offset along the axis also
                        // widens the circle. Center (0,0,0) and point (3,4,0) about Y give radius
                        // 5, and the object runs through X = 5·cos(angle), Z = 5·sin(angle) at
                        // height 4.
                        radius = Vector3.Distance(circlingPoint, circlingCenter);

                        rotationAngle += rotationIncr;

                        // Wraps the angle near 2π back to 0; with CirclingSpeed 0.01 this happens
                        // after about 629 updates.
                        if(rotationAngle > 6.28f)
                        { 
                            rotationAngle = 0;
                        }

                        // The axis value decides which two coordinates trace the circle; for
                        // AxisZ, X and Y change and Z stays.
                        if(rotateAroundAxis == RotationAxis.AxisZ)
                        {
                            circlingPosition.X = circlingCenter.X + radius * (float)Math.Cos(rotationAngle);
                            circlingPosition.Y = circlingCenter.Y + radius * (float)Math.Sin(rotationAngle);
                        }
                        if(rotateAroundAxis == RotationAxis.AxisX)
                        {
                            circlingPosition.Y = circlingCenter.Y + radius * (float)Math.Cos(rotationAngle);
                            circlingPosition.Z = circlingCenter.Z + radius * (float)Math.Sin(rotationAngle);
                        }
                        if(rotateAroundAxis == RotationAxis.AxisY)
                        {
                            circlingPosition.X = circlingCenter.X + radius * (float)Math.Cos(rotationAngle);
                            circlingPosition.Z = circlingCenter.Z + radius * (float)Math.Sin(rotationAngle);
                        }
                        
                        

                        // Written on every update, so the object jumps onto the circle on its
                        // first circling update even if it started elsewhere.
                        sceneObject.Position = circlingPosition;
                    }
                }
            }
        }

        // Implementing the IDisposable interface
        public override void Dispose()
        {
            Dispose(true);

            // Tell the garbage collection that we already freed out memory,
            // so it doesn't have to call the destructor for us.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Takes the lock on this instance; with disposing true, nothing held here needs releasing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Make sure that only one thread is trying to dispose of the object at a given time.
            lock (this)
            {
                if (disposing)
                {
                }
            }
        }

        /// <summary>
        /// Adds this movement to the given screen's components list only when it is not already
        /// there, so repeated calls leave a single entry.
        /// </summary>
        public void AssignParent(GameScreen parent)
        {
            if (!parent.components.Contains(this))
            {
                parent.components.Add(this);
            }
        }
    }
}
