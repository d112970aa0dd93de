#region File Description
//-----------------------------------------------------------------------------
// DrawMenu.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace ValdaLor
{
    /// <summary>
    /// This class implements the methods for a menu system. A list of string items
    /// is drawn over an optional background texture, and one item at a time
    /// is shown as selected.
    /// </summary>
    public class DrawMenu : Component,I2DComponent
    {
        #region MenuItem Class
        /// <summary>
        /// This is an internal class that will serve to organize the methods
        /// that can be nested.
        /// </summary>
        class MenuItem
        {
            #region Declarations

            private string item;
            private Vector2 position;
            /// <summary>
            /// The colour restored when the entry loses the highlight.
            /// </summary>
            private Color color = Color.White;
            private Color selectionColor = Color.Red;
            /// <summary>
            /// The colour actually drawn. It equals either Color or SelectionColor.
            /// </summary>
            private Color displayColor = Color.White;
            /// <summary>
            /// Stored, but not consulted by SelectNext or SelectPrevious in this class.
            /// </summary>
            private bool isSelectable;
            #endregion

            #region Properties
            /// <summary>
            /// Accessors for the String to be displayed as Item in the menu.
            /// </summary>
            public string Item
            {
                get { return item; }
                set { item = value; }
            }

            /// <summary>
            /// Accessors and Values for the position of the String Item
            /// </summary>
            public Vector2 Position
            {
                get { return position; }
                set { position = value; }
            }

            /// <summary>
            /// Accessors and Values for the Color of the String Item of the menu.
            /// </summary>
            public Color Color
            {
                get { return color; }
                set { color = value; }
            }

            /// <summary>
            /// Accessors and Values for the color of the selection behaviour of the menu
            /// </summary>
            public Color SelectionColor
            {
                get { return selectionColor; }
                set { selectionColor = value; }
            }

            /// <summary>
            /// Accessors and values for the color value of the String Item Property
            /// Color.
            /// </summary>
            public Color DisplayColor
            {
                get { return displayColor; }
                set { displayColor = value; }
            }

            /// <summary>
            /// Accessors and values for the property isSelectable of the menu. Means if
            /// is able to be selectable.
            /// </summary>
            public bool IsSelectable
            {
                get { return isSelectable; }
                set { isSelectable = value; }
            } 
            #endregion
        } 
        #endregion

        #region Declarations

        private SpriteFont spriteFont;
        private string fontName = string.Empty;
        private List<MenuItem> menuItems;
        private Texture2D spriteTexture;

        private Rectangle rectangle;

        /// <summary>
        /// The slot for the next automatically placed entry. It starts at (100, 100) and moves down
        /// 20 pixels after each Add overload that takes no position.
        /// </summary>
        private Vector2 tempPosition = new Vector2(100, 100);
        private Color tempColor = Color.White;
        private Color tempSelectionColor = Color.Red;
        private bool tempIsSelectable = true;
        private SpriteBatch menuSpriteBatch;

        /// <summary>
        /// Refreshed from menuItems.Count at the start of every Draw.
        /// </summary>
        private int menuItemCount;

        /// <summary>
        /// Scratch field reused by the lookup methods. Its value has no meaning between calls.
        /// </summary>
        private MenuItem tempItem;

        private Rectangle bounds;

        #endregion

        #region Properties

        public string FontName
        {
            get { return fontName; }
            set
            {
                fontName = value;
                spriteFont = Engine.Services.GetService<FontManager>().GetFont(fontName);
            }
        }

        /// <summary>
        /// Accessors for the spriteTexture attribute
        /// </summary>
        public Texture2D Texture
        {
            get { return spriteTexture; }
            set { spriteTexture = value; }
        }

        /// <summary>
        /// Accessors and value for the spriteFont attribute
        /// </summary>
        public SpriteFont SpriteFont
        {
            get { return spriteFont; }
            set { spriteFont = value; }
        }

        /// <summary>
        /// Accessors and value for the Rectangle of the menu.
        /// </summary>
        public virtual Rectangle Rectangle
        {
            get { return rectangle; }
            set { rectangle = value; }
        }
        #endregion

        #region Constructors / Initializers

        public DrawMenu()
        {
            SetUp(spriteTexture);
        }

        public DrawMenu(GameScreen parent)
            : base(parent)
        {
            // spriteTexture is still null when this runs, so a menu built this way has no
            // background until Texture is set.
            SetUp(spriteTexture);
        }

        /// <summary>
        /// Constructor for the DrawMenu. The initial parameter is a Texture
        /// that is gonna be the background for the menu.
        /// </summary>
        /// <param name="texture"></param>
        public DrawMenu(Texture2D texture)
        {
            SetUp(texture);
        }

        /// <summary>
        /// Method that implement the setup of the initialies of the DrawMenu.
        /// </summary>
        /// <param name="texture"></param>
        private void SetUp(Texture2D texture)
        {
            // The default font is used. Setting FontName or SpriteFont later replaces it.
            spriteFont = Engine.Services.GetService<FontManager>().GetFont();

            if (texture != null)
            {
                spriteTexture = texture;
            }

            menuItems = new List<MenuItem>();

            // The background is stretched over the whole viewport as it is when the menu is
            // created. A later resize is not picked up.
            rectangle = new Rectangle(0, 0, Engine.GraphicsDevice.Viewport.Width,
                                      Engine.GraphicsDevice.Viewport.Height);

            menuSpriteBatch = new SpriteBatch(Engine.GraphicsDevice);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method that draws the menu in the game.
        /// </summary>
        public override void Draw()
        {
            //Begining of the Sprite Batch
            Engine.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // A null texture means a text-only menu. No background is drawn.
            if (spriteTexture != null)
            {
                //Draws the Backgorund of the Screen
                Engine.SpriteBatch.Draw(spriteTexture, rectangle, Color.White);
            }

            //Stores the total count of the MenuItems
            menuItemCount = menuItems.Count;

            for (int i = 0; i < menuItemCount; i++)
            {
                //Here draws all the String with his according position, Color and Font face.
                Engine.SpriteBatch.DrawString(spriteFont, menuItems[i].Item,
                                              menuItems[i].Position, menuItems[i].DisplayColor);
            }

            //Ending of the Sprite Batch
            Engine.SpriteBatch.End();

            // SpriteBatch changes depth, blending and sampler states. They are restored here so 3D
            // drawing after the menu renders correctly.
            Engine.GraphicsDevice.RenderState.DepthBufferEnable = true;
            Engine.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            Engine.GraphicsDevice.RenderState.AlphaTestEnable = false;
            Engine.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            Engine.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

        }

        /// <summary>
        /// Method that adds a string to the list of elements to be diplayed.
        /// </summary>
        /// <param name="name"></param>
        public void Add(string name)
        {
            // Entries added this way stack downward. For example, three calls place them at y =
            // 100, 120 and 140.
            Add(name, tempPosition, tempColor,
                      tempSelectionColor, tempIsSelectable);
            tempPosition += new Vector2(0, 20);
        }

        /// <summary>
        /// Method that adds a string to the list of elements to be diplayed and the Color specified
        /// </summary>
        /// <param name="name"></param>
        public void Add(string name, Color color)
        {
            Add(name, tempPosition, color,
                      tempSelectionColor, tempIsSelectable);
            tempPosition += new Vector2(0, 20);
        }

        /// <summary>
        /// Method that adds to the method a name to be displayed with the specified color and selection between
        /// Sellected or Not.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="color"></param>
        /// <param name="isSelectable"></param>
        public void Add(string name, Color color, bool isSelectable)
        {
            Add(name, tempPosition, color,
                      tempSelectionColor, isSelectable);
            tempPosition += new Vector2(0, 20);
        }

        /// <summary>
        /// Method that adds a string to the list of elements to be displayed and the color and selection parameters
        /// specified
        /// </summary>
        /// <param name="name"></param>
        /// <param name="isSelectable"></param>
        public void Add(string name, bool isSelectable)
        {
            Add(name, tempPosition, tempColor,
                      tempSelectionColor, isSelectable);
            tempPosition += new Vector2(0, 20);
        }


        /// <summary>
        /// Method that Adds a name to the menu to be diplayed. also specifies a Color and a 
        /// SelectionColor that will be used when the selection is called
        /// </summary>
        /// <param name="name"></param>
        /// <param name="color"></param>
        /// <param name="selectionColor"></param>
        public void Add(string name, Color color, Color selectionColor)
        {
            Add(name, tempPosition, color,
                      selectionColor, tempIsSelectable);
            tempPosition += new Vector2(0, 20);
        }

        /// <summary>
        /// Add a name to the menu to be displayed
        /// </summary>
        /// <param name="name"></param>
        public void Add(string name, Vector2 position)
        {
            // An explicit position leaves tempPosition unchanged, so the next automatically placed
            // entry does not move down.
            Add(name, position, tempColor,
                      tempSelectionColor, tempIsSelectable);
        }

        /// <summary>
        /// Adds to the menu a String item and a position and selects its according color
        /// </summary>
        /// <param name="name"></param>
        /// <param name="position"></param>
        /// <param name="color"></param>
        public void Add(string name, Vector2 position, Color color)
        {
            Add(name, position, color,
                      tempSelectionColor, tempIsSelectable);
        }

        /// <summary>
        /// Add a name to the menu including custom color
        /// to allow different color selection menus
        /// </summary>
        /// <param name="name"></param>
        /// <param name="color"></param>
        /// <param name="isSelectable"></param>
        public void Add(string name, Vector2 position, Color color,
                        Color selectionColor, bool isSelectable)
        {
            // DisplayColor starts as the normal colour, so a new entry starts unhighlighted.
            MenuItem item = new MenuItem();
            item.Color = color;
            item.IsSelectable = isSelectable;
            item.Position = position;
            item.SelectionColor = selectionColor;
            item.Item = name;
            item.DisplayColor = color;
            menuItems.Add(item);
            // Always true after the Add above. Entry 0 is given the highlight on every add, so a
            // fresh menu opens with its first entry selected.
            if (menuItems.Count != 0)
                menuItems[0].DisplayColor = menuItems[0].SelectionColor;
        }

        /// <summary>
        /// Removes a text string from the menu
        /// </summary>
        public void Remove(string name)
        {
            // Only the first entry whose text matches is removed. Unknown text is ignored.
            tempItem = menuItems.Find(m => m.Item == name);
            if (tempItem != null)
            {
                menuItems.Remove(tempItem);
            }
        }

        /// <summary>
        /// Removes an item at a given index
        /// </summary>
        public void Remove(int index)
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from List.
            menuItems.RemoveAt(index);
        }

        /// <summary>
        /// Gets the current selected entry in the menu
        /// </summary>
        public string SelectedItem()
        {
            // Returns the first highlighted entry in list order, or an empty string when none is
            // highlighted. An entry whose normal colour equals its selection colour always counts
            // as highlighted.
            tempItem = menuItems.Find(m => m.DisplayColor == m.SelectionColor);
            if (tempItem != null)
            {
                return (tempItem.Item);
            }
            else
                return (string.Empty);
        }

        /// <summary>
        /// Sets a particular menu item as Selected
        /// </summary>
        /// <param name="name"></param>
        public void DefaultSelected(string name)
        {
            // Only the named entry is highlighted. Highlights already on other entries are left as
            // they are.
            tempItem = menuItems.Find(m => m.Item == name);
            if (tempItem != null)
            {
                tempItem.DisplayColor = tempItem.SelectionColor;
            }
        }

        /// <summary>
        ///  Selects the next entry in the menu
        /// </summary>
        public void SelectNext()
        {
            // Removes the highlight from the current entry, then gives it to the next one,
            // wrapping around. With 3 entries, index 2 moves to index 0.
            tempItem = menuItems.Find(m => m.DisplayColor == m.SelectionColor);
            // With no entry highlighted (an empty menu, or the highlighted one removed) the first
            // entry, if any, takes the highlight.
            if (tempItem == null)
            {
                if (menuItems.Count != 0)
                    menuItems[0].DisplayColor = menuItems[0].SelectionColor;
                return;
            }

            tempItem.DisplayColor = tempItem.Color;

            int currentIndex = menuItems.IndexOf(tempItem);
            if (currentIndex == menuItems.Count - 1)
                menuItems[0].DisplayColor = menuItems[0].SelectionColor;
            else
                menuItems[currentIndex + 1].DisplayColor = menuItems[currentIndex + 1].SelectionColor;
        }

        /// <summary>
        /// Selects the previous entry in the menu
        /// </summary>
        public void SelectPrevious()
        {
            // Removes the highlight from the current entry, then gives it to the previous one,
            // wrapping around. With 3 entries, index 0 moves to index 2.
            tempItem = menuItems.Find(m => m.DisplayColor == m.SelectionColor);
            // With no entry highlighted (an empty menu, or the highlighted one removed) the last
            // entry, if any, takes the highlight.
            if (tempItem == null)
            {
                if (menuItems.Count != 0)
                    menuItems[menuItems.Count - 1].DisplayColor = menuItems[menuItems.Count - 1].SelectionColor;
                return;
            }

            tempItem.DisplayColor = tempItem.Color;

            int currentIndex = menuItems.IndexOf(tempItem);
            if (currentIndex == 0)
                menuItems[menuItems.Count - 1].DisplayColor = 
                    menuItems[menuItems.Count - 1].SelectionColor;
            else
                menuItems[currentIndex - 1].DisplayColor = 
                    menuItems[currentIndex - 1].SelectionColor;
        }

        /// <summary>
        /// Virtual method implemmented according to the Avionics methodology. 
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
                    // The texture came from the caller and is not disposed here; the menu's own
                    // sprite batch is.
                    menuSpriteBatch.Dispose();
                    spriteFont = null;
                    menuItems = null;
                    spriteTexture = null;
                }
            }
        }
        #endregion
    }
}
