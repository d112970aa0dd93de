// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices): the console's guide, a service; nothing is bought, boxes print and answer at once.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Never shown: every guide call completes before it returns.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// True unless SimulateTrialMode is set to false (a test's own call); ShowMarketplace never changes it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static bool SimulateTrialMode { get; set; } = true;

        /// <summary>
        /// When no gamer is signed in at PlayerIndex.One, signs in the local gamer, named after the OS user, and raises SignedInGamer.SignedIn.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            if (Gamer.SignedInGamers[PlayerIndex.One] == null)
            {
                Gamer.SignedInGamers.SignIn(new SignedInGamer(Environment.UserName, PlayerIndex.One));
            }
        }

        /// <summary>
        /// Prints the marketplace pane to TerminalScreen.Output as it opens and buys nothing: a trial stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            TerminalScreen.Output.WriteLine("+-- Marketplace (" + player + ") --");
            TerminalScreen.Output.WriteLine("| Full version: not bought; the game stays in trial mode.");
        }

        /// <summary>
        /// Prints the box to TerminalScreen.Output and completes at once: the callback runs before this returns,
        /// and EndShowMessageBox gives the focus button.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            List<string> labels = new List<string>();
            int index = 0;
            foreach (string button in buttons)
            {
                labels.Add(index == focusButton ? "[" + button + "]" : " " + button + " ");
                index++;
            }
            TerminalScreen.Output.WriteLine("+-- " + title + " --");
            TerminalScreen.Output.WriteLine("| " + text);
            TerminalScreen.Output.WriteLine("| " + string.Join("  ", labels));
            return Complete((int?)focusButton, callback, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideResult)result).Value;
        }

        /// <summary>
        /// Completes at once with the connected storage device.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        private static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult(value, state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        private class GuideResult : IAsyncResult
        {
            private ManualResetEvent waitHandle;

            public GuideResult(object value, object state)
            {
                Value = value;
                AsyncState = state;
            }

            public object Value { get; private set; }

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    if (waitHandle == null)
                    {
                        waitHandle = new ManualResetEvent(true);
                    }
                    return waitHandle;
                }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }

    public enum MessageBoxIcon
    {
        None = 0,
        Alert = 3,
    }
}
