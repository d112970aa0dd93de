/*
 * Keeps the coaster's parts and exposes the ride's current state through static fields that other
 * classes read, such as CurrentRotation, which Player uses. Parts are added from a file path or
 * from a list of points and are marked non-disposable. Update only delegates to
 * CurrentCoasterPart, so that field must be assigned before the first call.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ValdaLor;

namespace CrazyRideWithZombies
{
    public class RollerCoaster
    {
        readonly List<CoasterPart> lstCoasterParts = new List<CoasterPart>();
        internal static Vector3 CurrentPosition;
        internal static Vector3 CurrentRotation;
        internal static Vector3 CurrentCameraPosition;
        internal static Vector3 CurrentCameraLookAt;
        /// <summary>
        /// Because this field is static and shared, whichever part is assigned here is the one
        /// Update advances.
        /// </summary>
        internal static CoasterPart CurrentCoasterPart;
        internal static Vector3 camOffset = new Vector3(0,0.5f,1.3f);
        internal static Vector3 camLookOffset = new Vector3(0, 0.4f, -3);
        internal static BasicEffect basicEffect;
        public static bool takeDiversion=false;
        Camera camera;
        internal static int index=0;
        public static bool junctionTaken = false;



        public RollerCoaster()
        {
            // The effect is stored in a static field, so constructing another RollerCoaster
            // replaces it for all users.
            basicEffect = new BasicEffect(Engine.GraphicsDevice, null);
            camera = Engine.Services.GetService<Camera>();
        }

        internal List<CoasterPart> CoasterParts
        {
            get { return lstCoasterParts; }
        }

        /// <summary>
        /// Both overloads construct the part with the given screen as its parent, append it to the
        /// list in call order and set IsDisposable to false.
        /// </summary>
        internal void AddCoasterPart(string Path, GameScreen parent)
        {
            CoasterPart Part = new CoasterPart(Path, parent);
            lstCoasterParts.Add(Part);
            Part.IsDisposable = false;
        }

        internal void AddCoasterPart(List<Vector3> Points, GameScreen parent)
        {
            CoasterPart Part = new CoasterPart(Points, parent);
            lstCoasterParts.Add(Part);
            Part.IsDisposable = false;
        }

        internal void Update()
        {
            CurrentCoasterPart.Update();
        }
    }
}
