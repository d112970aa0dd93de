#region File Description
//-----------------------------------------------------------------------------
// CameraScripting.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
#endregion

namespace ValdaLor
{
    /// <summary>
    /// Plays an ordered list of camera self-movement types one after another, copying the stored
    /// parameters into a CameraSelfMovement for each type and polling that object's active flags
    /// every update to know when to move on.
    /// </summary>
    public class CameraScripting1 : IDisposable
    {
        /// <summary>
        /// SceneCamera can replace this field later, but scSelfMovement keeps the camera it was
        /// built with in the constructor.
        /// </summary>
        Camera sceneCamera;
       
        public Camera SceneCamera
        {
            get { return sceneCamera; }
            set { sceneCamera = value; }
        }
        
        /// <summary>
        /// Does the actual moving; this class only configures it and reads its active and on flags.
        /// </summary>
        CameraSelfMovement scSelfMovement;

        /// <summary>
        /// Null until AddScriptingTypes runs; SetScriptingActive reads entry 0, so at least one
        /// type must have been added first.
        /// </summary>
        SelfCameraMovementTypes[] scriptingTypes;
        
        /// <summary>
        /// Index of the running type in scriptingTypes; it reaches scriptingTypes.Length once the
        /// last type has finished.
        /// </summary>
        int currentIndex; 
        /// <summary>
        /// Its active flag is set false when a movement finishes, which makes the same update call
        /// load the next type.
        /// </summary>
        CameraScriptingStructure currentScriptingStructure;
        /// <summary>
        /// Gates all work in UpdateCameraScripting and is cleared once the sequence runs past its
        /// last entry.
        /// </summary>
        bool scriptingActive;

        public bool ScriptingActive
        {
            get { return scriptingActive; }
            set { scriptingActive = value; }
        }

        public CameraScriptingStructure CurrentScriptingStructure
        {
            get { return currentScriptingStructure; }
            set { currentScriptingStructure = value; }
        }
        
        //circling axis
        RotationAxis rotateAroundAxis = RotationAxis.AxisY;

        //constructors
        public CameraScripting1()
        {
            sceneCamera = Engine.Services.GetService<Camera>();
            scSelfMovement = new CameraSelfMovement(sceneCamera);
        }

        public CameraScripting1(Camera camera)
        {
            sceneCamera = camera;
            scSelfMovement = new CameraSelfMovement(sceneCamera);
        }

        ///
        /// method to add self-movement types and variables
        /// 
        public void AddScriptingTypes(params SelfCameraMovementTypes[] cameraScriptingTypes)
        {
            // Copies into a new array, so each call replaces the whole earlier sequence; a type
            // may appear more than once and then runs once per entry.
            scriptingTypes = new SelfCameraMovementTypes[cameraScriptingTypes.Length];

            for (int i = 0, e = cameraScriptingTypes.Length; i < e; i++)
            {
                scriptingTypes[i] = cameraScriptingTypes[i];
            }

        }

        Vector3 moveOutPosition;
        /// <summary>
        /// Shared with AddParametersForMoveInPath, which also writes this field, so whichever of
        /// the two is called last sets the speed for both movement types.
        /// </summary>
        float moveOutIncrement;

        Vector3 [] moveInPathPositions;
        //method to set up a out movement
        public void AddParametersForMoveOut(Vector3 MoveOutPosition, float MoveOutIncrement)
        {
            moveOutPosition = MoveOutPosition;
            moveOutIncrement = MoveOutIncrement;
        }

        //method to set up a circulating movement
        Vector3 center;
        Vector3 pointOnCircle;
        float rotationIncr;
        /// <summary>
        /// This overload leaves rotationOnce, rotationHalf and rotateAroundAxis at whatever an
        /// earlier call set, or at false, false and AxisY if none did.
        /// </summary>
        public void AddParametersForCircling(Vector3 Center,
                     Vector3 PointOnCircle,float RotationIncrement)
        {
            center = Center;
            pointOnCircle = PointOnCircle;
            rotationIncr = RotationIncrement;
        }

        bool rotationOnce;
        bool rotationHalf;
        public void AddParametersForCircling(Vector3 Center, Vector3 PointOnCircle, 
                                             float RotationIncrement, bool RotationOnce,
                                             bool RotationHalf)
        {
            center = Center;
            pointOnCircle = PointOnCircle;
            rotationIncr = RotationIncrement;
            rotationOnce = RotationOnce;
            rotationHalf = RotationHalf;
        }

        public void AddParametersForCircling(Vector3 Center, Vector3 PointOnCircle,
                                             float RotationIncrement, bool RotationOnce,
                                             bool RotationHalf, RotationAxis RotateAroundAxis)
        {
            center = Center;
            pointOnCircle = PointOnCircle;
            rotationIncr = RotationIncrement;
            rotationOnce = RotationOnce;
            rotationHalf = RotationHalf;
            rotateAroundAxis = RotateAroundAxis;
        }

        /// <summary>
        /// Writes the same fields as the circling overloads, so a later call to either one
        /// overwrites the values of the other.
        /// </summary>
        public void AddParametersForOscillating(Vector3 Center, Vector3 PointOnCircle,
                                             float RotationIncrement, bool RotationOnce,
                                             bool RotationHalf, RotationAxis RotateAroundAxis)
        {
            center = Center;
            pointOnCircle = PointOnCircle;
            rotationIncr = RotationIncrement;
            rotationOnce = RotationOnce;
            rotationHalf = RotationHalf;
            rotateAroundAxis = RotateAroundAxis;
        }

