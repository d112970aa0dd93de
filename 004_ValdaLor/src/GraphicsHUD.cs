/*
 * A HUD panel component that draws a background texture into a rectangle and a vertical list of
 * named entries, each shown as an icon texture or as its own name text, followed by a value
 * string. Entries are laid out top to bottom, 40 pixels apart, starting 20 pixels below the
 * panel's top, so SizeOfTexture must be set before entries are added. Values and icons can be
 * changed by name later. Blinking entries are drawn pulsing between scale 1.0 and 1.2 in their
 * blink color; the pulse advances while a static counter shows that any entry of any HUD is
 * blinking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    public class GraphicsHUD : Component, I2DComponent
    {
        #region IGraphicsHUDItem Member

        /// <summary>
        /// One HUD row: keyPos is where the icon or name is drawn, and position is where the value
        /// text goes.
        /// </summary>
        public class Entry
        {
            public Texture2D texture;
            public Texture2D entryTexture;
            public string value;
            public int valueCount;
            public Vector2 position;
            public Vector2 keyPos;
            public Color color;
            public bool useTexturedValue;
            public bool scaleUp;
            private bool blink;
            /// <summary>
            /// Remaining pulse peaks: Draw decrements it each frame drawn at scale 1.2 or above,
            /// and blinking stops when it reaches 0. Starting from -1 it never reaches 0, so the
            /// entry blinks until Blink is set false.
            /// </summary>
            public int NoOfBlink = -1;
            public Color blinkColor = Color.Red;
            /// <summary>
            /// Only real changes touch the static counter, so setting true twice counts once, and
            /// false then undoes it exactly.
            /// </summary>
            public bool Blink
            {
                get { return blink; }
                set
                {
                    if (blink != value)
                    {
                        if (value) BlinkItems++;
                        else BlinkItems--;
                        blink = value;
                    }
                }
            }
        }
        #endregion

        private GraphicsDevice device;
        private string fontName = string.Empty;
        private SpriteFont font;
        private SpriteBatch spriteBatch;
        private Texture2D parentTexture;
        private Rectangle sizeOfTexture;
        /// <summary>
        /// Only X is used, as the left edge of the entry column.
        /// </summary>
        private Rectangle tempRect = new Rectangle();

        private Dictionary<string, Entry> dictEntries;
        private Color fontColor = Color.YellowGreen;
        /// <summary>
        /// Y of the next entry to add; each AddEntry advances it by 40.
        /// </summary>
        private int nextRowY = 20;
        private int offset = 50;
        private bool scaleUpOn;
        /// <summary>
        /// Current pulse scale, shared by every blinking entry in this HUD.
        /// </summary>
        private float scale = 1f;
        private bool blinkOn;
        /// <summary>
        /// Shared by all GraphicsHUD instances and kept by Entry.Blink; while above zero every HUD
        /// keeps advancing its pulse.
        /// </summary>
        private static int BlinkItems;

        public Dictionary<string, Entry> Entries
        {
            get { return dictEntries; }
        }

        public SpriteFont Font
        {
            get { return font; }
            set { font = value; }
        }
        public Texture2D ParentTexture
        {
            get { return parentTexture; }
            set { parentTexture = value; }
        }
        public Color FontColor
        {
            get { return fontColor; }
            set { fontColor = value; }
        }



        public GraphicsHUD(int noOfEntries)
        {
            SetUp(noOfEntries);
        }

        /// <summary>
        /// This is default setup.
        /// </summary>
        /// <param name="noOfEntries"></param>
        private void SetUp(int noOfEntries)
        {
            dictEntries = new Dictionary<string, Entry>(noOfEntries);
            device = Engine.GraphicsDevice;
            // fontName is empty, so unless a font is registered under "" FontManager returns its
            // first-added font, or null if none is registered. The FontManager service must exist.
            font = Engine.Services.GetService<FontManager>().GetFont(fontName);
            spriteBatch = Engine.SpriteBatch;

            IsDisposable = false;

            tempRect.Height = 1;
            tempRect.Width = 1;
        }

        public Rectangle SizeOfTexture
        {
            get { return sizeOfTexture; }
            set
            {
                // Example: a rectangle at Y = 100 puts the first entry at Y = 120, the next at
                // 160.
                sizeOfTexture = value;
                tempRect.X = sizeOfTexture.X;
                nextRowY = sizeOfTexture.Y + 20;
            }
        }

        public void AddEntry(string name, ref Texture2D texture, string displayedValue)
        {
            Entry entry = new Entry();
            entry.texture = texture;
            entry.entryTexture = texture;
            entry.value = displayedValue;

            entry.keyPos = new Vector2(tempRect.X, nextRowY);
            // The value sits 75 pixels right of the icon and 5 pixels higher.
            entry.position = new Vector2(tempRect.X + 75, nextRowY - 5);
            entry.color = fontColor;
            // Dictionary.Add throws on a duplicate name, and the row position is then not
            // advanced.
            dictEntries.Add(name, entry);

            nextRowY += 40;
        }

        public void AddEntry(string name, ref Texture2D texture, string displayedValue, Color color)
        {
            Entry entry = new Entry();
            entry.texture = texture;
            entry.entryTexture = texture;
            entry.value = displayedValue;

            entry.keyPos = new Vector2(tempRect.X, nextRowY);
            entry.position = new Vector2(tempRect.X + 75, nextRowY - 5);
            entry.color = color;
            dictEntries.Add(name, entry);

            nextRowY += 40;
        }

        public void AddEntry(string name, string displayedValue, Color color)
        {
            // Needs a non-null font. The value starts at the column plus the name's width minus
            // 20: a name 100 pixels wide puts the value at X + 80.
            float width = font.MeasureString(name).X;
            Entry entry = new Entry();
            entry.texture = null;
            entry.entryTexture = null;
            entry.value = displayedValue;

            entry.keyPos = new Vector2(tempRect.X, nextRowY);
            entry.position = new Vector2(tempRect.X + width - 20, nextRowY);
            entry.color = color;
            dictEntries.Add(name, entry);

            nextRowY += 40;
        }

        /// <summary>
        /// Adds the HUD to the screen's component list at most once.
        /// </summary>
        public void AssignParent(GameScreen parent)
        {
            if (!parent.components.Contains(this))
            {
                parent.components.Add(this);
            }
        }

        /// <summary>
        /// Unknown names are silently ignored.
        /// </summary>
        public void ChangeValue(string name, string newValue)
        {
            if (dictEntries.ContainsKey(name))
            {
                dictEntries[name].value = newValue;
            }
        }

        public string GetValue(string name)
        {
            if (dictEntries.ContainsKey(name))
            {
                return dictEntries[name].value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Only the drawn texture changes; entryTexture keeps the one given to AddEntry.
        /// </summary>
        public void ChangeTexture(string name, ref Texture2D newTexture)
        {
            if (dictEntries.ContainsKey(name))
            {
                dictEntries[name].texture = newTexture;
            }
        }

        public override void Draw()
        {
            if (parent.Visible)
            {
                // The background is drawn first so the entries appear over it.
                spriteBatch.Draw(parentTexture, sizeOfTexture, Color.White);
                foreach (KeyValuePair<string, Entry> entry in dictEntries)
                {
                    if (entry.Value.texture != null)
                    {
                        if (entry.Value.Blink)
                        {
                            spriteBatch.Draw(entry.Value.texture, entry.Value.keyPos, null, Color.White, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 1.0f);
                        }
                        else
                        {
                            spriteBatch.Draw(entry.Value.texture, entry.Value.keyPos, Color.White);
                        }
                    }
                    else
                    {
                        spriteBatch.DrawString(font, entry.Key, entry.Value.keyPos, entry.Value.color);
                    }
                    //Draw Value
                    if (entry.Value.Blink)
                    {
                        spriteBatch.DrawString(font, entry.Value.value, entry.Value.position, entry.Value.blinkColor, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                        // Scale is updated once per Draw after the loop, so all blinking rows of a
                        // HUD pulse together.
                        if (scale >= 1.2f)
                        {
                            entry.Value.NoOfBlink--;
                            if (entry.Value.NoOfBlink == 0)
                            {
                                entry.Value.Blink = false;
                            }
                        }
                    }
                    else
                    {
                        spriteBatch.DrawString(font, entry.Value.value, entry.Value.position, entry.Value.color);
                    }
                }
                // Steps of 0.02 take about 10 frames from 1.0 up to 1.2 and 10 back. When nothing
                // blinks anywhere, scale stays at its last value.
                if (BlinkItems > 0)
                {
                    if (scaleUpOn)
                    {
                        scale += 0.02f;
                        if (scale >= 1.2f) scaleUpOn = false;
                    }
                    else
                    {
                        scale -= 0.02f;
                        if (scale <= 1f) scaleUpOn = true;
                    }
                }
            }
        }

        public override void Dispose()
        {
        }

        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    font = null;
                }
            }
        }





        #region IComponent Members

        #endregion

        #region I2DComponent Members
        private Rectangle rectangle;
        public Rectangle Rectangle
        {
            get
            {
                return rectangle;
            }
            set
            {
                rectangle = value;
            }
        }

        #endregion
    }
}
