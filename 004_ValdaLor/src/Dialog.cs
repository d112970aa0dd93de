/*
 * Draws a background texture with text laid out inside it, wrapping long lines and aligning them
 * in nine ways, and can hide itself after a set number of seconds. Draw computes a text rectangle
 * inset within the texture, begins the sprite batch, draws the texture, then calls DrawStr.
 * DrawStr splits Message on newlines, lets ProcessLines wrap and measure the lines, and places
 * each one. DrawStr only issues DrawString calls, so its batch must already be begun when it is
 * called from elsewhere. The fields lines, textBlock, pos, size and txt are scratch state that
 * each DrawStr call overwrites.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ValdaLor
{
    /// <summary>
    /// A Component drawn through its own Draw. The parented constructor shares Engine's sprite
    /// batch, while the parentless one owns a batch of its own, which Dispose releases.
    /// </summary>
    public class Dialog : Component
    {
        private Texture2D localtex;
        private string localText;
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Seconds handed to Util.CheckTimeCounter while the timed display runs; set through
        /// HowmanySeconds.
        /// </summary>
        private int localSeconds;
        private SpriteFont font;
        private Color color;
        private Vector2 texPosition;
        private bool useTimeCounter;
        private int gTime;
        /// <summary>
        /// Starts true so the dialog shows at once. Draw sets it false when the timer ends, and
        /// nothing more is drawn until it is set true again.
        /// </summary>
        private bool showHelp = true;
        private Rectangle rect;
        /// <summary>
        /// Defaults to TopLeft; Draw passes it to DrawStr.
        /// </summary>
        TextAlignment textAligned = TextAlignment.TopLeft;
        /// <summary>
        /// Text area inside the background, recomputed on every Draw from TextPosition and the
        /// texture size.
        /// </summary>
        Rectangle rectangle = Rectangle.Empty;
        /// <summary>
        /// Working list for DrawStr: the newline-split message, which ProcessLines grows in place
        /// as words wrap.
        /// </summary>
        List<string> lines;
        Rectangle textBlock;
        Vector2 pos;
        Vector2 size;
        string txt;

        #region Property
        public TextAlignment TextAlign
        {
            get { return this.textAligned; }
            set { this.textAligned = value; }
        }
        public string Message
        {
            get { return this.localText; }
            set { this.localText = value; }
        }

        public Vector2 TextPosition
        {
            get { return this.texPosition; }
            set { this.texPosition = value; }
        }

        public Texture2D backgroundTexture
        {
            get { return this.localtex; }
            set { this.localtex = value; }
        }

        public int HowmanySeconds
        {
            get { return this.localSeconds; }
            set { this.localSeconds = value; }
        }

        public bool ShowHelp
        {
            get { return this.showHelp; }
            set { this.showHelp = value; }
        }

        public bool UseTimeCounter
        {
            get { return this.useTimeCounter; }
            set { this.useTimeCounter = value; }
        }

        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        public SpriteFont Font
        {
            get { return this.font; }
            set { this.font = value; }
        }
        #endregion

        /// <summary>
        /// Parentless form: creates its own SpriteBatch on Engine.GraphicsDevice, so Engine must be
        /// set up first, and asks the FontManager service for its font.
        /// </summary>
        public Dialog(string text, Color color, ref Texture2D tex, Vector2 texPos, int secnds)
        {
            this.spriteBatch = new SpriteBatch(Engine.GraphicsDevice);
            this.font = Engine.Services.GetService<FontManager>().GetFont();
            this.localText = text;
            this.backgroundTexture = tex;
            this.Color = color;
            this.texPosition = texPos;
            this.localSeconds = secnds;
        }

        /// <summary>
        /// Parented form: passes the screen to the base Component and draws through
        /// Engine.SpriteBatch instead of owning a batch.
        /// </summary>
        public Dialog(string text, Color color, ref Texture2D tex, Vector2 texPos, int secnds, GameScreen Parent)
            : base(Parent)
        {
            this.spriteBatch = Engine.SpriteBatch;
            this.font = Engine.Services.GetService<FontManager>().GetFont();
            this.localText = text;
            this.backgroundTexture = tex;
            this.Color = color;
            this.texPosition = texPos;
            this.localSeconds = secnds;
        }

        /// <summary>
        /// Draws Message into r with the given alignment, shifting every line by offsett. It
        /// reports the measured block through textBounds: r's X and Y, the widest line's width, and
        /// LineSpacing times the line count as height.
        /// </summary>
        public void DrawStr(Rectangle r, Color col, TextAlignment align, bool performWordWrap, Vector2 offsett, out Rectangle textBounds)
        {
            // Set first so that a null or empty message returns r unchanged.
            textBounds = r;
            if (this.localText == null) return;
            if (this.localText == string.Empty) return;
            lines = new List<string>();
            lines.AddRange(localText.Split('\n'));
            // ProcessLines may add lines to the list, so the count read below is taken after
            // wrapping.
            textBlock = ProcessLines(font, r, performWordWrap, lines);
            pos = new Vector2(r.X, r.Y);
            // Horizontal mode for the loop below: 0 is left, 1 centred, 2 right. The switch also
            // picks the top of the block; the Top cases keep r.Y.
            int alignment = 0;
            switch (align)
            {
                case TextAlignment.Bottom:
                    pos.Y = r.Bottom - textBlock.Height;
                    alignment = 1;
                    break;
                case TextAlignment.BottomLeft:
                    pos.Y = r.Bottom - textBlock.Height;
                    alignment = 0;
                    break;
                case TextAlignment.BottomRight:
                    pos.Y = r.Bottom - textBlock.Height;
                    alignment = 2;
                    break;
                case TextAlignment.Left:
                    // Vertical centring, e.g. r.Y = 10, r.Height = 100, block height 40: 10 + 50 -
                    // 20 = 40.
                    pos.Y = (r.Y + (r.Height / 2)) - (textBlock.Height / 2);
                    alignment = 0;
                    break;
                case TextAlignment.Middle:
                    pos.Y = (r.Y + (r.Height / 2)) - (textBlock.Height / 2);
                    alignment = 1;
                    break;
                case TextAlignment.Right:
                    pos.Y = (r.Y + (r.Height / 2)) - (textBlock.Height / 2);
                    alignment = 2;
                    break;
                case TextAlignment.Top:
                    alignment = 1;
                    break;
                case TextAlignment.TopLeft:
                    alignment = 0;
                    break;
                case TextAlignment.TopRight:
                    alignment = 2;
                    break;
            }

            int lineCount = lines.Count;
            for (int i = 0; i < lineCount; i++)
            {
                txt = lines[i];
                size = font.MeasureString(txt);
                switch (alignment)
                {
                    case 0:
                        pos.X = r.X;
                        break;
                    case 1:


                        pos.X = r.X + (r.Width / 2 - size.X / 2);
                        break;
                    case 2:
                        pos.X = r.Right - size.X;
                        break;
                }
                spriteBatch.DrawString(font, txt, pos + offsett, col);
                // Each line steps down by the font's LineSpacing, the same step ProcessLines used
                // to total the height.
                pos.Y += font.LineSpacing;
            }
            textBounds = textBlock;
        }

        /// <summary>
        /// Wraps lines in place to fit r.Width and returns r's position with the size of the
        /// wrapped block. A line that is too wide loses its last word to the next line and is
        /// measured again without advancing i, so one line may shed several words in turn. It is
        /// accepted once it fits or has no space left; in the latter case it stays wider than r.
        /// </summary>
        internal static Rectangle ProcessLines(SpriteFont font, Rectangle r, bool performWordWrap, List<string> lines)
        {
            Rectangle result = r;
            result.Width = 0;
            result.Height = 0;
            int i = 0;
            float tempMaxLength = 0f;
            // True while the next line is one this loop created for the current line, so later
            // words join it. False means the next line came from the input, so a fresh line must
            // be inserted before it.
            bool newLineAdded = false;

            while (i < lines.Count)
            {
                string txt = lines[i];
                Vector2 size = font.MeasureString(txt);
                if (performWordWrap && size.X > r.Width)
                {
                    string trailingSpace = string.Empty;
                    // The Substring below keeps the space before a moved word. That space is
                    // trimmed here and put back by trailingSpace between the moved word and the
                    // text already moved. Example: "aaa bbb ccc" becomes "aaa " and "bbb ccc".
                    if (txt.EndsWith(" "))
                    {
                        trailingSpace = " ";
                        txt = txt.TrimEnd();
                    }
                    int lastSpace = txt.LastIndexOf(" ");
                    if (lastSpace != -1)
                    {
                        string lastWord = txt.Substring(lastSpace + 1);
                        // On the last line there is no next line, so the word starts a new one.
                        if (i == lines.Count - 1)
                        {
                            lines.Add(lastWord);
                            newLineAdded = true;
                        }
                        else
                        {
                            if (newLineAdded)
                            {
                                lines[i + 1] = lastWord + trailingSpace + lines[i + 1];
                            }
                            else
                            {
                                lines.Insert(i + 1, lastWord);
                                newLineAdded = true;
                            }
                        }
                        lines[i] = txt.Substring(0, lastSpace + 1);
                    }
                    else
                    {
                        // A single word wider than r cannot be split, so it is kept whole and
                        // counted like a line that fits.
                        newLineAdded = false;
                        size = font.MeasureString(lines[i]);
                        if (size.X > result.Width)
                            result.Width = (int)size.X;
                        result.Height += font.LineSpacing;
                        i++;
                    }
                }
                else
                {
                    // The line fits. The flag is reset so the next line is not treated as a carry
                    // line; then the width grows to the widest line and the height gains one
                    // LineSpacing.
                    newLineAdded = false;
                    size = font.MeasureString(lines[i]);
                    if (size.X > result.Width)
                        result.Width = (int)size.X;
                    result.Height += font.LineSpacing;
                    i++;
                }
            }
            return result;
        }
        /// <summary>
        /// Does nothing; the display timer is driven from Draw.
        /// </summary>
        public override void Update()
        {
           
        }

        public override void Draw()
        {
            if (Visible)
            {
                // The timer only runs while the dialog is showing and UseTimeCounter is on.
                if (showHelp && useTimeCounter)
                {
                    // Util.TimeFlagStart is shared state. It is raised before each check and
                    // cleared once CheckTimeCounter returns true for localSeconds.
                    if (!Util.TimeFlagStart)
                    {
                        Util.TimeFlagStart = true;
                    }
                    if (Util.CheckTimeCounter(localSeconds))
                    {
                        showHelp = false;
                        Util.TimeFlagStart = false;
                    }

                }

                if (showHelp)
                {
                    // Inset text area: a 400x200 texture at (100, 50) gives a rectangle at (120,
                    // 60) sized 370x150.
                    rectangle.X = (int)TextPosition.X + 20;
                    rectangle.Y = (int)TextPosition.Y + 10;
                    rectangle.Width = backgroundTexture.Width - 30;
                    rectangle.Height = backgroundTexture.Height - 50;
                    // With SaveStateMode.SaveState, End restores the device states that the batch
                    // changed.
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                    spriteBatch.Draw(backgroundTexture, TextPosition, Color.White);
                    DrawStr(rectangle, color, TextAlign, true, Vector2.Zero, out rect);//we are passing where we want to draw the text.
                    spriteBatch.End();
                    // Sets the same depth, blend and sampler states that Engine.Draw sets after
                    // its own batch.
                    Engine.GraphicsDevice.RenderState.DepthBufferEnable = true;
                    Engine.GraphicsDevice.RenderState.AlphaBlendEnable = false;
                    Engine.GraphicsDevice.RenderState.AlphaTestEnable = false;
                    Engine.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                    Engine.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
                }

            }
        }
       
        /// <summary>
        /// Runs the managed cleanup and tells the garbage collector that no finalizer call is
        /// needed for this object.
        /// </summary>
        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Locking on the dialog keeps two threads from running this cleanup at the same time.
            lock (this)
            {
                if (disposing)
                {
                    // The texture and font came from outside and are not disposed here. A sprite
                    // batch of its own (the parentless constructor's) is.
                    if (spriteBatch != Engine.SpriteBatch)
                        spriteBatch.Dispose();
                    localtex = null;
                    localText = null;
                    font = null;
                }
            }
        }
        /// <summary>
        /// Adds the dialog to parent's components only once; a second call with the same screen
        /// leaves the list unchanged.
        /// </summary>
        public void AssignParent(GameScreen parent)
        {
            if (!parent.components.Contains(this))
            {
                parent.components.Add(this);
            }
        }
    }
}
