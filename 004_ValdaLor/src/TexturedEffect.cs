using System;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// A SimpleEffect whose effect carries a texture in its "Texture" parameter.
    /// </summary>
    public class TexturedEffect : SimpleEffect
    {
        public static void SetTextureToEffect(Effect effect, Texture texture)
        {
            effect.Parameters["Texture"].SetValue(texture);
        }

        /// <summary>
        /// Null when there is no effect yet, as before the first one is set.
        /// </summary>
        public static Texture GetTextureFromEffect(Effect effect)
        {
            if (effect == null)
            {
                return null;
            }
            return effect.Parameters["Texture"].GetValueTexture2D();
        }
    }
}
