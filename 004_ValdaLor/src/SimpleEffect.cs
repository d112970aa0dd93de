using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    // A component using effect, can inherit this component.
    public class SimpleEffect : Component
    {
        /// <summary>
        /// Null until set or until CreateFromMeshPart runs; Prepare3DDraw fails while it is null.
        /// </summary>
        private Effect effect;

        public virtual Effect Effect
        {
            get
            {
                return effect;
            }

            set
            {
                effect = value;
            }
        }

        // To load a model file : effect file of each mesh parts 
        public virtual SimpleEffect CreateFromMeshPart(ModelMeshPart MeshPart)
        {
            // Stores a reference to the mesh part's own effect, so parameters set here change how
            // that mesh part draws.
            effect = MeshPart.Effect;
            return this;
        }

        //  At the time of effecting model : drawing according to position
        public virtual void Prepare3DDraw(Matrix World)
        {
            // Expects the effect to expose parameters named World, View and Projection; a Camera
            // must be registered with Engine.Services.
            effect.Parameters["World"].SetValue(World);
            effect.Parameters["View"].SetValue(Engine.Services.GetService<Camera>().ViewMatrix);
            effect.Parameters["Projection"].SetValue(Engine.Services.GetService<Camera>().ProjectionMatrix);
        }

        #region Dispose

        /// <summary>
        /// section 4.20: Disposing memory used in this component.
        /// </summary>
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
