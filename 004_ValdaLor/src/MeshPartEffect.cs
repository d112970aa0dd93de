/*
 * Keeps an effect and the model mesh part that renders with it in step, so replacing either one
 * updates the mesh part's effect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace ValdaLor
{
    public class MeshPartEffect : TexturedEffect
    {
        ModelMeshPart meshPart;

        public ModelMeshPart MeshPart
        {
            get { return meshPart; }
            set { meshPart = value; value.Effect = Effect; }
        }

        public override Effect Effect
        {
            get {
                return base.Effect;
            }
            set {
                // The texture of the effect being replaced is carried over to the new one;
                // MeshPart must already be set because this setter writes to it.
                TexturedEffect.SetTextureToEffect(value, TexturedEffect.GetTextureFromEffect(base.Effect)); 
                base.Effect = value;
                MeshPart.Effect = value;
            }
        }

        public override SimpleEffect CreateFromMeshPart(ModelMeshPart MeshPart)
        {
            base.CreateFromMeshPart(MeshPart);
            // Stores the part without assigning the effect to it, unlike the MeshPart setter.
            meshPart = MeshPart;
            return this;
        }
        #region IDisposable Members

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
