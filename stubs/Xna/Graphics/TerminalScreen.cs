// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): TerminalScreen, the stand-in's own screen in the terminal (not an XNA type), no rendering.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Collects what a frame draws: each line of each SpriteBatch.DrawString text, "[name]" for each
    /// named texture SpriteBatch.Draw draws (a repeat of the line just before is skipped), and each
    /// Write. Blank lines are dropped. At the end of a frame that differs from the last printed one,
    /// prints "--- frame N ---" and the lines to Output.
    /// </summary>
    public static class TerminalScreen
    {
        private static readonly object sync = new object();
        private static readonly List<string> collected = new List<string>();
        private static string[] lines = new string[0];
        private static string[] lastPrinted = new string[0];
        private static int frame;
        private static TextWriter output;

        /// <summary>
        /// Where changed frames are printed; Console.Out unless set.
        /// </summary>
        public static TextWriter Output
        {
            get { return output ?? Console.Out; }
            set { output = value; }
        }

        /// <summary>
        /// The lines of the last completed frame.
        /// </summary>
        public static IReadOnlyList<string> Lines
        {
            get
            {
                lock (sync)
                {
                    return lines;
                }
            }
        }

        /// <summary>
        /// Lines joined with "\n".
        /// </summary>
        public static string Text
        {
            get { return string.Join("\n", Lines); }
        }

        /// <summary>
        /// Adds a line (or, with newlines, several) to the current frame.
        /// </summary>
        public static void Write(string line)
        {
            AddText(line);
        }

        /// <summary>
        /// Clears the current and last frames, the last printed block and the frame count.
        /// </summary>
        public static void Reset()
        {
            lock (sync)
            {
                collected.Clear();
                lines = new string[0];
                lastPrinted = new string[0];
                frame = 0;
            }
        }

        internal static void AddText(string text)
        {
            if (text == null)
                return;
            lock (sync)
            {
                foreach (string part in text.Split('\n'))
                {
                    string line = part.TrimEnd('\r');
                    if (line.Trim().Length > 0)
                        collected.Add(line);
                }
            }
        }

        internal static void AddTexture(string name)
        {
            if (string.IsNullOrEmpty(name))
                return;
            string line = "[" + name + "]";
            lock (sync)
            {
                if (collected.Count == 0 || collected[collected.Count - 1] != line)
                    collected.Add(line);
            }
        }

        /// <summary>
        /// Called by the game loop after Draw: completes the frame and prints it if it changed.
        /// </summary>
        internal static void EndFrame()
        {
            lock (sync)
            {
                frame++;
                lines = collected.ToArray();
                collected.Clear();
                if (SameLines(lines, lastPrinted))
                    return;
                lastPrinted = lines;
                TextWriter writer = Output;
                writer.WriteLine("--- frame " + frame + " ---");
                foreach (string line in lines)
                    writer.WriteLine(line);
                writer.Flush();
            }
        }

        private static bool SameLines(string[] a, string[] b)
        {
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }
    }
}