        public void AddParametersForMoveInPath(float MoveOutIncrement, 
                                               params Vector3[] positions)
        {
            // The positions are copied into a new array, so later changes to the caller's array do
            // not reach the path.
            moveInPathPositions = new Vector3[positions.Length];

            for (int i = 0, e = positions.Length; i < e; i++)
            {
                moveInPathPositions[i] = positions[i];
            }

            moveOutIncrement = MoveOutIncrement;
        }

        

        /// <summary>
        /// method that sets motions sequence 
        /// </summary>
        public void SetScriptingActive()
        {

            // The type is stored before ChangeScriptingType runs because that method branches on
            // currentScriptingType; with no types added this line throws.
            currentScriptingStructure.currentScriptingType =
                                               scriptingTypes[0];
            currentIndex = 0; 
            scSelfMovement.CameraSelfMovementType = 
                           currentScriptingStructure.currentScriptingType;
            //call the change type movement method
            ChangeScriptingType();
            currentScriptingStructure.active = true;
            scriptingActive = true;
        }

        /// <summary>
        /// changes scripting type,calls scene movements
        /// methods,reset scene movements
        /// </summary>
        public void ChangeScriptingType()
        {


            //configure for linear movement type
            if (currentScriptingStructure.currentScriptingType == 
                                  SelfCameraMovementTypes.Moveout)
            {
                scSelfMovement.MoveOutPosition = moveOutPosition;
                scSelfMovement.MoveOutIncrement = moveOutIncrement;
                scSelfMovement.MoveOutReset();
            }

            if (currentScriptingStructure.currentScriptingType ==
                                      SelfCameraMovementTypes.MoveInPath)
            {
                scSelfMovement.SetMoveInPositions(moveInPathPositions);
                scSelfMovement.MoveOutIncrement = moveOutIncrement; 
                scSelfMovement.MoveInPathReset();
            }

            if (currentScriptingStructure.currentScriptingType ==
                                  SelfCameraMovementTypes.Oscillating)
            {
                // Only switches oscillation on; the center, point and increment stored by
                // AddParametersForOscillating are not passed on here.
                scSelfMovement.OscillatingOn = true;
            }

            //configure for circling movement type
            if (currentScriptingStructure.currentScriptingType ==
                                   SelfCameraMovementTypes.Circling)
            {
                scSelfMovement.CirclingCenter = center;
                scSelfMovement.CirclingPoint = pointOnCircle;
                scSelfMovement.RotationIncrement = rotationIncr;
                scSelfMovement.CirclingOnce = rotationOnce;
                scSelfMovement.CirclingHalf = rotationHalf;
                scSelfMovement.RotateAroundAxis = rotateAroundAxis;
                scSelfMovement.CirclingReset();
            }
            
        }


        /// <summary>
        ///  this method must be called in the 
        ///  overriden update method
        ///  of the user created screen class 
        ///  if this class is used
        /// </summary>
        public void UpdateCameraScripting()
        {
            // Does nothing until SetScriptingActive has run, and again after the sequence ends.
            if (scriptingActive)
            {
                //test for condition of self-movement completion to 
                //change to next type
                if (currentScriptingStructure.currentScriptingType ==
                                          SelfCameraMovementTypes.Moveout)
                {
                    // A finished movement advances the index at once, so the switch below happens
                    // in the same call. For example, with types Moveout then Circling, when the
                    // move-out ends the index becomes 1, Circling is configured and marked active;
                    // when circling ends the index becomes 2, which is not below 2, so scripting
                    // stops.
                    if (scSelfMovement.MoveOutActive == false)
                    {
                        currentScriptingStructure.active = false;
                        currentIndex++;
                    }
                }

                if (currentScriptingStructure.currentScriptingType ==
                                     SelfCameraMovementTypes.MoveInPath)
                {
                    if (scSelfMovement.MoveInPathActive == false)
                    {
                        currentScriptingStructure.active = false;
                        currentIndex++;
                    }
                }

                if (currentScriptingStructure.currentScriptingType ==
                                     SelfCameraMovementTypes.Oscillating)
                {
                    if (scSelfMovement.OscillatingOn == false)
                    {
                        currentScriptingStructure.active = false;
                        currentIndex++;
                    }
                }

                if (currentScriptingStructure.currentScriptingType ==
                                           SelfCameraMovementTypes.Circling)
                {
                    if (scSelfMovement.CirclingOn == false)
                    {
                        currentScriptingStructure.active = false;
                        currentIndex++;
                    }
                }

                //setting the next scene to active
                if (currentIndex < scriptingTypes.Length)
                {

                    // Only a movement marked finished above is replaced, so a running one is never
                    // reconfigured midway.
                    if (currentScriptingStructure.active == false)
                    {
                        currentScriptingStructure.currentScriptingType =
                                       scriptingTypes[currentIndex];
                        scSelfMovement.CameraSelfMovementType =
                            currentScriptingStructure.currentScriptingType;
                        //call the change scene move method
                        ChangeScriptingType();
                        currentScriptingStructure.active = true;
                    }
                }
                else
                {
                    // Stops the sequence; the last type stays in currentScriptingStructure with
                    // active false, and SetScriptingActive restarts from entry 0.
                    scriptingActive = false;
                }
            }
        }
        #region IDisposable Members

        ///
        /// Releases the scripting data. Subclasses override Dispose(Boolean)
        /// to dispose their own resources.
        /// 
        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer in this class, so this only tells the runtime that no
            // finalization is needed for the object.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    // After this, SetScriptingActive or an update with scripting still active
                    // would throw on the null array, so the instance cannot be reused.
                    scriptingTypes = null;
                    moveInPathPositions = null; 
                }

            }
        }
        #endregion
    }

}
