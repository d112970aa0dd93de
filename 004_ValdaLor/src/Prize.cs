/*
 * Holds a prize's display name and texture asset name, and loads the texture on request.
 * TextureAssetName must be set before LoadTexture is called, and Texture stays null until that
 * call succeeds.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ValdaLor
{
    public class Prize : IDisposable
    {
        public string Name
        {
            get;
            set;
        }

        public string TextureAssetName
        {
            get;
            set;
        }

        public Texture2D Texture
        {
            get;
            private set;
        }

        /// <summary>
        /// Each call loads through the given ContentManager and replaces Texture.
        /// </summary>
        public void LoadTexture(ContentManager content)
        {
            Texture = content.Load<Texture2D>(TextureAssetName);
        }
        #region Dispose Methods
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
        #endregion
    }
}
