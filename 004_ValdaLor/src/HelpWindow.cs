/*
 * A help panel component that shows a text string over a background texture and, when Dynamic is
 * set, slides it horizontally in from one window width to the left and back out. A small state
 * machine drives it: turning DisplayHelpWindow on enters Start, and Update moves the text by Speed
 * per call until it reaches its resting point (Stop). Turning it off enters End, which slides back
 * until the state returns to None, where nothing is drawn. WindowSize, set after the text offsets,
 * computes both the resting and the off-side start positions, so it must be set before the window
 * is shown.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// Display a small help window that slides in and out of view.
    /// </summary>
    public class HelpWindow : Component
    {
        /// <summary>
        /// None draws nothing, Start slides in, Stop rests, End slides out.
        /// </summary>
        private enum WindowState
        {
            None, Start, Stop, End
        }

        private WindowState state = WindowState.None;
        private bool useTimeCounter = true;
        private string text = string.Empty;
        private float exitCountDown = 5.0f;
        /// <summary>
        /// Distance moved per Update call while sliding.
        /// </summary>
        private float speed = .2f;
        /// <summary>
        /// The offsets are read only when WindowSize or WindowPosition is set; later changes take
        /// effect only on the next such set.
        /// </summary>
        private int textYOffset = 2;
        private int textXOffset = 2;
        private bool dynamic;
        private Texture2D locBackground;
        private SpriteFont locFont;
        private bool displayHelpWindow;
        private Vector2 windowPosition;
        private Rectangle windowSize;

        public int TextYOffset
        {
            get { return textYOffset; }
            set { textYOffset = value; }
        }

        public int TextXOffset
        {
            get { return textXOffset; }
            set { textXOffset = value; }
        }

        public bool Dynamic
        {
            get { return dynamic; }
            set { dynamic = value; }
        }

        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        Vector2 position = Vector2.Zero;

        SpriteBatch spriteBatch;
        public Texture2D TextureBackgound
        {
            get { return locBackground; }
            set { locBackground = value; }
        }
        /// <summary>
        /// Example: X = 100, Width = 300, offsets 2 give a resting text at (102, Y + 2) and a start
        /// point at (-198, Y + 2), one window width to the left.
        /// </summary>
        public Rectangle WindowSize
        {
            get { return windowSize; }
            set
            {
                windowSize = value;
                textPos.X = windowSize.X + textXOffset;
                textPos.Y = windowSize.Y + textYOffset;
                initialtextPos.X = textPos.X - windowSize.Width;
                initialtextPos.Y = textPos.Y;
                
            }
        }

        /// <summary>
        /// Moves the rectangle and the resting text only once WindowSize has been set; the start
        /// point computed by WindowSize stays where it was.
        /// </summary>
        public Vector2 WindowPosition
        {
            get { return windowPosition; }
            set
            {
                windowPosition = value;
                if (windowSize != Rectangle.Empty)
                {
                    windowSize.X = (int)windowPosition.X;
                    windowSize.Y = (int)windowPosition.Y;
                    textPos.X = windowPosition.X + textXOffset;
                    textPos.Y = windowPosition.Y + textYOffset;
                }
            }
        }

        public Texture2D WindowTexture
        {
            get { return locBackground; }
            set { locBackground = value; }
        }

        public SpriteFont TextFont
        {
            get { return locFont; }
            set { locFont = value; }
        }

        /// <summary>
        /// Jumps currentPos to the start of the slide, so toggling mid-slide restarts from the far
        /// end instead of reversing in place.
        /// </summary>
        public bool DisplayHelpWindow
        {
            get { return displayHelpWindow; }
            set
            {
                displayHelpWindow = value;
                if (displayHelpWindow)
                {
                    state = WindowState.Start;
                    currentPos = initialtextPos;
                }
                else
                {
                    state = WindowState.End;
                    currentPos = textPos;
                }
            }
        }
        public bool UseTimeCounter
        {
            get { return useTimeCounter; }
            set { useTimeCounter = value; }
        }
        public string WindowText
        {
            get { return text; }
            set { text = value; }
        }
        public float ExitCountDown
        {
            get { return exitCountDown; }
            set { exitCountDown = value; }
        }



        public HelpWindow(string windowTextureName, ref SpriteFont spriteFont)
            : base()
        {
            Initialize(windowTextureName, ref spriteFont);
        }

        public HelpWindow(string windowTextureName, ref SpriteFont spriteFont, GameScreen parent)
            : base(parent)
        {
            Initialize(windowTextureName, ref spriteFont);
        }

        /// <summary>
        /// The background is loaded through the content manager by asset name.
        /// </summary>
        private void Initialize(string windowTextureName, ref SpriteFont spriteFont)
        {
            spriteBatch = Engine.SpriteBatch;
            locBackground = Engine.Content.Load<Texture2D>(windowTextureName);
            locFont = spriteFont;
        }

        /// <summary>
        /// Hides at once, with no slide-out.
        /// </summary>
        public void Reset()
        {
            currentPos = initialtextPos;
            state = WindowState.None;
            displayHelpWindow = false;
        }

        /// <summary>
        /// Slides the text in or out when the window is dynamic.
        /// </summary>
        public override void Update()
        {
            // Nothing advances while not Visible, so a slide pauses.
            if (Visible)
            {
                if (displayHelpWindow)
                {
                    if (useTimeCounter)
                    {
                        // When the counter elapses, only Util's time flag is cleared; the window
                        // state is not changed here.
                        if (Util.CheckTimeCounter(exitCountDown))
                        {
                            Util.TimeFlagStart = false;
                        }
                    }
                }

                if (dynamic)
                {
                    if (state == WindowState.Start)
                    {
                        // With speed 0.2, going from -198 to 102 takes 1500 calls; the background
                        // follows the text minus the offset.
                        if (currentPos.X < textPos.X)
                        {
                            currentPos.X += speed;
                            windowSize.X = (int)currentPos.X - textXOffset;
                        }
                        else
                        {
                            // Steps can overshoot the target, so the position is snapped exactly
                            // before resting.
                            currentPos.X = textPos.X;
                            state = WindowState.Stop;
                        }
                    }
                    else if (state == WindowState.End)
                    {
                        if (currentPos.X > initialtextPos.X)
                        {
                            currentPos.X -= speed;
                            windowSize.X = (int)currentPos.X - textXOffset;
                        }
                        else
                        {
                            // Snapped the same way, then hidden.
                            currentPos.X = initialtextPos.X;
                            state = WindowState.None;
                        }
                    }
                }
                else
                {
                    // Without sliding, the text sits at its resting point at once, and a window
                    // turned off hides at once. State still decides whether anything is drawn.
                    currentPos = textPos;
                    if (state == WindowState.End)
                        state = WindowState.None;
                }
            }
        }


        public override void Draw()
        {
            DrawHelp();
        }

        public void DrawHelp()
        {
            if (Visible)
            {
                DrawTextCentered();
            }
        }

        /// <summary>
        /// color1 is the text color; if never set it is default(Color), fully transparent.
        /// </summary>
        public void SetParameters(string theDisplayText, Vector2 pos, Color color1, Color color2)
        {
            text = theDisplayText;
            this.color1 = color1;
            this.color2 = color2;
        }

        /// <summary>
        /// textPos is the resting point, initialtextPos the slide start, and currentPos where the
        /// text is drawn each frame.
        /// </summary>
        Vector2 textPos;
        Vector2 initialtextPos;
        Vector2 currentPos;
        Color color1;
        Color color2;

        /// <summary>
        /// Draws the text at currentPos as its top-left corner, with no measuring. The background
        /// fills windowSize when set; otherwise it is drawn at windowPosition in its own size,
        /// tinted silver.
        /// </summary>
        public void DrawTextCentered()
        {
            if (state != WindowState.None)
            {
                if (windowSize != Rectangle.Empty)
                {
                    spriteBatch.Draw(locBackground, windowSize, Color.Silver);
                }
                else
                {
                    spriteBatch.Draw(locBackground, windowPosition, Color.Silver);
                }

                spriteBatch.DrawString(locFont, text, currentPos, color1);
            }
        }

        /// <summary>
        /// Adds the window to the screen's component list at most once.
        /// </summary>
        public void AssignParent(GameScreen parent)
        {
            if (!parent.components.Contains(this))
            {
                parent.components.Add(this);
            }
        }

        #region IDisposable Members

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose if set to true 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    // References are only dropped; the texture is not disposed, since the content
                    // manager loaded it.
                    locBackground = null;
                    locFont = null;
                    text = null;
                }
            }
        }
        #endregion
    }
}
