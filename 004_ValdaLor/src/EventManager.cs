#region File Description
//-----------------------------------------------------------------------------
// EventManager.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace ValdaLor
{
    /// <summary>
    /// This is one of the most important class of ValdaLor. Here the Event threads of 
    /// control are handle for the game. It provide a rapid access to user defined events e
    /// and hardware defined events (such as memory conditions). This events can be used
    /// for a custom genre of games and for a better gameplay, so the user can pause, unpause, read and write
    /// information in when certain conditions are met, for example in a puzzle where the user
    /// has to slide a tile or in games like NinjaPuzzler for the Xbox 360, where the user has to construc
    /// tiles.
    /// </summary>
    public static class EventManager
    {
        #region Declarations

        /// <summary>
        /// OnInitialize represent a event that contains Delegates of the events that executes 
        /// when things are initialized. 
        /// </summary>
        public static event EventHandler OnInitialize;

        /// <summary>
        /// OnKeyPress Represent a event that contains all the methods that executes when a keyboard key
        /// is pressed
        /// </summary>
        public static event EventHandler OnKeyPress;

        /// <summary>
        /// OnSignIn event. Represents a event that contains all the methods that execute when a certain
        /// player sign in.
        /// </summary>
        public static event EventHandler OnSignIn;

        /// <summary>
        /// OnSignOut event. Represents a event that contains all the methods that execute when a certain 
        /// play sign out.
        /// </summary>
        public static event EventHandler OnSignOut;

        /// <summary>
        /// OnMemoryOut event. Represents a event that contains all the methods that execute when the device
        /// is out of memory to save game states.
        /// </summary>
        public static event EventHandler OnMemoryOut;

        /// <summary>
        /// OnMemoryselection event. Represents a event that contains all the methods that execute
        /// when the memory for saving game states or loading game states is getted.
        /// </summary>
        public static event EventHandler OnMemorySelection;

        /// <summary>
        /// OnControllerSwitchedOff event. Represents a event that contains all the methods that execute
        /// when the controller is unplugged 
        /// </summary>
        public static event EventHandler OnControllerSwitchedOff;

        /// <summary>
        /// OnGuideOn event. Represents a event that contains all the methods that execute
        /// when the guide button is pressed.
        /// </summary>
        public static event EventHandler OnGuideOn;


        /// <summary>
        /// OnPause event. Represents a event that contains all the methods that execute 
        /// when a pause conditions is fullfil.
        /// </summary>
        public static event EventHandler OnPause;
        #endregion

        #region Methods

        /// <summary>
        /// SignIn Method that invokes all the event delegates for signin.
        /// </summary>
        public static void SignIn()
        {
            // Handlers get a null sender, because the events belong to a static class and not to
            // an instance.
            if (OnSignIn != null)
                OnSignIn(null, EventArgs.Empty);
        }

        /// <summary>
        /// SignOut Method that invokes all the event delegates for signout.
        /// </summary>
        public static void SignOut()
        {
            if (OnSignOut != null)
                OnSignOut(null, EventArgs.Empty);
        }

        /// <summary>
        /// MemoryOut method that invokes all the event delegates for Out of memory.
        /// </summary>
        public static void MemoryOut()
        {
            // Subscribers are called in the order they subscribed, and all of them run on the
            // thread that calls this method.
            if (OnMemoryOut != null)
                OnMemoryOut(null, EventArgs.Empty);
        }

        /// <summary>
        /// MemorySelect method that invokes all the event delegate for memory selection.
        /// </summary>
        public static void MemorySelect()
        {
            if (OnMemorySelection != null)
                OnMemorySelection(null, EventArgs.Empty);
        }

        /// <summary>
        /// ControllerSwitchedOff event that inovkes all the event delegates
        /// </summary>
        public static void ControllerSwitchedOff()
        {
            if (OnControllerSwitchedOff != null)
                OnControllerSwitchedOff(null, EventArgs.Empty);
        }

        /// <summary>
        /// GuideOn event that invokes all the event delegates for guide on
        /// </summary>
        public static void GuideOn()
        {
            // SetUp attaches EventManager_OnGuideOn, so after SetUp this event has a handler even
            // if the game adds none.
            if (OnGuideOn != null)
                OnGuideOn(null, EventArgs.Empty);
        }
        #endregion

        #region Initializer

        /// <summary>
        /// Method that set up the events for the events delegates
        /// stored in this class.
        /// </summary>
        public static void SetUp()
        {
            // Each call adds another handler without removing the earlier one. Calling SetUp twice
            // makes the handler run twice per GuideOn.
            OnGuideOn += new EventHandler(EventManager_OnGuideOn);
        }
        #endregion

        #region Event Methods

        /// <summary>
        /// EventManager private method called when the memory storage device is changed
        /// or modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void StorageDevice_DeviceChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// EventManager private method called when gamer sign out
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
        }

        /// <summary>
        /// EventManager private method called when gamer sign in
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
        }

        /// <summary>
        /// EventManager private method called when game controller is disconnected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void GamePadDevice_Disconnected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// EventManager private method called when pressing guide button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void EventManager_OnGuideOn(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
