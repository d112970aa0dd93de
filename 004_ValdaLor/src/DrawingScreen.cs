/*
 * Lays out and draws a full-screen 2D text page: an optional background stretched over the
 * viewport, a centered heading and body text, a footer line, and optional A "Continue" and B
 * "Back" prompts near the bottom. AddHeading, AddText and AddFooter store the strings and compute
 * their positions once from the current font and viewport width, and Draw only reads those stored
 * positions. The heading font is shared by the heading, footer and prompts, so a font passed to
 * AddHeading should be set before AddFooter measures the footer.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    public class DrawingScreen : Component, I3DComponent
    {
        #region Fields
        SpriteFont headingFont;
        SpriteFont bodyFont;
        Texture2D spriteTexture;

        /// <summary>
        /// A null string means that part is skipped in Draw; each one stays null until its Add
        /// method is called.
        /// </summary>
        string heading, text, footer;

        Color headingColor, bodyColor;
        Texture2D buttonTexture_A, buttonTexture_B;

        Rectangle backgroundRectangle, footerButtonRect;
        /// <summary>
        /// Computed in the Add methods from the viewport width at that moment and not recomputed in
        /// Draw.
        /// </summary>
        Vector2 headingPos, textPos, footerTextPos;

        int footerLength;

        /// <summary>
        /// Each flag turns on one button prompt in Draw; they are independent, so both prompts can
        /// show at once.
        /// </summary>
        public bool SelectionEnabled = false;
        public bool BackEnabled = false;

        #endregion

        #region Properties
        public SpriteFont HeadingFont
        {
            get { return headingFont; }
            set { headingFont = value; }
        }
        public SpriteFont BodyFont
        {
            get { return bodyFont; }
            set { bodyFont = value; }
        }
        public Color HeadingColor
        {
            get { return headingColor; }
            set { headingColor = value; }
        }

        public Color BodyColor
        {
            get { return bodyColor; }
            set { bodyColor = value; }
        }

        Rectangle rectangle;
        public virtual Rectangle Rectangle
        {
            get { return rectangle; }
            set { rectangle = value; }
        }
        #endregion

        public DrawingScreen()
        {
            // No background texture is set, so Draw skips it; both fonts come from the FontManager
            // service.
            SetUp(null /* Texture2D spriteTexture */, Engine.Services.GetService<FontManager>().GetFont() /* SpriteFont spriteFont */);
        }

        /// <summary>
        /// The texture is read once through the ref parameter and stored in the field, so later
        /// reassigning the caller's variable does not change what is drawn.
        /// </summary>
        public DrawingScreen(ref Texture2D profileTexture, GameScreen parent)
            : base(parent)
        {
            SetUp(profileTexture /* Texture2D spriteTexture */, Engine.Services.GetService<FontManager>().GetFont() /* SpriteFont spriteFont */);
        }

        public DrawingScreen(ref Texture2D spriteTexture, ref SpriteFont spriteFont, GameScreen Parent)
            : base(Parent)
        {
            SetUp(spriteTexture, spriteFont);
        }

        #region SetUp

        private void SetUp(Texture2D spriteTexture, SpriteFont spriteFont)
        {
            this.spriteTexture = spriteTexture;
            this.headingFont = spriteFont;
            this.bodyFont = spriteFont;
            headingColor = Color.Red;
            bodyColor = Color.Red;

            // SetUp runs from every constructor, so both button textures are loaded whether or not
            // the prompts are ever enabled.
            buttonTexture_A = Engine.Content.Load<Texture2D>("Content/Buttons/A");
            buttonTexture_B = Engine.Content.Load<Texture2D>("Content/Buttons/B");

            backgroundRectangle = new Rectangle(0,
                                      0,
                                      Engine.GraphicsDevice.Viewport.Width,
                                      Engine.GraphicsDevice.Viewport.Height);
        }
        #endregion

        /// <summary>
        /// Centers the heading at y = 100 using integer pixel math: with a 1280-wide viewport and a
        /// heading measuring 301 px, x = 640 - 150 = 490. The new font also becomes the font for
        /// the footer and prompts.
        /// </summary>
        public void AddHeading(String heading, SpriteFont spriteFont)
        {
            this.heading = heading;
            this.headingFont = spriteFont;

            int headingLength = (int)headingFont.MeasureString(heading).X;
            headingPos = new Vector2((Engine.GraphicsDevice.Viewport.Width / 2) - (headingLength / 2), 100);
        }
        public void AddHeading(String heading)
        {
            this.heading = heading;

            int headingLength = (int)headingFont.MeasureString(heading).X;
            headingPos = new Vector2((Engine.GraphicsDevice.Viewport.Width / 2) - (headingLength / 2), 100);
        }

        /// <summary>
        /// The font is replaced before delegating, so the measurement in AddText uses it.
        /// </summary>
        public void AddText(String text, SpriteFont spriteFont)
        {
            this.bodyFont = spriteFont;
            AddText(text);
        }
        public void AddText(String text)
        {
            // Null hides the body text; textPos keeps its old value, and Draw does not use it
            // until new text is added.
            if (text == null)
            {
                this.text = null;
            }
            else
            {
                this.text = text;

                int textLength;
                // Only the part before the first CR LF pair is measured, so the first line is
                // centered and later lines start at the same x: for "Hello" CR LF "World" only
                // "Hello" sets the position. A bare line feed is not matched, and then the whole
                // string is measured.
                if (text.IndexOf("\r\n", StringComparison.Ordinal) != -1)
                {
                    textLength = (int)bodyFont.MeasureString(text.Substring(0, text.IndexOf("\r\n", StringComparison.Ordinal))).X;

                }
                else
                {
                    textLength = (int)bodyFont.MeasureString(text).X;
                }
                textPos = new Vector2((Engine.GraphicsDevice.Viewport.Width / 2) - (textLength / 2), 200);
            }
        }
        public void AddFooter(String footerText)
        {
            this.footer = footerText;

            // The footer is measured with the heading font and drawn with it. The prompts in Draw
            // are placed on copies of footerButtonRect and footerTextPos, so these keep their values.
            footerLength = (int)headingFont.MeasureString(footer).X;
            footerButtonRect = new Rectangle((Engine.GraphicsDevice.Viewport.Width / 2) - (footerLength / 2) + 130, 600, 50, 50);
            footerTextPos = new Vector2((Engine.GraphicsDevice.Viewport.Width / 2) - (footerLength / 2), 600);

        }

        /// <summary>
        /// Draws through Engine.SpriteBatch without calling Begin or End, so the caller must have
        /// the batch begun. Nothing is drawn unless both this component and its parent are visible,
        /// and the background goes first so the text lands on top of it.
        /// </summary>
        public override void Draw()
        {
            if (Visible && parent.Visible)
            {
                if (spriteTexture != null)
                {
                    Engine.SpriteBatch.Draw(spriteTexture, backgroundRectangle, Color.White);
                }
                if (heading != null)
                {
                    Engine.SpriteBatch.DrawString(headingFont, heading, headingPos, headingColor);
                }
                if (text != null)
                {
                    Engine.SpriteBatch.DrawString(bodyFont, text, textPos, bodyColor);
                }
                if (footer != null)
                {
                    Engine.SpriteBatch.DrawString(headingFont, footer, this.footerTextPos, Color.White);
                }
                Rectangle footerButtonRect = this.footerButtonRect;
                Vector2 footerTextPos = this.footerTextPos;

                // The prompt is placed from the viewport bottom: on a 1280×720 viewport the A icon
                // is 40×40 at (640, 630), with "Continue" at (695, 620).
                if (SelectionEnabled)
                {
                    footerButtonRect.X = Engine.GraphicsDevice.Viewport.Width / 2;
                    footerButtonRect.Y = Engine.GraphicsDevice.Viewport.Height - 90;
                    footerButtonRect.Width = 40;
                    footerButtonRect.Height = 40;
                    Engine.SpriteBatch.Draw(buttonTexture_A, footerButtonRect,
                      Color.White);
                    footerTextPos.X = (Engine.GraphicsDevice.Viewport.Width / 2) + 55;
                    footerTextPos.Y = Engine.GraphicsDevice.Viewport.Height - 100;
                    Engine.SpriteBatch.DrawString(headingFont, "Continue", footerTextPos, Color.White);
                }
                // Placed 250 px right of the A prompt, so on the same 1280×720 viewport the B icon
                // is at (890, 630) and "Back" is at (945, 620).
                if (BackEnabled)
                {
                    footerButtonRect.X = (Engine.GraphicsDevice.Viewport.Width / 2) + 250;
                    footerButtonRect.Y = Engine.GraphicsDevice.Viewport.Height - 90;
                    footerButtonRect.Width = 40;
                    footerButtonRect.Height = 40;
                    Engine.SpriteBatch.Draw(buttonTexture_B, footerButtonRect,
                      Color.White);
                    footerTextPos.X = (Engine.GraphicsDevice.Viewport.Width / 2) + 305;
                    footerTextPos.Y = Engine.GraphicsDevice.Viewport.Height - 100;
                    Engine.SpriteBatch.DrawString(headingFont, "Back", footerTextPos, Color.White);
                }
            }
        }

        // A 2D screen has no 3D placement; these members only satisfy the interface.
        public Vector3 Position
        {
            get { return Vector3.Zero; }
            set { }
        }

        public Vector3 EulerRotation
        {
            get { return Vector3.Zero; }
            set { }
        }

        public Matrix Rotation
        {
            get { return Matrix.Identity; }
            set { }
        }

        public Vector3 Scale
        {
            get { return Vector3.One; }
            set { }
        }

        public BoundingBox BoundingBox
        {
            get { return new BoundingBox(); }
        }


        #region Dispose


        /// <summary>
        /// section 4.20: Disposing memory used in this component.
        /// Included as part of GameScreen.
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
