using System;
using System.Linq;
using ValdaLor;
using Microsoft.Xna.Framework;

namespace ValdaLor
{
    /// <summary>
    /// Free movement component for moving objects
    /// </summary>
    public class BasicFreeMovement:BasicMovement
    {
        #region Properties/Variables
        /// <summary>
        /// The behaviour state of this movement instance
        /// </summary>
        public BehaviourState BehaviourState
        {
            get { return behaviourState; }
            set { behaviourState = value; }
        }
        private BehaviourState behaviourState;

        /// <summary>
        /// The boundary condition state of this movement instance
        /// </summary>
        public BoundaryConditionState BoundaryConditionState
        {
            get { return boundaryConditionState; }
            set { boundaryConditionState = value; }
        }
        private BoundaryConditionState boundaryConditionState;

        public GameObject TargetObject
        {
            get { return targetObject; }
            set { targetObject = value; }
        }

        public override GameObject SceneObject
        {
            get { return sceneObject; }
            set { sceneObject = value; }
        }

        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        /// <summary>
        /// Turn speed of the object in radians
        /// </summary>
        public float TurnSpeed
        {
            get { return turnSpeed; }
            set { turnSpeed = value; }
        }

        public float EvadingDistance
        {
            get { return evadingDistance; }
            set { evadingDistance = value; }
        }
        private float evadingDistance = 30;

        /// <summary>
        /// The object representing this movement component
        /// </summary>
        private GameObject sceneObject;

        /// <summary>
        /// The object which the current scene object is in relation to
        /// Can be a follower or an evader for example
        /// </summary>
        private GameObject targetObject;

        /// <summary>
        /// Movement speed of the object
        /// </summary>
        private float speed;

        /// <summary>
        /// Turn speed of the object in radians
        /// </summary>
        private float turnSpeed;

        /// <summary>
        /// The angle of rotation for the 2D object
        /// </summary>
        private float zRotation;

        /// <summary>
        /// The angle of rotation for the 3D object
        /// </summary>
        private float yRotation;

        /// <summary>
        /// Rotation of the launch direction, taken from the target when the shot is launched
        /// </summary>
        private Matrix launchRotation = Matrix.Identity;

        /// <summary>
        /// Flag to indicate whether or not the distance is away from the target object
        /// </summary>
        private bool awayFlag;

        /// <summary>
        /// The heading of the object if it is classified as 2D or 3D
        /// </summary>
        private Vector3 heading;

        /// <summary>
        /// Wander direction for wandering objects
        /// </summary>
        private Vector3 wanderDirection;

        /// <summary>
        /// Chase direction for chasing objects
        /// </summary>
        private Vector3 chasingDirection;

        /// <summary>
        /// Evade direction for evading objects
        /// </summary>
        private Vector3 evadingDirection;

        /// <summary>
        /// Flag to enable the effect of being fired
        /// </summary>
        private bool fireFlag;
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Constructor with sceneObject argument
        /// </summary>
        /// <param name="sceneObject">The GameObject instance</param>
        public BasicFreeMovement(GameObject sceneObject)
            :base(sceneObject.parent)
        {
            // Speed and TurnSpeed stay 0 until SetParameters is called, so no behaviour moves the
            // object before then.
            SetUp(sceneObject, null, BehaviourState.Idle);
        }

        /// <summary>
        /// Constructor with sceneObject and behaviour state arguments
        /// </summary>
        /// <param name="sceneObject">The GameObject instance</param>
        /// <param name="behaviourState">The behaviour state to be assigned</param>
        public BasicFreeMovement(GameObject sceneObject, BehaviourState behaviourState)
            :base(sceneObject.parent)
        {
            SetUp(sceneObject, null, behaviourState);
        }

        /// <summary>
        /// sceneObject must not be null, because the base call reads sceneObject.parent before
        /// SetUp runs.
        /// </summary>
        public BasicFreeMovement(GameObject sceneObject, GameObject targetObject, BehaviourState behaviourState)
            : base(sceneObject.parent)
        {
            SetUp(sceneObject, targetObject, behaviourState);
        }

        /// <summary>
        /// This overload takes the parent screen explicitly instead of reading it from
        /// sceneObject.parent.
        /// </summary>
        public BasicFreeMovement(GameObject sceneObject, GameObject targetObject, BehaviourState behaviourState, GameScreen parent)
            : base(parent)
        {
            SetUp(sceneObject, targetObject, behaviourState);
        }

        /// <summary>
        /// Sets up the local variables to those passed in
        /// </summary>
        /// <param name="sceneObject"></param>
        /// <param name="targetObject"></param>
        /// <param name="behaviourState"></param>
        private void SetUp(GameObject sceneObject, GameObject targetObject, BehaviourState behaviourState)
        {
            this.sceneObject = sceneObject;
            this.targetObject = targetObject;
            this.behaviourState = behaviourState;
        }
        #endregion

