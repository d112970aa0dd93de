// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): SpriteBatch, draws nothing and records each string and named texture in TerminalScreen.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        /// <summary>
        /// Begin and End track no batch here, so a Draw outside them or a second Begin does not
        /// throw as it does in XNA.
        /// </summary>
        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Record(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Record(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            Record(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Record(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            Record(spriteFont, text);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Record(spriteFont, text);
        }

        private static void Record(Texture2D texture)
        {
            if (texture == null)
                throw new ArgumentNullException("texture");
            TerminalScreen.AddTexture(texture.Name);
        }

        private static void Record(SpriteFont spriteFont, string text)
        {
            if (spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if (text == null)
                throw new ArgumentNullException("text");
            TerminalScreen.AddText(text);
        }
    }
}
