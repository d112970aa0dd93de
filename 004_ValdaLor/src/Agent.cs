using System;
using Microsoft.Xna.Framework;

namespace ValdaLor
{
    /// <summary>
    /// Represents a point of view in the scene, a surveillance camera or Agent that let's the player know what's going on at the scene.
    /// Initially added for supporting surveillance camera concept and surveillance camera television screen in our main game,
    /// then extended to generic concept. Create as many Agents as you want in the scene.
    /// </summary>
    public class Agent : IDisposable
    {
        /// <summary>
        /// Inactive and Dead park the object at outPosition. Ready restores the saved pose. Updated
        /// means the object has moved from that pose since it became Ready.
        /// </summary>
        internal enum AgentStates
        {
            Inactive,
            Ready,
            Updated,
            Dead
        }


        internal AgentStates currentAgentState;
        internal AgentStates previousAgentState;
        internal GameObject sceneObject;

        private string name;
        private Vector3 position;
        private Vector3 eulerRotation;
        private Vector3 scale;
        private Vector3 minPosition;
        private Vector3 maxPosition;
        /// <summary>
        /// Copied from the ref argument at construction; later changes to the caller's variable
        /// have no effect.
        /// </summary>
        private Vector3 outPosition;
        private Vector3 outMinPosition;
        private Vector3 outMaxPosition;
                
        public Agent(GameObject sceneObject,ref Vector3 outPosition)
        {
            this.sceneObject = sceneObject;
            this.outPosition = outPosition;
            // The parked boundary is a box 10 units wide centred on outPosition, e.g. (100,0,0)
            // gives (95,-5,-5) to (105,5,5).
            outMinPosition = outPosition + new Vector3(-5f, -5f, -5f);
            outMaxPosition = outPosition + new Vector3(5f, 5f, 5f);

            // Must run before SetInactiveConditions moves the object, or the saved ready pose
            // would be the parked one.
            GetReadyConditions();

            currentAgentState = AgentStates.Inactive;
            previousAgentState = AgentStates.Inactive;

            SetInactiveConditions();
        }

        /// <summary>
        /// Records the old state; the direct assignments in Update do not touch previousAgentState.
        /// </summary>
        internal void SetCurrentState(AgentStates agentState)
        {
            previousAgentState = currentAgentState;
            currentAgentState = agentState;
        }

        /// <summary>
        /// save agent object's conditions.
        /// </summary>
        private void GetReadyConditions()
        {
            name = sceneObject.Name;
            position = sceneObject.Position;
            eulerRotation = sceneObject.EulerRotation;
            scale = sceneObject.Scale;
            minPosition = sceneObject.MinPosition;
            maxPosition = sceneObject.MaxPosition;
        }

        /// <summary>
        /// reverse a Dead or Inactive state into an Alive state, then update Agent status on next call to Update().
        /// </summary>
        private void SetReadyConditions()
        {
            //remove dead conditions, next call to Update() resets Running coditions if player is still not dead.
            sceneObject.Alive = true;

            sceneObject.Name = name;
            sceneObject.Position = position;
            sceneObject.EulerRotation = eulerRotation;
            sceneObject.Scale = scale;
            sceneObject.SetBoundaryPoints(minPosition, maxPosition);
            sceneObject.Visible = true;
            // Resets only the first BasicMovement bound to this object. sceneObject.parent must be
            // set.
            for (int i = 0, componentsCount = sceneObject.parent.components.Count; i < componentsCount; i++)
            {
                BasicMovement movement = sceneObject.parent.components[i] as BasicMovement;
                if (movement != null && movement.SceneObject == sceneObject)
                {
                    movement.SetDefaultRotation();
                    break;
                }
            }
        }

        /// <summary>
        /// remove any game-object conditions associated with Running/Ready state and put in dead/Inactive state
        /// </summary>
        private void SetInactiveConditions()
        {
            sceneObject.SetBoundaryPoints(outMinPosition, outMaxPosition);
            sceneObject.Position = outPosition;
            sceneObject.Alive = false;
        }

        /// <summary>
        /// execute only once when death state is detected
        /// </summary>
        private void SetDeadConditions()
        {
            sceneObject.SetBoundaryPoints(outMinPosition, outMaxPosition);
            sceneObject.Position = outPosition;
            sceneObject.Alive = false;
        }

        
        public void Update()
        {
            // A hidden parent forces Inactive on every call, whatever the previous state.
            if (!sceneObject.parent.Visible)
            {
                currentAgentState = AgentStates.Inactive;
            }

            if (sceneObject.parent.Visible)
            {
                // A visible object that is not alive is brought back: the state becomes Ready and
                // SetReadyConditions runs in this same call.
                if (sceneObject.Visible && !sceneObject.Alive)
                    currentAgentState = AgentStates.Ready;
            }
            if (currentAgentState == AgentStates.Inactive)
            {
                // Runs on every call while Inactive, so the object is held at outPosition each
                // frame.
                SetInactiveConditions();   
            }
            if (currentAgentState == AgentStates.Ready)
            {
                if (!sceneObject.Alive)
                {
                    SetReadyConditions();                    
                }
            }
            if (currentAgentState == AgentStates.Dead)
            {
                // Runs only while the object is still alive, so the parking happens once per
                // death.
                if (sceneObject.Alive)
                {
                    SetDeadConditions();
                    
                }
            }

            if (currentAgentState != AgentStates.Inactive || currentAgentState != AgentStates.Dead)
            {
                if (currentAgentState == Agent.AgentStates.Ready)
                {
                    // Uses exact vector equality, so any movement from the saved pose counts.
                    // Updated then stays until the parent is hidden or the object stops being
                    // alive.
                    if (sceneObject.Position != position ||
                        sceneObject.EulerRotation != eulerRotation ||
                        sceneObject.Scale != scale  )
                    {
                        previousAgentState = currentAgentState;
                        currentAgentState = AgentStates.Updated;
                    }
                }
            }

            

            
        }



        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {

                }
            }
        }
    }
}