        #region Implementation

        #region Wander Method
        /// <summary>
        /// The logic of wandering an object 2D
        /// </summary>
        /// <param name="position">The GameObject's position</param>
        /// <param name="wanderDirection">The wander direction of the object</param>
        /// <param name="orientation">The current orientation of the object</param>
        /// <param name="turnSpeed">The turn speed of the object</param>
        private static void Wander2D(Vector3 position, ref Vector3 wanderDirection, ref float orientation, float turnSpeed)
        {
            // Randomly adjust the wander direction in the X and Y axis
            wanderDirection.X += MathHelper.Lerp(-0.25f, 0.25f, RandomVarClass.GetRandomFloat());
            // For a random value r the nudge is -0.25 + 0.5r, so r = 0.5 leaves this component
            // unchanged.
            wanderDirection.Y += MathHelper.Lerp(-0.25f, 0.25f, RandomVarClass.GetRandomFloat());
            wanderDirection.Z = position.Z;
            // Normalise the wander direction
            if (wanderDirection != Vector3.Zero)
            {
                // Normalizing a zero vector would give NaN components, which would then spread
                // into the orientation and the position.
                wanderDirection.Normalize();
            }
            // Update the current orientation
            orientation = TurnToFace2D(position, position + wanderDirection, orientation, turnSpeed);
        }


        /// <summary>
        /// The logic of wandering an object 3D
        /// </summary>
        /// <param name="position">The GameObject's position</param>
        /// <param name="wanderDirection">The wander direction of the object</param>
        /// <param name="orientation">The current orientation of the object</param>
        /// <param name="turnSpeed">The turn speed of the object</param>
        private static void Wander3D(Vector3 position, ref Vector3 wanderDirection, ref float orientation, float turnSpeed)
        {
            // Randomly adjust the wander direction in the X and Z axis
            wanderDirection.X += MathHelper.Lerp(-0.25f, 0.25f, RandomVarClass.GetRandomFloat());
            wanderDirection.Z += MathHelper.Lerp(-0.25f, 0.25f, RandomVarClass.GetRandomFloat());
            wanderDirection.Y = position.Y;
            // Normalise the wander direction
            if (wanderDirection != Vector3.Zero)
            {
                // Normalizing a zero vector would give NaN components, which would then spread
                // into the orientation and the position.
                wanderDirection.Normalize();
            }
            // Update the current orientation
            orientation = TurnToFace3D(position, position + wanderDirection, orientation, turnSpeed);
        }
        #endregion

        #region TurnToFace Method
        /// <summary>
        /// Calculate the amount to change the orientation so that
        /// the object will turn towards a given GameObject in 2D
        /// </summary>
        /// <param name="position">The GameObject's position</param>
        /// <param name="faceThis">Vector to face towards</param>
        /// <param name="currentAngle">The current facing of the object</param>
        /// <param name="turnSpeed">The turn speed of the object</param>
        /// <returns>A float of the modified angle</returns>
        private static float TurnToFace2D(Vector3 position, Vector3 faceThis, float currentAngle, float turnSpeed)
        {
            // Get the axis to face in
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;
            // In 2D the facing angle is measured in the X/Y plane.
            float desiredAngle = (float)Math.Atan2(y, x);
            // The difference is wrapped before clamping, so the clamp limits the wrapped turn
            // rather than the raw subtraction.
            float dif = Util.WrapAngle(desiredAngle - currentAngle);
            // Limits each call to at most turnSpeed radians. Example: with a needed turn of 0.5
            // and turnSpeed 0.1, the angle changes by 0.1 this frame.
            dif = MathHelper.Clamp(dif, -turnSpeed, turnSpeed);
            return Util.WrapAngle(currentAngle + dif);
        }

        /// <summary>
        /// Calculate the amound to change the orientation so that
        /// the object will turn towards a given GameObject in 3D
        /// </summary>
        /// <param name="position">The GameObject's position</param>
        /// <param name="faceThis">Vector to face towards</param>
        /// <param name="currentAngle">The current facing of the object</param>
        /// <param name="turnSpeed">The turn speed of the object</param>
        /// <returns>A float of the modified angle</returns>
        private static float TurnToFace3D(Vector3 position, Vector3 faceThis, float currentAngle, float turnSpeed)
        {
            // Get the axis to face in
            float x = faceThis.X - position.X;
            float z = faceThis.Z - position.Z;
            // In 3D the facing angle is a yaw in the X/Z plane (0 along +X, Pi/2 along -Z, as the
            // heading built from it), and Y is ignored.
            float desiredAngle = (float)Math.Atan2(-z, x);
            float dif = Util.WrapAngle(desiredAngle - currentAngle);
            dif = MathHelper.Clamp(dif, -turnSpeed, turnSpeed);
            return Util.WrapAngle(currentAngle + dif);
        }
        #endregion

