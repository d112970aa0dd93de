using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// This class handle loaded spriteFonts.
    /// </summary>
    public class FontManager : IDisposable
    {
        /// <summary>
        /// Fonts keyed by name. Names are unique, and adding an existing name throws
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, SpriteFont> fonts;

        public FontManager()
        {
            fonts = new Dictionary<string, SpriteFont>();

        }

        /// <summary>
        /// Registers the given font under the name "DefaultFont".
        /// </summary>
        public FontManager(ref SpriteFont defaultFont)
        {
            fonts = new Dictionary<string, SpriteFont>();
            fonts.Add("DefaultFont", defaultFont);
        }

        public void Add(string name, ref SpriteFont font)
        {
            fonts.Add(name, font);
        }

        /// <summary>
        ///  It will try to find the named Font.
        ///  If unable, the first Font will be returned.
        ///  
        /// </summary>
        /// <param name="Font"></param>
        /// <returns></returns>
        public SpriteFont GetFont(String Font)
        {

            // Returns null only when no font has been added. A null name throws from ContainsKey.
            if (fonts != null && fonts.Count > 0)
            {
                if (fonts.ContainsKey(Font))
                {
                    return fonts[Font];
                }
                else
                {
                    // "First" is whichever key the dictionary enumerates first. Dictionary does
                    // not promise insertion order.
                    return fonts[fonts.Keys.ToList<String>()[0]];
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Drop into the first Font.
        /// </summary>
        /// <returns></returns>
        public SpriteFont GetFont()
        {
            return GetFont("");
        }
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose if set to true 
        /// </summary>
        /// <param name="disposing"></param>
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
