/*
 * Keeps a list of coaster parts, each built from a path string or from a point list, and exposes
 * the current position, rotation and camera values through static fields shared by every instance.
 * Update advances only the static CurrentCoasterPart, which must be assigned before Update is
 * first called.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ValdaLor;

namespace BraraDor
{
    public class RollerCoaster
    {
        internal static Vector3 CurrentPosition;
        internal static Vector3 CurrentRotation;
        internal static Vector3 CurrentCameraPosition;
        internal static Vector3 CurrentCameraLookAt;
        internal static Vector3 camOffset = new Vector3(0.0f, 0.5f, 1.3f);
        internal static Vector3 camLookOffset = new Vector3(0.0f, 0.4f, -3.0f);
        List<CoasterPart> lstCoasterParts = new List<CoasterPart>();
        internal static CoasterPart CurrentCoasterPart;
        internal static BasicEffect basicEffect;
        public static bool takeDiversion;
        Camera camera;
        internal static int index;
        

        public RollerCoaster()
        {
            // basicEffect is static, so each new RollerCoaster replaces the effect that every
            // instance and any other reader see.
            basicEffect = new BasicEffect(Engine.GraphicsDevice, null);
            camera = Engine.Services.GetService<Camera>();
        }

        
        internal List<CoasterPart> CoasterParts
        {
            get { return lstCoasterParts; }
        }

        internal void AddCoasterPart(string Path, GameScreen parent)
        {
            CoasterPart part = new CoasterPart(Path, parent);
            lstCoasterParts.Add(part);
            // IsDisposable is cleared after each part is created, whichever constructor was used.
            part.IsDisposable = false;
        }  

        internal void AddCoasterPart(List<Vector3> Points, GameScreen parent)
        {
            CoasterPart part = new CoasterPart(Points, parent);
            lstCoasterParts.Add(part);
            part.IsDisposable = false;
        }

        internal void Update()
        {
            // Only the part held in CurrentCoasterPart updates; the other parts in the list are
            // not touched here.
            CurrentCoasterPart.Update();
        }


        
    }
}