        /// <summary>
        /// Sets up the free movement component parameters
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="turnSpeed"></param>
        /// <param name="boundaryConditionState"></param>
        public void SetParameters(float speed, float turnSpeed, BoundaryConditionState boundaryConditionState)
        {
            this.speed = speed;
            this.turnSpeed = turnSpeed;
            this.boundaryConditionState = boundaryConditionState;
            // awayFlag is set here so the next fired frame snaps to the target and captures a
            // direction.
            awayFlag = true;
        }
        #endregion

        #region Update
        /// <summary>
        /// Implements the free movement behaviour
        /// </summary>
        public override void Update()
        {
            // All movement, terrain following and edge handling are skipped while the object is
            // hidden.
            if (sceneObject.Visible)
            {
                if (sceneObject.MoveOnTerrain && sceneObject.ComponentType == ComponentType.Type3D)
                {
                    // Terrain following runs before any behaviour, so this frame's move starts
                    // from the snapped height. Example: terrain height 10 and Scale.Y 0.5 give Y =
                    // 11.
                    sceneObject.Position = new Vector3(sceneObject.Position.X,
                        Utilities.TerrainInfo.GetHeightAt(sceneObject.Position.X, sceneObject.Position.Z) + sceneObject.Scale.Y * 2,
                        sceneObject.Position.Z);
                }

                #region Wander Method
                if (behaviourState == BehaviourState.Wander)
                {
                    // 2D and 3D wandering
                    if (sceneObject.ComponentType == ComponentType.Type2D)
                    {
                        Wander2D(sceneObject.Position, ref wanderDirection, ref zRotation, turnSpeed);
                        // Heading is a unit vector rebuilt from the angle in the X/Y plane, so
                        // speed is the distance moved per frame.
                        heading = new Vector3((float)Math.Cos(zRotation), (float)Math.Sin(zRotation), 0);
                    }
                    else
                    {
                        Wander3D(sceneObject.Position, ref wanderDirection, ref yRotation, turnSpeed);
                        heading = new Vector3((float)Math.Cos(yRotation), 0, (-(float)Math.Sin(yRotation)));
                    }
                    // Speed is applied once per Update call with no elapsed time, so distance per
                    // second depends on how often Update runs.
                    sceneObject.Position += (heading * speed);
                }
                #endregion

                #region Chasing Method
                if (behaviourState == BehaviourState.Chasing)
                {
                    if (targetObject != null)
                    {
                        // With no target, the last chase point is kept. Before any target is set
                        // it is Vector3.Zero, so the object heads for the origin.
                        chasingDirection = targetObject.Position;
                    }
                    if (sceneObject.ComponentType == ComponentType.Type2D)
                    {
                        zRotation = TurnToFace2D(sceneObject.Position, chasingDirection, zRotation, turnSpeed);
                        heading = new Vector3((float)Math.Cos(zRotation), (float)Math.Sin(zRotation), 0);
                        sceneObject.Position += heading * speed;
                    }
                    else
                    {
                        // The 3D chase moves straight along the normalized offset and does not
                        // change yRotation. At the chase point there is no offset to
                        // normalize, so the object stays.
                        Vector3 dir = chasingDirection - sceneObject.Position;
                        if (dir != Vector3.Zero)
                            sceneObject.Position += Vector3.Normalize(dir) * speed;
                    }
                }
                #endregion

                #region Evading Method
                if (behaviourState == BehaviourState.Evade)
                {
                    // With no target, distance is measured from the origin and evadingDirection
                    // keeps its last value, which starts as Vector3.Zero.
                    float distance = Vector3.Distance(sceneObject.Position, Vector3.Zero);
                    if (targetObject != null)
                    {
                        evadingDirection = targetObject.Position;
                        distance = Vector3.Distance(sceneObject.Position, evadingDirection);
                    }

                    // The object flees only inside evadingDistance (default 30). Example: at 25
                    // units it flees, and at 31 it wanders.
                    if (distance <= evadingDistance)
                    {
                        if (sceneObject.ComponentType == ComponentType.Type2D)
                        {
                            zRotation = TurnToFace2D(sceneObject.Position, evadingDirection, zRotation, turnSpeed);
                            heading = new Vector3((float)Math.Cos(zRotation), (float)Math.Sin(zRotation), 0);
                        }
                        else
                        {
                            yRotation = TurnToFace3D(sceneObject.Position, evadingDirection, yRotation, turnSpeed);
                            heading = new Vector3((float)Math.Cos(yRotation), 0, (-(float)Math.Sin(yRotation)));
                        }
                        // The object turns toward the point it evades and then moves backwards, so
                        // it faces the threat while backing away.
                        sceneObject.Position -= heading * speed;
                    }
                    else
                    {
                        if (sceneObject.ComponentType == ComponentType.Type2D)
                        {
                            Wander2D(sceneObject.Position, ref wanderDirection, ref zRotation, turnSpeed);
                            heading = new Vector3((float)Math.Cos(zRotation), (float)Math.Sin(zRotation), 0);
                        }
                        else
                        {
                            Wander3D(sceneObject.Position, ref wanderDirection, ref yRotation, turnSpeed);
                            heading = new Vector3((float)Math.Cos(yRotation), 0, (-(float)Math.Sin(yRotation)));
                        }
                        // Outside evading range the object wanders, using the same steps as the
                        // Wander state.
                        sceneObject.Position += heading * speed;
                    }
                }
                #endregion

                #region Firing Method
                // FireAway moves nothing until Fire() has been called. A hidden FireAway object
                // stays still until Fire() is called again.
                if (fireFlag)
                {
                    if (behaviourState == BehaviourState.FireAway)
                    {
                        if (awayFlag)
                        {
                            if (sceneObject.ComponentType == ComponentType.Type2D)
                            {
                                // The firing direction is taken once from the target's rotation
                                // (roll only in 2D; yaw and roll in 3D). It is kept in launchRotation
                                // for every later frame, so the shot flies straight even if the target
                                // turns afterwards.
                                launchRotation = Matrix.CreateFromYawPitchRoll(0, 0, targetObject.EulerRotation.Z);
                                // The shot starts at the target's position, so the target acts as
                                // the launcher here.
                                sceneObject.Position = targetObject.Position;
                            }
                            else
                            {
                                launchRotation = Matrix.CreateFromYawPitchRoll(targetObject.EulerRotation.Y, 0, targetObject.EulerRotation.Z);
                                sceneObject.Position = targetObject.Position;
                            }
                            // Clearing this makes the snap and the direction capture happen once
                            // per Fire() call. Fire() or SetParameters sets it again.
                            awayFlag = false;
                        }
                        // Vector3.Right rotated by launchRotation is the launch direction. With no
                        // rotation it stays (1,0,0), so the shot moves +speed in X each frame.
                        sceneObject.Position += Vector3.Normalize(Vector3.Transform(Vector3.Right, launchRotation)) * speed;
                    }
                }
                #endregion

                #region Boundry Conditions
                // This fires for any edge type in the list. Only the Death state acts on it; other
                // states leave the object visible.
                if (sceneObject.BoundryType == BoundaryTypes.Left ||
                            sceneObject.BoundryType == BoundaryTypes.Right ||
                            sceneObject.BoundryType == BoundaryTypes.Top ||
                            sceneObject.BoundryType == BoundaryTypes.Bottom ||
                            sceneObject.BoundryType == BoundaryTypes.Forward ||
                            sceneObject.BoundryType == BoundaryTypes.Back)
                {
                    if (boundaryConditionState == BoundaryConditionState.Death)
                    {
                        // Update does nothing while Visible is false, so a hidden object stops
                        // moving and stops following the terrain.
                        sceneObject.Visible = false;
                        // Clearing fireFlag means a FireAway object needs another Fire() before it
                        // moves again.
                        if (behaviourState == BehaviourState.FireAway)
                            fireFlag = false;
                    }
                }
                #endregion
            }
        }
        #endregion

        #region Firing
        /// <summary>
        /// Sets the fire flag to be true
        /// </summary>
        public void Fire()
        {
            // Firing also needs BehaviourState set to FireAway. Calling this again relaunches from
            // the target's current position and rotation.
            fireFlag = true;
            awayFlag = true;
        }

        /// <summary>
        /// Turns the heading back to angle 0 (+X), as at construction.
        /// </summary>
        public override void SetDefaultRotation()
        {
            zRotation = 0;
            yRotation = 0;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Dispose the object leave the garbage collector to
        /// dispose the rest
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    // Once these are cleared, Update dereferences a null sceneObject, so a
                    // disposed component must not be updated.
                    sceneObject = null;
                    targetObject = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Assigns the parent of the current component instance
        /// to a GameScreen parent
        /// </summary>
        /// <param name="parent"></param>
        public void AssignParent(GameScreen parent)
        {
            // The Contains check stops repeated calls from registering this component twice. A
            // null parent throws here.
            if (!parent.components.Contains(this))
            {
                parent.components.Add(this);
            }
        }
    }
}
