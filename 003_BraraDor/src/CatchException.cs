/*
 * Shows a crash screen for an exception passed in from outside. The screen runs as its own XNA
 * game: LoadContent loads the font and sprite batch, Update watches for the Back button, and Draw
 * paints the exception's message and stack trace on black each frame. Draw depends on LoadContent
 * having run first, which the XNA game loop ensures.
 */
using System;
using System.Collections.Generic;

namespace BraraDor
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    // Traps Irrecoverable errors (non-XNA)
    public class CatchException : Game
    {
        private readonly Exception exception;
        private SpriteFont font;
        private SpriteBatch spriteBatch;

        public CatchException(Exception exception)
        {
            this.exception = exception;

            // The manager attaches itself to the game when it is constructed, so the returned
            // instance does not need to be kept in a field.
            new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            // Load the default font
            this.font = Content.Load<SpriteFont>("Fonts/ExceptionFont");
            this.spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            // Only player one's gamepad is read. No keyboard exit exists on this screen.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            this.spriteBatch.Begin();

            // The four lines sit 20 pixels apart at y = 100, 120, 140 and 160. The stack trace
            // goes last because its embedded newlines make it run down over several lines.
            this.spriteBatch.DrawString(this.font, "**** CRASH LOG ****", new Vector2(100, 100), Color.White);
            this.spriteBatch.DrawString(this.font, "Press Back to Exit", new Vector2(100, 120), Color.White);
            this.spriteBatch.DrawString(this.font, string.Format("Exception: {0}", exception.Message), new Vector2(100, 140), Color.White);
            this.spriteBatch.DrawString(this.font, string.Format("Stack Trace:\n{0}", exception.StackTrace), new Vector2(100, 160), Color.White);

            this.spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
