using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ValdaLor
{
    /// <summary>
    /// A Class which dispalys or prints stuffs at the runtime.
    /// Used for debugging
    /// </summary>
    public class DrawingSprites : Component, I2DComponent
    {
        #region Constructors
        /// <summary>
        /// Constructor 1
        /// </summary>
        public DrawingSprites()
        {
            // Field initializers have already run, so FontName still holds its initial value here.
            // Assign FontName later to load another font.
            SetUp(FontName, ref spriteTexture);
        }
        /// <summary>
        /// Constructor 2 
        /// </summary>
        /// <param name="parent"></param>
        public DrawingSprites(GameScreen parent): base(parent)
        {
            SetUp(FontName, ref spriteTexture);
        }

        /// <summary>
        /// Consructor 3
        /// </summary>
        /// <param name="texture">Texture of the bg image of the screen</param>
        /// <param name="parent">Parent screen</param>
        public DrawingSprites(ref Texture2D texture, GameScreen parent): base(parent)
        {
            spriteTexture = texture;
            // SetUp keeps the texture only when it is not null, so passing null gives an overlay
            // with no background image.
            SetUp(FontName, ref texture);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Setup this components
        /// </summary>
        /// <param name="fontName">Name of the font</param>
        /// <param name="texture">Texture of the bg image of the screen</param>
        private void SetUp(string fontName, ref Texture2D texture)
        {
            // Requires a FontManager in Engine.Services before any constructor runs, since every
            // constructor calls SetUp.
            spriteFont = Engine.Services.GetService<FontManager>().GetFont(fontName);

            if (texture != null)
            {
                spriteTexture = texture;
            }

            // The dictionary is created only here, so Add, Remove and DrawScreen depend on SetUp
            // having run from every constructor.
            dicsSprite = new Dictionary<string, SpriteParams>();
            // The background rectangle is sized from the viewport once, at construction. A later
            // viewport change does not resize it.
            rectangle = new Rectangle(0, 0, Engine.GraphicsDevice.Viewport.Width, Engine.GraphicsDevice.Viewport.Height);
        }


        public void DrawScreen()
        {

            // Both this component's Visible flag and the engine-wide flag must be true for
            // anything to be drawn.
            if (Visible)
            {
                //Check the debug flag of the engine, If its false then skip
                if (Engine.DrawingSpriteVisible)
                {
                    if (spriteTexture != null)
                    {
                        // DrawScreen issues draw calls without Begin or End, so the caller must
                        // already have begun Engine.SpriteBatch.
                        Engine.SpriteBatch.Draw(spriteTexture, rectangle, Color.White);
                    }

                    // Entries are drawn in dictionary enumeration order. Only their positions keep
                    // them from overlapping.
                    foreach (KeyValuePair<string, SpriteParams> pair in dicsSprite)
                    {
                        if (!pair.Value.DisplayOnlyValue)
                        {
                            // Key and value are joined with no separator, so the key must carry
                            // its own. For example, key "FPS: " and value "60" draws "FPS: 60".
                            Engine.SpriteBatch.DrawString(spriteFont, pair.Key + pair.Value.Value, pair.Value.Position,
                            pair.Value.Color);
                        }
                        else
                        {
                            Engine.SpriteBatch.DrawString(spriteFont, pair.Value.Value, pair.Value.Position,
                          pair.Value.Color);
                        }
                    }
                    //Reset Sampling to wrap
                    Engine.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                    // Only sampler 0 is reset, and only when the overlay was actually drawn.
                    Engine.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
                }

            }
        }

        /// <summary>
        /// Add the given data to the drawing sprite components
        /// </summary>
        /// <param name="name">Name of the sprite</param>
        /// <param name="value">String Value</param>
        public void Add(string name, string value)
        {
            //Using temporary memory values which are currently assigned by the user
            Add(name, value, tempPosition, tempColor, tempDisplayOnlyValue);
            // The cursor moves down 20 pixels on every call, even when the name already existed
            // and its entry kept its old position. For example, three new names land at y 100, 120
            // and 140.
            tempPosition += new Vector2(0, 20);
        }

        /// <summary>
        /// Add the given data to the drawing sprite components
        /// </summary>
        /// <param name="name">Name of the sprite</param>
        /// <param name="value">String Value</param>
        /// <param name="color">Color of the font to be displayed</param>
        public void Add(string name, string value, Color color)
        {
            //Using temporary memory values which are currently assigned by the user
            Add(name, value, tempPosition, color, tempDisplayOnlyValue);
            tempPosition += new Vector2(0, 20);
        }

        /// <summary>
        /// Add the given data to the drawing sprite components
        /// </summary>
        /// <param name="name">Name of the sprite</param>
        /// <param name="value">String Value</param>
        /// <param name="color">Color of the font to be displayed</param>
        /// <param name="displayOnlyValue">If true only displays value else display both key and value together.</param>
        public void Add(string name, string value, Color color,bool displayOnlyValue)
        {
            //Using temporary memory values which are currently assigned by the user
            Add(name, value, tempPosition, color,displayOnlyValue);
            tempPosition += new Vector2(0, 20);
        }

        /// <summary>
        /// Add the given data to the drawing sprite components
        /// </summary>
        /// <param name="name">Name of the sprite</param>
        /// <param name="value">String Value</param>
        /// <param name="displayOnlyValue">If true only displays value else display both key and value together.</param>
        public void Add(string name, string value, bool displayOnlyValue)
        {
            //Using temporary memory values which are currently assigned by the user
            Add(name, value, tempPosition, tempColor, displayOnlyValue);
            tempPosition += new Vector2(0, 20);
        }


        /// <summary>
        /// Add the given data to the drawing sprite components
        /// </summary>
        /// <param name="name">Name of the sprite</param>
        /// <param name="value">String Value</param>
        /// <param name="position">Position where the sprite will be printed</param>
        /// <param name="color">Color of the font to be displayed</param>
        public void Add(string name, string value, Vector2 position,Color color)
        {
            //By default set display value to true
            Add(name, value, position, color, tempDisplayOnlyValue);
        }

        /// <summary>
        /// Add the given data to the drawing sprite components
        /// </summary>
        /// <param name="name">Name of the sprite</param>
        /// <param name="value">String Value</param>
        /// <param name="position">Position where the sprite will be printed</param>
        /// <param name="color">Color of the font to be displayed</param>
        ///  <param name="displayOnlyValue">If true only displays value else display both key and value together.</param>
        public void Add(string name, string value, Vector2 position, Color color,bool displayOnlyValue)
        {
            // This object is built on every call but stored only for a new name.
            SpriteParams sp = new SpriteParams();
            sp.Position = position;
            sp.Color    = color;
            sp.Value    = value;
            sp.DisplayOnlyValue = displayOnlyValue;
           
            if (!dicsSprite.ContainsKey(name))
            {
                dicsSprite.Add(name, sp);
            }
                //already contains the given key value
            else if (dicsSprite.ContainsKey(name))
            {
                // An existing entry keeps its original Position; only color, display mode and
                // value change. Assigning through the indexer works because SpriteParams is a
                // class, so the stored object is changed in place.
                dicsSprite[name].Color = color;
                dicsSprite[name].DisplayOnlyValue = displayOnlyValue;
                dicsSprite[name].Value = value;
            }
        }


        /// <summary>
        /// Remove a sprite from Drawing Sprites
        /// </summary>
        /// <param name="name">Name of the sprite to be removed</param>
        public void Remove(string name)
        {
            // Unknown names are ignored here and in SetColor.
            if (dicsSprite.ContainsKey(name))
            {
                dicsSprite.Remove(name);
            }
        }

        /// <summary>
        /// Sets the sprite color
        /// </summary>
        /// <param name="name">Name of the sprite</param>
        /// <param name="color">Color to be assigned</param>
        public void SetColor(string name, Color color)
        {
            if (dicsSprite.ContainsKey(name))
            {
                dicsSprite[name].Color = color;
            }
        }

        /// <summary>
        /// Adds this component to the given parent screen
        /// </summary>
        /// <param name="parent">Parent screen</param>
        public void AssignParent(GameScreen parent)
        {
            // Keeps the component from being listed twice in the parent's components.
            if (!parent.components.Contains(this))
            {
                parent.components.Add(this);
            }
        }

        #endregion

        #region Component Method Operation
        /// <summary>
        /// Dispose this object
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }



        /// <summary>
        /// Dispose this object
        /// </summary>
        /// <param name="disposing">If true then clean the resources</param>
        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    //Release the font and the texture
                    spriteFont = null;
                    // Only the references are dropped. The font stays with FontManager and the
                    // texture with whoever supplied it.
                    spriteTexture = null;
                }
            }
        }

        #endregion 

        #region Private Classes
        /// <summary>
        /// A Helper class for set and getting the sprite info
        /// </summary>
        private class SpriteParams
        {
            private string dValue;
            /// <summary>
            /// Value to be displayed
            /// </summary>
            public string Value
            {
                get { return dValue; }
                set { dValue = value; }
            }



            private Vector2 position;
            /// <summary>
            /// Position to be displayed
            /// </summary>
            public Vector2 Position
            {
                get { return position; }
                set { position = value; }
            }


            private Color color;
            /// <summary>
            /// Color of the displayed values
            /// </summary>
            public Color Color
            {
                get { return color; }
                set { color = value; }
            }


            private bool displayOnlyValue;
            /// <summary>
            /// Display Only value or the given data
            /// </summary>
            public bool DisplayOnlyValue
            {
                get { return displayOnlyValue; }
                set { displayOnlyValue = value; }
            }

        }
        #endregion

        #region Fields
        string fontName = string.Empty;
        SpriteFont spriteFont;
        Dictionary<string, SpriteParams> dicsSprite; //stores the sprite which needs to be displayed

        Texture2D spriteTexture;
        Rectangle rectangle;

        /// <summary>
        /// Cursor for the overloads that take no position. Each of them advances it after adding.
        /// </summary>
        Vector2 tempPosition = new Vector2(100, 100); //Temporary storage of the memory
        Color tempColor = Color.Red;                  //Temporary storage
        /// <summary>
        /// By default only the value is shown, without the key.
        /// </summary>
        bool tempDisplayOnlyValue = true;             //Temporary storage
        #endregion

        #region Properties
        /// <summary>
        /// Name of the font
        /// </summary>
        public string FontName
        {
            get { return fontName; }
            set
            {
                fontName = value;
                // Changing FontName reloads the font at once, so it also needs the FontManager
                // service.
                spriteFont = Engine.Services.GetService<FontManager>().GetFont(fontName);
            }
        }

        /// <summary>
        /// Texture for drawing sprites
        /// </summary>
        public Texture2D Texture
        {
            get { return spriteTexture; }
            set { spriteTexture = value; }
        }


        /// <summary>
        /// Rectangle 
        /// </summary>
        public virtual Rectangle Rectangle
        {
            get;
            set;
        }

        #endregion
    }
}
