/*
 * Runs one screen of a menu for its parent MenuSystem: it holds the screen's items, moves the
 * highlight, turns confirmed choices into menu, game and trigger state changes, and draws the
 * screen with slide-and-fade transitions. The menu system is expected to call WakeUp when the
 * screen is shown, then Update, ProcessInput and Draw each frame, and to switch to whatever screen
 * ProcessInput returns. The screen's life runs Inactive, then Starting (WakeUp), then Active
 * (Update after the transition), then Ending (ProcessInput leaving for another screen), then
 * Inactive again (Update). Screens are chained through nextScreen, previousScreen and each item's
 * itemLink, and they share input state through the static Engine fields TriggerState and
 * TriggerJob, which this code reads and overwrites.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace ValdaLor
{
    /// <summary>
    /// Contains details of and performs all
    /// transitional and interactive operations for a single screen
    /// of menu data on behalf of its parent MenuSystem. The screens
    /// are arranged in a parent-child series: a child screen (level 1)
    /// is pointed to by a parent screen (level 0), and is shown
    /// when the user enters (ProcessInput) the selected menu
    /// item (itemLink) on the parent screen. Similarly, a child
    /// screen can be taken back to its parent.
    /// </summary>
    public class MenuScreen : IDisposable
    {
        /// <summary>
        /// Returned by ToString; stays null unless the owner sets it.
        /// </summary>
        public string name = null;

        #region Fields

        /// <summary>
        /// Scale for the body text on static pages; the high score page also multiplies it (0.75
        /// for the header, 1.25 for names).
        /// </summary>
        private float scaleFont = 1.0f;
        public string BodyText
        {
            get { return bodyText; }
            set { bodyText = value; }
        }
        public float ScaleFont
        {
            get { return scaleFont; }
            set { scaleFont = value; }
        }
        /// <summary>
        /// Pixels added to the vertical position for each item row, so with the defaults the rows
        /// sit at y = 260, 295, 330 and so on.
        /// </summary>
        public int verticalOffsetValue = 35;
        /// <summary>
        /// How far the items and title slide during a transition: they start 200 px left of
        /// horizontalPosition when Starting and end 200 px right of it when Ending.
        /// </summary>
        public int horiZontalOffsetValue = 200;
        /// <summary>
        /// Holds the last left/right direction chosen for a combo item; ProcessInput sets it just
        /// before passing it to UpDateWithMenu.
        /// </summary>
        private MenuScreen.Selection Select;
        //We can add some transition for menu 	

        private TimeSpan changeSpan = TimeSpan.FromMilliseconds(1000);

        /// <summary>
        /// When false, Update sets changeProgress straight to 1.0, so Starting and Ending each
        /// finish on the next Update with no animation.
        /// </summary>
        public bool ShowTransition = true;

        /// <summary>
        /// Direction for stepping a combo item's value: Next for right, Previous for left.
        /// </summary>
        public enum Selection
        {
            Next = 0,
            Previous
        }

        /// <summary>
        /// Draw returns at once while this is Inactive, and ProcessInput acts only while it is
        /// Active.
        /// </summary>
        public WindowState windowState = WindowState.Inactive;	// The operational state of the screen object.

        public List<MenuItem> itemList = new List<MenuItem>();	// List of options within this screen.

        /// <summary>
        /// Index into itemList of the highlighted item; UpdateMenuDown and UpdateMenuUp move it
        /// past unselectable items and wrap it at both ends.
        /// </summary>
        public int selectedItem = 0;	// itemList option selected for this screen.

        /// <summary>
        /// Fraction of the current transition already done, from 0.0 to 1.0; Update advances it and
        /// sets it back to 0 once the state changes.
        /// </summary>
        double changeProgress = 0.0;

        MenuSystem parentMenu;			// Menu system to which this screen belongs.
        /// <summary>
        /// Screen that ProcessInput returns on Esc; the NextScreen setter and item navigation in
        /// ProcessInput both assign it.
        /// </summary>
        private MenuScreen previousScreen;
        public MenuScreen PreviousScreen
        {
            get { return previousScreen; }
            set { previousScreen = value; }
        }
        /// <summary>
        /// When set, Enter returns this screen before any item's own link is looked at.
        /// </summary>
        private MenuScreen nextScreen;
        public MenuScreen NextScreen
        {
            get { return nextScreen; }
            set 
            { 
                nextScreen = value;
                // Also points the target's back link here, so Esc on the target returns to this
                // screen.
                nextScreen.previousScreen = this;
            }
        }

        #endregion

        #region Declarations

        private SpriteFont spriteFont;		// Font for this screen's menu options.

        private string menuTitle;			// Heading for this screen.
        private string footerMsg;

        /// <summary>
        /// Pulse scale for the highlighted item, swept between 1.0 and 1.1 by Draw; it is a single
        /// field for the whole screen, not one per item.
        /// </summary>
        private float scale = 1.0f;
        private bool scaleUp = true;
        /// <summary>
        /// Scratch position and rectangle that Draw reuses for button icons and their captions.
        /// </summary>
        private Vector2 pos = Vector2.Zero;
        private Rectangle rect = Rectangle.Empty;
        
        private Texture2D backgroundImage;	// Background for this screen.

        #region Colors
        Color selectedColor;				// itemList entry-selected color.
        Color gradedColor;				// itemList entry-selected color if not selectable.
        Color baseColor;					// itemList base color.

        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; }
        }

        public Color BaseColor
        {
            get { return baseColor; }
            set { baseColor = value; }
        }

        public Color GradedColor
        {
            get { return gradedColor; }
            set { gradedColor = value; }
        } 
        #endregion

        public int verticalPosition = 260;		// Initial vertical offset for the display of itemList elements.
        public float horizontalPosition = 300;	// Initial horizontal offset for the display of itemList elements.

        public bool disableMenuItem = false;	// Item Disabled.

        /// <summary>
        /// Source rectangle for the background, sized to the viewport when the screen is built;
        /// Draw passes it so the background is cut to that size.
        /// </summary>
        Rectangle rectangle;				// Size of the backgroundImage.

        /// <summary>
        /// When true, the Active screen draws the A button icon and selectionText near the bottom
        /// centre of the viewport.
        /// </summary>
        public bool selectionEnabled;		// Displays a button for a selection option in a menuscreen

        /// <summary>
        /// When true, the Active screen draws the B button icon and the word "Back" to the right of
        /// the selection prompt.
        /// </summary>
        public bool backEnabled;			// Displays a button for a back option in a menuscreen

        string selectionText;				// Text which corresponds to the selection option

        Color selectionTextColor;			// Color of the selection text

        Texture2D buttonTexture_A, buttonTexture_B,
                        buttonTexture_Start, buttonTexture_Back;

        SpriteFont font = null;				// Font for the text.
        /// <summary>
        /// Filled from GlobalVariablePool by ProcessInput when an item links to the high score
        /// screen, and read by Draw on that screen.
        /// </summary>
        HighScoreData highScoreData;

        /// <summary>
        /// Marks a text-only page: Draw then shows bodyText below the items, plus Start/Exit
        /// prompts if this is the start screen.
        /// </summary>
        public bool isStaticPage = false;

        // Only display text
        string bodyText = null;
        Vector2 txtPos = Vector2.Zero;

        SpriteBatch menuSpriteBatch;

        private Texture2D currentMedalTexture;

        #endregion

        #region Constructor

        /// <summary>
        /// Keeps the menu system and the screen's look and prompts, and takes the three item
        /// colours from the menu system; Color is a struct, so later changes to the menu system's
        /// colours do not reach this screen.
        /// </summary>
        public MenuScreen(MenuSystem menuSystem, SpriteFont spriteFont, 
            string menuTitle, bool selectionEnable, bool backEnable, 
            string selectionText, Color selectionTextColor, Texture2D backgroundImage)
		{
			parentMenu = menuSystem;
			this.spriteFont = spriteFont;
			this.menuTitle = menuTitle;
            selectionEnabled = selectionEnable;
            backEnabled = backEnable;
            this.selectionText = selectionText;
            this.selectionTextColor = selectionTextColor;
			this.backgroundImage = backgroundImage;

			// Captured once from the viewport at construction; a later change of resolution does
			// not update it.
			rectangle = new Rectangle (0, 0, Engine.GraphicsDevice.Viewport.Width, 
									   Engine.GraphicsDevice.Viewport.Height);
			this.baseColor = menuSystem.BaseColor;
			this.selectedColor = menuSystem.SelectedColor;
			this.gradedColor = menuSystem.GradedColor;

            // Button icons come from Engine.Content; Draw checks each one for null before drawing
            // it.
            buttonTexture_A = Engine.Content.Load<Texture2D>("Content/Buttons/A");
            buttonTexture_B = Engine.Content.Load<Texture2D>("Content/Buttons/B");
            buttonTexture_Start = Engine.Content.Load<Texture2D>("Content/Buttons/Start");
            buttonTexture_Back = Engine.Content.Load<Texture2D>("Content/Buttons/Back");

            font = Engine.Services.GetService<FontManager>().GetFont();

            // Created here and released in Dispose.
            menuSpriteBatch = new SpriteBatch(Engine.GraphicsDevice);
		}
        

        #endregion

		//Creates new menu item (instance of "MenuItem" class) and places it to the itemList
        //which holds all menu items for the current menu screen
		public void AddMenuItem (string itemText, MenuScreen itemLink)
		{
            // Adds the item at the end of the list, so items are drawn top to bottom in the order
            // they are added.
            MenuItem item = new MenuItem(itemText, itemLink);
            itemList.Add(item);
		}
        /// <summary>
        /// The remaining overloads differ only in which MenuItem constructor they use; state they
        /// leave out stays None.
        /// </summary>
        public void AddMenuItem(string itemText, MenuScreen itemLink, MenuState menuState)
        {
            MenuItem item = new MenuItem(itemText, itemLink, menuState);
            itemList.Add(item);
        }
        public void AddMenuItem(string itemText, MenuScreen itemLink, MenuState menuState, TriggerStates triggerStates)
        {
            MenuItem item = new MenuItem(itemText, itemLink, menuState, triggerStates);
            itemList.Add(item);
        }
        public void AddMenuItem(string itemText, MenuScreen itemLink, MenuState menuState, StateOfGame gameState)
        {
            MenuItem item = new MenuItem(itemText, itemLink, menuState, gameState);
            itemList.Add(item);
        }
        public void AddMenuItem(string itemText, MenuScreen itemLink, MenuState menuState, TriggerStates triggerStates, StateOfGame gameState)
        {
            MenuItem item = new MenuItem(itemText, itemLink, menuState, triggerStates, gameState);
            itemList.Add(item);
        }
        
		/// <summary>
		/// Called before the screen is shown: puts the highlight back on the first item and starts
		/// the slide-in.
		/// </summary>
		public void WakeUp ()		// Prepares this screen to be shown.
        {
            if (itemList.Count > 0)		// Presets the starting item on the list to
                selectedItem = 0;		// avoid NULLpointerExceptions
            windowState = WindowState.Starting;
        }

        /// <summary>
        /// Advances the transition using the frame time in milliseconds; with changeSpan at 1000 ms
        /// and 16.7 ms frames, Starting reaches Active after about 60 updates.
        /// </summary>
        public void Update(double timePassedSinceLastFrame)
		{
			// There are no braces here, so the else belongs to the ShowTransition test;
			// changeProgress only moves during Starting or Ending and stays at 0 otherwise.
			if (windowState == WindowState.Starting ||
			    windowState == WindowState.Ending)
                if (ShowTransition)
                {
                    changeProgress +=
                        timePassedSinceLastFrame /
                        changeSpan.TotalMilliseconds;
                }
                else
                    changeProgress = 1.0;

			// A finished transition moves Starting to Active and Ending to Inactive, and
			// changeProgress is set back to 0 for the next one.
			if (changeProgress >= 1.0) {	// Reset after trigger events complete.	
				changeProgress = 0.0;

				if (windowState == WindowState.Starting)
					windowState = WindowState.Active;
				else if (windowState == WindowState.Ending)
					windowState = WindowState.Inactive;
				}
		}

        #region Overrides

        /// <summary>
        /// Gives the screen's name, or null when none was set.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
        #endregion
        #region HandleInput

        /// <summary>
        /// The selection before the last up or down move, used to play the selection sound only
        /// when the highlight actually changed.
        /// </summary>
        int prevSelection;

        /// <summary>
        /// Reads the current Engine.TriggerState and returns the screen that should be shown next:
        /// this screen when nothing changes, another screen when navigating, or null when the start
        /// screen asks the game to exit. Nothing is done while the menu system blocks updates or
        /// while this screen is not Active.
        /// </summary>
        public MenuScreen ProcessInput()
        {
            if (parentMenu.BlocksUpdate == false)
            {
              if(windowState == WindowState.Active)
              {
                // The start screen has no item navigation; it only moves forward or exits.
                if (this == parentMenu.StartScreen)
                {
                    // Enter or start proceeds to the next screen
                    if (Engine.TriggerState == TriggerStates.StartReleased ||
                        Engine.TriggerState == TriggerStates.EnterReleased)
                    {
                        // Set when leaving the start screen and cleared again when Esc returns to
                        // it.
                        Engine.LockGamePaddevice = true;                        
                        return nextScreen;
                    }

                    // Escape exits the game
                    if (Engine.TriggerState == TriggerStates.EscReleased)
                    {
                        // Replaces the trigger with GameExit for other code to act on; null tells
                        // the caller there is no next screen.
                        Engine.TriggerState = TriggerStates.GameExit;                        
                        return null;                         
                    }
                }
                else
                {
                    if (Engine.TriggerState == TriggerStates.DownReleased)
                    {
                        // After a move, TriggerJob is turned off so the Enter, left/right and Esc
                        // checks below, which all need TriggerJob On, do nothing for the rest of
                        // this call.
                        UpdateMenuDown();
                        Engine.TriggerJob = TriggerJob.Off;
                    }

                    if (Engine.TriggerState == TriggerStates.UpReleased )
                    {
                        UpdateMenuUp();
                        Engine.TriggerJob = TriggerJob.Off;
                    }

                    // Menu item chosen and a next screen exists ...
                    if (Engine.TriggerState == TriggerStates.EnterReleased && Engine.TriggerJob == TriggerJob.On)
                    {
                            // An explicit nextScreen takes priority over the selected item's link.
                            if (nextScreen != null)
                                return nextScreen;

                            // Fallback on initial itemLink menu provision ...
                            if (itemList.Count > 0)
                            {
                                // Check whether this is the profile screen
                                // to set the player name
                                if (parentMenu.MenuScreens.IndexOf(this) == parentMenu.gameProfileScreenIndex)
                                {
                                    // On the profile screen, the chosen item's text becomes the
                                    // player name.
                                    parentMenu.PlayerName = itemList[selectedItem].itemText;
                                }

                                // Always copied from the item, so an item with no game state sets
                                // Engine.StateOfGame to None.
                                Engine.StateOfGame = itemList[selectedItem].gameState;
                                if (itemList[selectedItem].menuState != MenuState.None)
                                {
                                    // First time NewGame is shown start from level 1
                                    if (itemList[selectedItem].menuState == MenuState.NewGame)
                                    {
                                        // Choosing an item whose state is NewGame makes the game
                                        // start at level 1.
                                        LevelManager.StartLevelIndex = 1;
                                    }

                                    parentMenu.MenuState = itemList[selectedItem].menuState;
                                }

                                if (itemList[selectedItem].triggerStates != TriggerStates.None)
                                {
                                    // The item's trigger replaces the current one; items with None
                                    // leave the Enter trigger in place.
                                    Engine.TriggerState = itemList[selectedItem].triggerStates;
                                }
                                // Uses up the input so later checks and frames do not act on the
                                // same key release again.
                                Engine.TriggerJob = TriggerJob.Off;

                                // Leaving for another screen ends this one
                                if (parentMenu.ActiveScreen != itemList[selectedItem].itemLink)
                                {
                                    // Only the screen being left begins its slide-out; if the link
                                    // is already the active screen, the menu state is set back
                                    // instead.
                                    windowState = WindowState.Ending;
                                }
                                // If not in SaveProfile or TrailMode menustate reset the MenuState the main menu
                                else if (parentMenu.MenuState != MenuState.SaveProfile &&
                                         parentMenu.MenuState != MenuState.TrailMode)
                                {
                                    // Keeps SaveProfile and TrailMode, which must survive staying
                                    // on the same screen; any other state returns to the main menu
                                    // state.
                                    parentMenu.MenuState = MenuState.MenuState;
                                }

                                // Set a link for the current menu item to the previous menu screen
                                if (itemList[selectedItem].itemLink != null &&
                                    itemList[selectedItem].itemLink != this &&
                                    itemList[selectedItem].itemLink != parentMenu.MenuScreens[0])
                                {
                                    // Lets Esc on the linked screen come back here; the first
                                    // screen in MenuScreens and links to itself keep their
                                    // existing back link.
                                    itemList[selectedItem].itemLink.previousScreen = this;
                                }

                                //High Score Page
                                if (itemList[selectedItem].itemLink != null &&
                                    itemList[selectedItem].itemLink == parentMenu.HighScoreScreen)
                                {
                                    // Loads the scores into the high score screen before it is
                                    // returned, because its Draw reads highScoreData.
                                    parentMenu.HighScoreScreen.highScoreData =
                                        (HighScoreData)GlobalVariablePool.GetValue("HighScoreData");
                                }

                                // May be null when the item has no link.
                                return itemList[selectedItem].itemLink;
                            }
                    }

                    // Items with combo values change them with left and right
                    if (itemList.Count > 0)
                    {
                        // Left and right only do something on items given a combo with
                        // AddComboItems, and only while the trigger has not been used up.
                        if (itemList[selectedItem].childComboItemExits)
                        {
                            if (Engine.TriggerState == TriggerStates.LeftReleased && Engine.TriggerJob == TriggerJob.On)
                            {
                                Select = MenuScreen.Selection.Previous;
                                UpDateWithMenu(itemList[selectedItem], Select);
                            }
                            
                            else if (Engine.TriggerState == TriggerStates.RightReleased && Engine.TriggerJob == TriggerJob.On)
                            {
                                Select = MenuScreen.Selection.Next;
                                UpDateWithMenu(itemList[selectedItem], Select);
                            }
                        }
                    }

                    // Back to the previous screen
                    if (Engine.TriggerState == TriggerStates.EscReleased && Engine.TriggerJob == TriggerJob.On)
                    {
                        // With no previous screen, Esc does nothing and the final return keeps
                        // this screen.
                        if (previousScreen != null)
                        {
                            if (previousScreen == parentMenu.StartScreen)
                            {
                                // Going back to the start screen clears the flag that was set when
                                // leaving it.
                                Engine.LockGamePaddevice = false;
                            }                                
                            return previousScreen;
                        }                            
                    }
                    else return this;

                }
              }
              return this;
          }
          return this;              
         } //==============End of ProcessInput============================================


        // Handle item values when the selection changes
        private void UpDateWithMenu(MenuItem item, MenuScreen.Selection selection)
        {
            // The combo value is stepped first, so the sound, comboIndex and the setting below all
            // use the newly chosen value.
            if (selection == Selection.Next)
            {
                // The combo value changes before the switch, so comboIndex already reflects the
                // new selection.
                item.ComboItem.SelectNext();
            }
            else
            {
                item.ComboItem.SelectPrevious();
            }
            
            // Selection sound
            if (parentMenu.SelectionSound != String.Empty)
            {
                // The sound plays only when the menu system has a selection sound set.
                Engine.GameSound.SoundName = parentMenu.SelectionSound;
                Engine.GameSound.PlaySound();
            }

            //
            // Handle change on the selected option
            //       
            int comboIndex = item.ComboItem.comboItems.IndexOf(item.ComboItem.SelectedComboItem);
            // Applies the combo's new value to the matching game or media setting; menu states not
            // listed here only change the combo itself.
            switch (item.menuState)
            {
                case MenuState.BackGroundMusicOnOff:
                    // Index 0 unmutes and resumes the music; any other index mutes and pauses it.
                    MediaPlayer.IsMuted = Convert.ToBoolean(comboIndex == 0 ? 0 : 1);
                    if (MediaPlayer.IsMuted == true)
                    {
                        MediaPlayer.Pause();
                    }
                    else
                    {
                        MediaPlayer.Resume();
                    }
                    break;
                // Volume bars are shown as the text of the first combo entry, and each step
                // inserts or removes one "|" at index 1. Here the text may grow up to 13
                // characters and never drops below 3, and the media player volume moves by 0.1
                // with each bar.
                case MenuState.BackGroundMusicVolume:
                    if (selection == Selection.Next)
                    {
                        // Example: 12 characters can still grow to 13 with one more step; at 13
                        // further right presses change nothing.
                        if (item.ComboItem.comboItems[0].itemText.Length < 13)
                        {
                            item.ComboItem.comboItems[0].itemText =
                                  item.ComboItem.comboItems[0].itemText.Insert(1, "|");

                            if (MediaPlayer.Volume <= 1.0f)
                            {
                                MediaPlayer.Volume += 0.1f;
                            }
                        }
                    }
                    else
                    {
                        if (item.ComboItem.comboItems[0].itemText.Length > 3)
                        {
                            item.ComboItem.comboItems[0].itemText =
                                item.ComboItem.comboItems[0].itemText.Remove(1, 1);
                            if (MediaPlayer.Volume > 0.0f)
                            {
                                MediaPlayer.Volume -= 0.1f;
                            }
                        }
                    }
                    break;
                case MenuState.AudioEffectOnOff:
                        // The combo index is cast directly to SoundStatus, so the order of the
                        // combo entries has to match the order of that enum.
                        Engine.GameSound.SoundState = (SoundStatus)comboIndex;
                    break;
                // Effects volume moves by 0.2 per bar and is clamped to 0.0 to 2.0; here the bar
                // text may reach 12 characters.
                case MenuState.AudioEffectVolume:
                        if (selection == Selection.Next)
                        {
                            if (item.ComboItem.comboItems[0].itemText.Length < 12)
                            {
                                item.ComboItem.comboItems[0].itemText =
                                item.ComboItem.comboItems[0].itemText.Insert(1, "|");
                                Engine.GameSound.Volume =
                                MathHelper.Clamp(Engine.GameSound.Volume + 0.2f, 0.0f, 2.0f);
                            }
                        }
                        else 
                        {
                            if (item.ComboItem.comboItems[0].itemText.Length > 3)
                            {
                                item.ComboItem.comboItems[0].itemText =
                                    item.ComboItem.comboItems[0].itemText.Remove(1, 1);
                                Engine.GameSound.Volume =
                                    MathHelper.Clamp(Engine.GameSound.Volume - 0.2f, 0.0f, 2.0f);
                            }
                        }
                    break;
                // Each bar changes Engine.TurnSpeed by 0.005, clamped to 0.01 to 0.05; for example
                // 0.05 plus a step stays at 0.05.
                case MenuState.AimSensitivity:
                        if (selection == Selection.Next)
                        {
                            if (item.ComboItem.comboItems[0].itemText.Length < 12)
                            {
                                item.ComboItem.comboItems[0].itemText =
                                item.ComboItem.comboItems[0].itemText.Insert(1, "|");
                                Engine.TurnSpeed =
                                    MathHelper.Clamp(Engine.TurnSpeed + 0.005f, 0.01f, 0.05f);
                            }
                        }
                        else
                        {
                            if (item.ComboItem.comboItems[0].itemText.Length > 3)
                            {
                                item.ComboItem.comboItems[0].itemText =
                                    item.ComboItem.comboItems[0].itemText.Remove(1, 1);
                                Engine.TurnSpeed =
                                    MathHelper.Clamp(Engine.TurnSpeed - 0.005f, 0.01f, 0.05f);
                            }
                        }
                        break; 
                // Each bar changes Engine.Vibration by 0.05, clamped to 0.1 to 0.5.
                case MenuState.VibrationRate:
                        if (selection == Selection.Next)
                        {
                            if (item.ComboItem.comboItems[0].itemText.Length < 12)
                            {
                                item.ComboItem.comboItems[0].itemText =
                                item.ComboItem.comboItems[0].itemText.Insert(1, "|");

                                Engine.Vibration =
                                    MathHelper.Clamp(Engine.Vibration + 0.05f, 0.1f, 0.5f);
                            }
                        }
                        else
                        {
                            if (item.ComboItem.comboItems[0].itemText.Length > 3)
                            {
                                item.ComboItem.comboItems[0].itemText =
                                    item.ComboItem.comboItems[0].itemText.Remove(1, 1);
                                Engine.Vibration =
                                    MathHelper.Clamp(Engine.Vibration - 0.05f, 0.1f, 0.5f);
                            }
                        }
                        break;  
                case MenuState.VibrationOnOff:
                        // Index 0 turns vibration on and any other index turns it off; the hint
                        // setting below follows the same rule.
                        Engine.VibrationOn = !Convert.ToBoolean(comboIndex);
                        break;   
                case MenuState.HintSystemOnOff:
                        Engine.HintEnabled = !Convert.ToBoolean(comboIndex);
                        break;    
                case MenuState.InvertY:
                        // The opposite way round: index 0 leaves Y not inverted and any other
                        // index inverts it.
                        Engine.InvertY = Convert.ToBoolean(comboIndex);
                        break;   
            }

            // The difficulty item is found by reference; its combo index is cast to
            // DifficultyLevel, so combo order has to match that enum.
            if (parentMenu.DifficultyInfoItem == item && parentMenu.DifficultyInfoItem != null)
            {
                LevelManager.Difficulty = (DifficultyLevel)comboIndex;
            }
        }        

        /// <summary>
        /// Moves the highlight down to the next selectable item, wrapping from the last item to the
        /// first; an empty list does nothing.
        /// </summary>
        public void UpdateMenuDown()
        {
            int itemCount = itemList.Count;
            prevSelection = selectedItem;
            if (itemCount > 0)
            {
                selectedItem++;
                if (selectedItem >= itemCount)
                    selectedItem = 0;

                // Example: with 3 items, selectedItem 2 and item 0 not selectable, the index wraps
                // to 0 and then stops at 1. The loop only ends on a selectable item, so the list
                // needs at least one.
                while (itemList[selectedItem].isSelectable == false)	// Find next menu item for selection.
                {
                    selectedItem++;
                    if (selectedItem >= itemCount)
                        selectedItem = 0;
                }
                //Selection sound
                if (prevSelection != selectedItem && parentMenu.SelectionSound != string.Empty)
                {
                    Engine.GameSound.SoundName = parentMenu.SelectionSound;
                    Engine.GameSound.PlaySound();
                }     
            }
        }

        /// <summary>
        /// Moves the highlight up with the same skipping and wrapping, going from the first item to
        /// the last.
        /// </summary>
        public void UpdateMenuUp()
        {
            int itemCount = itemList.Count;
            prevSelection = selectedItem;
            if (itemCount > 0)
            {
                selectedItem--;
                if (selectedItem < 0)
                    selectedItem = itemCount - 1;

                while (itemList[selectedItem].isSelectable == false)	// Find next menu item for selection.
                {
                    selectedItem--;
                    if (selectedItem < 0)
                        selectedItem = itemCount - 1;
                }

                //Selection sound
                if (prevSelection != selectedItem && parentMenu.SelectionSound != string.Empty)
                {
                    Engine.GameSound.SoundName = parentMenu.SelectionSound;
                    Engine.GameSound.PlaySound();
                } 
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the background, title, button prompts and items, plus the body text on static
        /// pages and the medal table on the high score screen. Entries are queued on
        /// Engine.SpriteBatch, so the caller has to have begun that batch. Nothing is drawn while
        /// Inactive.
        /// </summary>
        public void Draw()
        {
            if (windowState == WindowState.Inactive)
                return;

            // SmoothStep eases the straight progress, so the slide starts and ends slowly.
            float progress = MathHelper.SmoothStep(0, 1, (float)changeProgress);
			
			int vertPos = verticalPosition;
			float horizPos = horizontalPosition;

			Color screenColor;
            float alpha, depth;

			// Example with defaults: halfway through Starting, horizPos is 300 - 200 * 0.5 = 200
			// and alpha is 0.5; halfway through Ending it is 400. Only Starting fades the
			// background with alpha; the title is always drawn in full white.
			switch (windowState) {
			case WindowState.Starting:
                horizPos -= horiZontalOffsetValue * (1.0f - progress);
                alpha = progress;
                depth = 0.5f;
                screenColor = new Color(new Vector4(1f, 1f, 1f, alpha));
				break;
			case WindowState.Ending:
                horizPos += horiZontalOffsetValue * progress;
                alpha = 1.0f - progress;
                depth = 1.0f;
                screenColor = Color.White;
				break;
			case WindowState.Active:
			default:
                screenColor = Color.White;
                alpha = 1.0f; depth = 1.0f;
				break;
			}
            Color fadeToColor;
            fadeToColor = new Color(new Vector4(1f, 1f, 1f, alpha));
            Engine.SpriteBatch.Draw(backgroundImage, Vector2.Zero, rectangle, screenColor, 
                                    0f, Vector2.Zero, 1f, SpriteEffects.None, depth);

            Engine.SpriteBatch.DrawString (spriteFont, menuTitle, new Vector2(horizPos, 100), 
                                    Color.White, 0f, Vector2.Zero, 1.5f, SpriteEffects.None, 0f);

            // Button prompts are drawn only once the screen is Active, not during a transition.
            if (windowState == WindowState.Active)
            {
                if (selectionEnabled)
                {
                    if (buttonTexture_A != null)
                    {
                        // The A icon is 40x40, 125 px above the bottom edge and starting at the
                        // centre of the screen; its text begins 55 px to the right.
                        rect.X = Engine.GraphicsDevice.Viewport.Width / 2;
                        rect.Y = Engine.GraphicsDevice.Viewport.Height - 125;
                        rect.Width = 40;
                        rect.Height = 40;
                        Engine.SpriteBatch.Draw(buttonTexture_A, rect, Color.White);
                    }

                    pos.X = Engine.GraphicsDevice.Viewport.Width / 2 + 55;
                    pos.Y = Engine.GraphicsDevice.Viewport.Height - 125;
                    Engine.SpriteBatch.DrawString(spriteFont,
                        selectionText, pos, selectionTextColor);
                }

                if (backEnabled)
                {
                    if (buttonTexture_B != null)
                    {
                        rect.X = Engine.GraphicsDevice.Viewport.Width / 2 + 275;
                        rect.Y = Engine.GraphicsDevice.Viewport.Height - 125;
                        rect.Width = 40;
                        rect.Height = 40;
                        Engine.SpriteBatch.Draw(buttonTexture_B, rect, Color.White);
                    }

                    pos.X = Engine.GraphicsDevice.Viewport.Width / 2 + 330;
                    pos.Y = Engine.GraphicsDevice.Viewport.Height - 125;
                    Engine.SpriteBatch.DrawString(spriteFont,
                        "Back", pos, selectionTextColor);
                }
            }

            //Show itemList options
            for (int i = 0; i < itemList.Count; i++)
            {
                Vector2 position = new Vector2(horizPos, vertPos);
                itemList[i].position = position;
                Color color = baseColor;
                // Highlight colour wins; otherwise unselectable items use the graded colour and
                // the rest use the base colour.
                if (i == selectedItem)
                {
                    color = selectedColor;
                }

                else
                {
                    if (itemList[i].isSelectable == false)		// Check if still selectable.
                    {
                        color = gradedColor;
                    }
                }
                // Draw selected item in menu
                if (i == selectedItem)
                {
                    // Draw runs once per frame, so the scale rises 0.006 per frame from 1.0 to 1.1
                    // and falls back, about 17 frames each way.
                    if (scaleUp)
                    {
                        scale += 0.006f;
                        if (scale >= 1.1f)
                        {
                            scaleUp = false;
                        }
                    }
                    else
                    {
                        scale -= 0.006f;
                        if (scale <= 1.0f)
                        {
                            scaleUp = true;
                        }
                    }

                    if (itemList[i].texture != null)
                    {
                        Engine.SpriteBatch.Draw(itemList[i].texture, position, null,
                                color, itemList[i].rotation, Vector2.Zero, scale, SpriteEffects.None, depth);
                    }
                    else
                    {
                        // Levitate the item slightly
                        if (itemList[i].vibrateUp)
                        {
                            position.Y += 4f;
                            itemList[i].vibrateUp = false;
                        }
                        else
                        {
                            position.Y -= 4f;
                            itemList[i].vibrateUp = true;
                        }
                        Engine.SpriteBatch.DrawString(spriteFont, itemList[i].itemText,
                                    position, color,itemList[i].rotation, 
                                    Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                    }

                    // The menu system's marker is drawn 65 px left of and 5 px above the
                    // highlighted item.
                    if (parentMenu.selectionTexture != null)
                    {
                        Engine.SpriteBatch.Draw(parentMenu.selectionTexture,
                            new Vector2(position.X - 65, position.Y - 5), null,
                            color, 0f, Vector2.Zero, 1f, SpriteEffects.None, depth);
                    }
                }
                // Draw other items in menu
                else
                {
                    if (itemList[i].texture != null)
                    {
                        Engine.SpriteBatch.Draw(itemList[i].texture, position, null,
                                color, itemList[i].rotation, new Vector2(1f, 1f), 1f, SpriteEffects.None, depth);
                    }
                    else
                    {
                        // Drawn at the stored item position, which is the same as position for
                        // items that are not highlighted.
                        Engine.SpriteBatch.DrawString(spriteFont, itemList[i].itemText,
                                    itemList[i].position, color, itemList[i].rotation,
                                    Vector2.Zero, 1f, SpriteEffects.None, 0.0f);
                    }
                }

                // The next row's offset is added now; the combo value below uses this item's own
                // position.
                vertPos += verticalOffsetValue;

                if (itemList[i].childComboItemExits)
                {
                    // The combo value goes 25 px after the item's text; when it has a texture, the
                    // texture width alone sets the offset and the text width is ignored.
                    Vector2 pos = position + 
                        new Vector2((spriteFont.MeasureString(itemList[i].itemText).X), 0);
                    pos += new Vector2(25, 0);
                    Texture2D comboTexture = itemList[i].ComboItem.SelectedComboItem.texture;
                    if (i == selectedItem)
                    {
                        if (comboTexture != null)
                        {
                            pos = position + new Vector2(comboTexture.Width, 0);
                            Engine.SpriteBatch.Draw(comboTexture, pos, null, color, itemList[i].rotation,
                                new Vector2(1f, 1f), scale, SpriteEffects.None, depth);
                        }
                        // The selected combo value pulses with the same scale as its highlighted
                        // item.
                        Engine.SpriteBatch.DrawString(spriteFont, 
                            itemList[i].ComboItem.SelectedComboItem.itemText,
                            pos, color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);                        
                    }
                    else
                    {
                        if (comboTexture != null)
                        {
                            pos = position + new Vector2(comboTexture.Width, 0);
                            Engine.SpriteBatch.Draw(comboTexture, pos, null, color, itemList[i].rotation,
                                new Vector2(1f, 1f), 1f, SpriteEffects.None, depth);
                        }
                        Engine.SpriteBatch.DrawString(spriteFont,
                            itemList[i].ComboItem.SelectedComboItem.itemText,
                            pos, color, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.0f);
                    }
                }
            }// End of draw itemList elements
            

            // Only display main menu screen body
            // It's used for instructions, thanks and rules page
            if (this.isStaticPage == true)
            {
                // vertPos has already moved past the last item, so the body text starts 40 px
                // above the row after the list.
                Vector2 position = new Vector2(horizPos, vertPos);
                if (bodyText != null)
                {
                    position.Y = vertPos - 40;   
                    Engine.SpriteBatch.DrawString(spriteFont, bodyText, position,
                    Color.White, 0f, Vector2.Zero, scaleFont, SpriteEffects.None, 0.0f);
                }

                // The Start and Exit prompts sit 120 px right of the items, with the icons 60 px
                // left of that and Exit 70 px lower than Start.
                position.X = horizPos  + 120;
                if (this == parentMenu.StartScreen)
                {
                    #region Start - Back
                    if (buttonTexture_Start != null)
                    {
                        rect.X = (int)position.X - 60;
                        rect.Y = (int)position.Y;
                        rect.Width = 40;
                        rect.Height = 40;
                        Engine.SpriteBatch.Draw(buttonTexture_Start, rect, Color.White);
                    }
                    
                    Engine.SpriteBatch.DrawString(spriteFont,
                   "Start", position + new Vector2(-10,0), selectionTextColor);

                    if (buttonTexture_Back != null)
                    {
                        rect.X = (int)position.X - 60;
                        rect.Y = (int)position.Y + 70;
                        rect.Width = 40;
                        rect.Height = 40;
                        Engine.SpriteBatch.Draw(buttonTexture_Back, rect, Color.White);
                    }

                    Engine.SpriteBatch.DrawString(spriteFont,
                   "Exit", position + new Vector2(-10,72), selectionTextColor);
                    #endregion
                }
            }

            if (this == parentMenu.HighScoreScreen)
            {
                // Uses the data loaded by ProcessInput when this screen was opened from an item.
                Vector2 position = new Vector2(horizPos, vertPos-10);
                if (highScoreData.Count != 0)
                {
                    Engine.SpriteBatch.DrawString(spriteFont, "Day      Night      Fog", 
                        position + new Vector2(400, -50), Color.White, 0f, Vector2.Zero,
                        scaleFont * 0.75f, SpriteEffects.None, 0.0f);
                }

                for (int i = 0; i < highScoreData.Count; i++)
                {
                    // At most six entries are drawn, 70 px apart, each name followed by three
                    // medals 100 px apart starting 400 px to its right.
                    if (highScoreData.PlayerName[i] != null && i < 6)
                    {
                        Engine.SpriteBatch.DrawString(spriteFont, highScoreData.PlayerName[i],
                                    position, Color.White, 0f, Vector2.Zero,
                                    scaleFont * 1.25f, SpriteEffects.None, 0.0f);

                        position.X += 400;

                        // Medals
                        currentMedalTexture = parentMenu.emptyMedalTexture;
                        // Each of the first three decimal digits of the level value picks one
                        // medal: 1 empty, 2 bronze, 3 silver, 4 gold. Example: 423 draws gold,
                        // bronze, silver. Any other digit keeps the texture chosen for the column
                        // before.
                        for (int j = 0; j < 3; j++)
                        {
                            switch (highScoreData.Level[i].ToString()[j])
                            {
                                case '1': currentMedalTexture =
                                            parentMenu.emptyMedalTexture; break;
                                case '2': currentMedalTexture =
                                            parentMenu.bronzeMedalTexture; break;
                                case '3': currentMedalTexture =
                                            parentMenu.silverMedalTexture; break;
                                case '4': currentMedalTexture =
                                            parentMenu.goldMedalTexture; break;
                            }

                            if (currentMedalTexture != null)
                            {
                                Engine.SpriteBatch.Draw(currentMedalTexture, position, null,
                                      Color.White, 0f, new Vector2(1f, 1f), 0.8f, SpriteEffects.None, 1);
                            }
                            position.X += 100;
                        }

                        position.Y += 70;
                        position.X = horizPos;
                    }
                }
            }

        }//End of menu.Draw

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only the sprite batch created in the constructor is disposed; the loaded textures belong
        /// to the content manager.
        /// </summary>
        public void Dispose()
        {
            if (menuSpriteBatch != null)
            {
                menuSpriteBatch.Dispose();
            }
        }

        #endregion

        #region MenuItem

        /// <summary>
        /// A single menu entry: its text or texture, the screen it leads to, and the menu, trigger
        /// and game state that ProcessInput applies when it is chosen.
        /// </summary>
        public class MenuItem
        {
            public string itemText;
            public MenuScreen itemLink;
            public bool isSelectable;
            /// <summary>
            /// Flipped by Draw each frame to make the highlighted text bob up and down.
            /// </summary>
            public bool vibrateUp;
            internal MenuState menuState;
            internal TriggerStates triggerStates;
            internal StateOfGame gameState;
            public ComboItemComponent ComboItem;
            /// <summary>
            /// Set only by AddComboItems; ProcessInput and Draw check it before they use ComboItem.
            /// </summary>
            public bool childComboItemExits;
            public Texture2D texture;
            /// <summary>
            /// Written by Draw every frame; values set from outside are replaced on the next draw.
            /// </summary>
            public Vector2 position;
            public float rotation;
            public bool vibrate = true;

            public MenuItem(string itemText, MenuScreen itemLink)
            {
                // Each constructor passes its arguments to SetUp and fills the ones it lacks with
                // None.
                SetUp(itemText, itemLink, MenuState.None, TriggerStates.None, StateOfGame.None);
            }

            public MenuItem(string itemText, MenuScreen itemLink, MenuState menuState)
            {
                SetUp(itemText, itemLink, menuState, TriggerStates.None, StateOfGame.None);
            }

            public MenuItem(string itemText, MenuScreen itemLink, MenuState menuState, TriggerStates triggerStates)
            {
                SetUp(itemText, itemLink, menuState, triggerStates, StateOfGame.None);
            }

            public MenuItem(string itemText, MenuScreen itemLink, MenuState menuState, StateOfGame gameState)
            {
                SetUp(itemText, itemLink, menuState, TriggerStates.None, gameState);
            }

            public MenuItem(string itemText, MenuScreen itemLink, MenuState menuState, TriggerStates triggerStates, StateOfGame gameState)
            {
                SetUp(itemText, itemLink, menuState, triggerStates, gameState);
            }

            /// <summary>
            /// New items are always selectable; an owner can clear isSelectable so the highlight
            /// skips the item and it is drawn in the graded colour.
            /// </summary>
            private void SetUp(string itemText, MenuScreen itemLink, MenuState menuState, TriggerStates triggerStates, StateOfGame gameState)
            {
                this.itemText = itemText;
                this.itemLink = itemLink;
                this.menuState = menuState;
                this.triggerStates = triggerStates;
                this.gameState = gameState;
                isSelectable = true;
            }

            // Gives the item a list of selectable values
            public void AddComboItems()
            {
                // Replaces any earlier combo with an empty one and turns on left/right value
                // changes for this item.
                ComboItem = new ComboItemComponent();
                childComboItemExits = true;
            }
        }

        #endregion
    }//EndOf MenuScreen Class
} 
