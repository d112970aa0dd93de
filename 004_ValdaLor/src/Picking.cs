#region File Description
//-----------------------------------------------------------------------------
// Picking.cs
//
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
#endregion

namespace ValdaLor
{
    /// <summary>
    /// Turns a left click into a ray from the mouse through the camera. It returns the nearest
    /// GameObject on the screen whose bounding box that ray hits.
    /// </summary>
    public class Picking
    {
        GraphicsDevice device;

        public object PickedObject
        {
            set { pickedObject = value; }
        }
        object pickedObject;

        /// <summary>
        /// This variable gives the nearest distance of the picked object from 
        /// the ray origin.
        /// </summary>
        float? dist;
        GameScreen lScreen;
        ButtonState previousState;
        ButtonState currentState;

        private bool mouseVisible;

        public bool MouseVisible
        {
            get { return mouseVisible; }
            set
            {
                mouseVisible = value;
                localGame.IsMouseVisible = value;
            }
        }

        Game localGame;

        /// <summary>
        /// Returns the screen space position of the mouse
        /// </summary>
        public Vector3 MousePosition
        {
            get
            {
                // Z is always 0; only X and Y come from the mouse.
                mousePosition.X = Mouse.GetState().X;
                mousePosition.Y = Mouse.GetState().Y;
                return mousePosition;
            }
        }
        Vector3 mousePosition = new Vector3();

        public Picking(Game game, GameScreen levelScreen)
        {
            device = Engine.GraphicsDevice;
            lScreen = levelScreen;
            localGame = game;
            // The cursor is shown from construction.
            MouseVisible = true;
        }

        Ray myRay;
        /// <summary>
        /// This is the method that does the calculation based on the mouse 
        /// states. The variable nearPoint and farPoint creates two points 
        /// when the mouse is held down. These two points depends on the camera 
        /// position/view direction. The ray gets the origin from unprojecting 
        /// the nearPoint. "direction" contains a normalized vector from nearPoint 
        /// to farPoint. These two variables (origin and direction) is passed to 
        /// Ray class constructor to create a new ray.
        /// </summary>
        Ray GetRay(MouseState currentMouseState, ButtonState bState)
        {
            Ray myRay = new Ray();
            // For any other button state, the ray keeps its default value.
            if (bState == ButtonState.Pressed)
            {
                // MinDepth and MaxDepth put the two points on the near and far planes.
                // Unprojecting with an identity world gives them in world space.
                Vector3 nearsource = new Vector3(currentMouseState.X, currentMouseState.Y, device.Viewport.MinDepth);

                Vector3 farsource = new Vector3(currentMouseState.X, currentMouseState.Y, device.Viewport.MaxDepth);

                Vector3 nearPoint = device.Viewport.Unproject(nearsource, Engine.Services.GetService<Camera>().ProjectionMatrix, Engine.Services.GetService<Camera>().ViewMatrix, Matrix.Identity);

                Vector3 farPoint = device.Viewport.Unproject(farsource, Engine.Services.GetService<Camera>().ProjectionMatrix, Engine.Services.GetService<Camera>().ViewMatrix, Matrix.Identity);

                Vector3 direction = farPoint - nearPoint;
                direction.Normalize();

                myRay = new Ray(nearPoint, direction);
            }
            return myRay;
        }

        GameObject gameObject;
        /// <summary>
        /// Use this method to get back the object picked. If no object is picked
        /// it returns null. Don't forget to cast the returned object to an object 
        /// you actually got back. Also do a null check before, to avoid having a 
        /// NullReferenceException thrown.
        /// </summary>
        public object GetSelectedObject()
        {
            // A pick happens only on the release edge: pressed on the previous call and released
            // now. Call this once per frame so previousState tracks the button. Between clicks,
            // the last result is returned again.
            currentState = Mouse.GetState().LeftButton;

            if (currentState == ButtonState.Released && previousState == ButtonState.Pressed)
            {
                // previousState is passed because it is Pressed here, the only state for which
                // GetRay builds a ray.
                pickedObject = PickObject(Mouse.GetState(), previousState);

                gameObject = pickedObject as GameObject;
                if (gameObject != null)
                {
                    pickedObject = gameObject;
                }
                else
                {
                    pickedObject = null;
                }
            }
            previousState = currentState;
            return pickedObject;
        }

        /// <summary>
        /// This is the method that does the actual calculation. It asks GetRay 
        /// method to give it a new Ray depending on the mouse states. Then it 
        /// tests ray collision against the BoundingBox of each object and tests 
        /// if the ray had collided with it. The distance to the intersection is 
        /// stored in the variable "dist" if any object is within the ray path.
        /// </summary>
        public object PickObject(MouseState mState, ButtonState state)
        {
            myRay = GetRay(mState, state);
            GameObject nearest = null;
            dist = null;

            if (lScreen != null)
            {
                // The nearest hit along the ray is returned, whatever the component order. dist
                // holds the distance to its box.
                for (int i = 0; i < lScreen.components.Count; i++)
                {
                    gameObject = lScreen.components[i] as GameObject;
                    if (gameObject != null)
                    {
                        BoundingBox boundingBox = gameObject.BoundingBox;

                        float? hit;
                        myRay.Intersects(ref boundingBox, out hit);
                        if (hit != null && (dist == null || hit < dist))
                        {
                            dist = hit;
                            nearest = gameObject;
                        }
                    }
                }
            }
            return nearest;
        }

    }
}
