// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): SpriteFont with plausible, fixed-pitch sizes, no glyphs.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteFont
    {
        /// <summary>
        /// Width of one character as a share of LineSpacing.
        /// </summary>
        private const float CharacterWidth = 0.55f;

        private int lineSpacing = 24;

        /// <summary>
        /// The blank placeholder ContentManager loads.
        /// </summary>
        internal SpriteFont()
        {
        }

        public int LineSpacing
        {
            get { return lineSpacing; }
        }

        /// <summary>
        /// Width: the longest line's characters × 0.55 × LineSpacing; height: LineSpacing per line.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.TrimEnd('\r').Length);
            return new Vector2(longest * CharacterWidth * lineSpacing, lines.Length * lineSpacing);
        }
    }
}
