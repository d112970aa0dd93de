// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input): presses read from standard input ("key NAME [frames]", "pad NAME [frames]", "mouse NAME [frames]", "mouse X Y").
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The keyboard, GamePad One and mouse buttons of this stand-in. A press is queued (from a line of standard input
    /// or from Keyboard.Press / GamePad.Press / Mouse.Press), held from the next frame on for its number of frames,
    /// then released.
    /// </summary>
    public static class InputQueue
    {
        private static readonly object sync = new object();
        private static readonly List<KeyValuePair<object, int>> queued = new List<KeyValuePair<object, int>>();
        private static readonly Dictionary<object, int> held = new Dictionary<object, int>();
        private static Thread reader;
        private static int changes;

        /// <summary>
        /// Clears the queued and held presses.
        /// </summary>
        public static void Reset()
        {
            lock (sync)
            {
                queued.Clear();
                held.Clear();
            }
        }

        internal static void Press(object keyOrButton, int frames)
        {
            Start();
            lock (sync)
            {
                queued.Add(new KeyValuePair<object, int>(keyOrButton, frames));
            }
        }

        /// <summary>
        /// Called once a step, before Update: held presses count down, queued ones become held.
        /// </summary>
        internal static void NextFrame()
        {
            lock (sync)
            {
                int count = held.Count;
                foreach (object pressed in new List<object>(held.Keys))
                {
                    if (--held[pressed] <= 0)
                    {
                        held.Remove(pressed);
                    }
                }
                foreach (KeyValuePair<object, int> press in queued)
                {
                    int left;
                    if (!held.TryGetValue(press.Key, out left))
                    {
                        changes++;
                    }
                    held[press.Key] = Math.Max(left, press.Value);
                }
                if (held.Count < count)
                {
                    changes++;
                }
                queued.Clear();
            }
        }

        internal static List<Keys> HeldKeys()
        {
            return Held<Keys>();
        }

        internal static List<MouseButton> HeldMouseButtons()
        {
            return Held<MouseButton>();
        }

        private static List<T> Held<T>()
        {
            Start();
            List<T> values = new List<T>();
            lock (sync)
            {
                foreach (object pressed in held.Keys)
                {
                    if (pressed is T)
                    {
                        values.Add((T)pressed);
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Counts the frames on which the held set changed (GamePadState.PacketNumber).
        /// </summary>
        internal static int Changes
        {
            get { return changes; }
        }

        internal static Buttons HeldButtons()
        {
            Buttons buttons = 0;
            foreach (Buttons pressed in Held<Buttons>())
            {
                buttons |= pressed;
            }
            return buttons;
        }

        /// <summary>
        /// Starts the standard input reader once.
        /// </summary>
        internal static void Start()
        {
            lock (sync)
            {
                if (reader != null)
                {
                    return;
                }
                reader = new Thread(ReadLines);
                reader.IsBackground = true;
                reader.Name = "InputQueue";
                reader.Start();
            }
        }

        private static void ReadLines()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                int frames = 3;
                bool valid = (words.Length == 2 || (words.Length == 3 && int.TryParse(words[2], out frames) && frames > 0));
                Keys key;
                Buttons button;
                MouseButton mouseButton;
                int x, y;
                bool mouse = words[0].Equals("mouse", StringComparison.OrdinalIgnoreCase);
                if (mouse && words.Length == 3 && int.TryParse(words[1], out x) && int.TryParse(words[2], out y))
                {
                    Mouse.SetPosition(x, y);
                }
                else if (valid && mouse && TryName(words[1], out mouseButton))
                {
                    Press(mouseButton, frames);
                }
                else if (valid && words[0].Equals("key", StringComparison.OrdinalIgnoreCase) && TryName(words[1], out key))
                {
                    Press(key, frames);
                }
                else if (valid && words[0].Equals("pad", StringComparison.OrdinalIgnoreCase) && TryName(words[1], out button))
                {
                    Press(button, frames);
                }
                else
                {
                    Console.Error.WriteLine("input: 'key NAME [frames]' (NAME a Keys value, e.g. Enter, Up, A), 'pad NAME [frames]' (NAME a Buttons value, e.g. A, Start, DPadDown, LeftThumbstickUp), 'mouse NAME [frames]' (Left, Right, Middle, XButton1, XButton2) or 'mouse X Y'");
                }
            }
        }

        internal static bool TryName<T>(string name, out T value) where T : struct, Enum
        {
            return Enum.TryParse(name, true, out value) && !char.IsDigit(name[0]) && Enum.IsDefined(typeof(T), value);
        }
    }
}
