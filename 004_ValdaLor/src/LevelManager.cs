/*
 * Runs the game's top-level flow as a state machine over `LevelManagerState`, moving between menu
 * handling, level start and end screens, live play and game-over reset. Each `Update` does nothing
 * while `BlocksUpdate` is true. Otherwise it samples keyboard and game-pad input into one
 * `Engine.TriggerState`. It then dispatches on the state: `CheckMenuStates` turns menu choices
 * into game decisions, and `VerifyGameStates` drives the current `LevelAgent`. Levels are
 * registered with `AddLevel`, each wrapped in an agent, and `ChangeLevelTo` moves between them by
 * `Level.Index`. Profile sign-in and storage-device selection go through asynchronous `Guide`
 * dialogs whose static callbacks write shared static fields that later frames read to create high
 * scores and to load or save profiles. `AddMenuSystem` and at least one `AddLevel` call must come
 * before game flow starts, because `menuSystem` and `currentLevelAgent` are used without null
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace ValdaLor
{	
    /// <summary>
    /// Most decision state is static so that static `Guide` callbacks such as `GetDevice` and
    /// `warning` can write it, and later `Update` calls read it.
    /// </summary>
    public class LevelManager : Component
    {			
		
	#region Variables		
		
		/// <summary>
		/// Kept parallel to `levels`: `AddLevel` appends one agent for each level added.
		/// </summary>
		internal List<LevelAgent> levelAgents;
		/// <summary>
		/// Agent state captured when the game is paused, restored when the `StateOfGame.Paused`
		/// case resumes play.
		/// </summary>
		internal LevelAgentStates pauseLevelAgentState;		
		/// <summary>
		/// Manager state captured at pause time and put back on resume, since pausing switches the
		/// manager to `MenuState`.
		/// </summary>
		LevelManagerState pauseLevelManagerState;		
		/// <summary>
		/// Selects which branch of the `Update` dispatch runs each frame.
		/// </summary>
		public LevelManagerState levelManagerState;
		/// <summary>
		/// The agent being played. `AddLevel` sets it to the first level added, and `ChangeLevelTo`
		/// replaces it afterwards.
		/// </summary>
		public LevelAgent currentLevelAgent;
		GameScreen endScreen;
		GameScreen startScreen;
		GameScreen menuScreen;
		GameScreen profileInputScreen;
		GameScreen creditPageScreen;
		GameScreen highScoreScreen;		
		ProfileScreen profileScreen;
		/// <summary>
		/// Static so the static `warning` callback can change the menu state. It is assigned in
		/// `AddMenuSystem`.
		/// </summary>
		static MenuSystem menuSystem;
		Texture2D buttonTexture_A;
		Texture2D buttonTexture_B;		
		DrawMenu levelMenu;		
		List<Level> levels;
		HighScoreData highScoreData;		
		HighScores highScores;
		IAsyncResult result;
		Object stateobj;
		Game game;		
		Vector2 saveTextPos;			
		Rectangle rectangle;		
		Rectangle texRect;
		Texture2D tex;
		Vector2 textPos;
		Vector2 textPosition;
		/// <summary>
		/// Shifts the Yes and No labels of the overlays 10 pixels down from their computed
		/// positions.
		/// </summary>
		Vector2 offSet = new Vector2(0,10);
		bool flagThread;
		int agentsCount;
		int hishScoreCount;
		int levelCount;
		bool startGame;
		string txtMessage;
		bool trailMode;		
		bool threadFlag;
		bool cancelSave;
		bool confirmSave;
		bool confirmSaveMsg;
		PlayerIndex gamerIndex;
		public bool isTrialMode;
		public StorageDevice storageDevice;

		SpriteBatch lmSpriteBatch;
		SpriteFont font;

		/// <summary>
		/// When true, `Update` skips all work, including input sampling.
		/// </summary>
		public bool BlocksUpdate;
		/// <summary>
		/// Suppresses only `CheckMenuStates` while in `MenuState`. Other states still run.
		/// </summary>
		public bool blockMenuUpdate;
		Texture2D savingTexture;
		/// <summary>
		/// Grows by 5 every `Draw` frame while saving. `Draw` multiplies it by 0.01, so the spinner
		/// turns 0.05 radians per frame.
		/// </summary>
		float RotationAngle; 

		/// <summary>
		/// Set by a `GameExit` trigger. While true, `Update` maps Enter and Escape to `ConfirmExit`
		/// and `CancelExit`, and `Draw` shows the quit overlay.
		/// </summary>
		public static bool confirmExit;
		public static StorageContainer container;
		/// <summary>
		/// Written by the `GetDevice` callback. `EndShowStorageDeviceSelector` yields null when no
		/// device was chosen.
		/// </summary>
		public static StorageDevice device;
		/// <summary>
		/// Becomes `Taken` once the storage question is settled, whether or not a device was
		/// picked. `Update` creates `HighScores` the first time it sees `Taken`.
		/// </summary>
		public static DecisionState decisionState;
		public static ProfileDecisionState profileDecisionState;
		public static ProfileState profileState;
		public static StorageState storageState;
		public static GamepadDevice gamePad;
		public static string playerName;
		/// <summary>
		/// Lets `ShowSignIn` open the sign-in dialog at most once until `BacktoMenuResetConditions`
		/// clears it.
		/// </summary>
		public static bool signInBoxShown;
		/// <summary>
		/// One-shot gate: `LoadProfile` clears it after a load attempt, and
		/// `BacktoMenuResetConditions` re-arms it.
		/// </summary>
		public static bool loadProfileRequest;
		/// <summary>
		/// One-shot gate: `SaveProfile` clears it after saving, and `BacktoMenuResetConditions`
		/// re-arms it.
		/// </summary>
		public static bool saveProfileRequest;
		public static bool loadHighScoresRequest;
		public static bool saveHighScoresRequest;
		static bool deviceReconnect;
		static DifficultyLevel difficulty;
		/// <summary>
		/// `Level.Index` that the `StateOfGame.Start` case passes to `ChangeLevelTo`. The `warning`
		/// callback resets it to 1 on the load path.
		/// </summary>
		static int startlevelIndex;
		/// <summary>
		/// Timer state for `CheckTimeCounter`, shared so that only one countdown can run at a time.
		/// </summary>
		static float startTime;
		static float endTime;
		static bool timeFlagStart;
		/// <summary>
		/// Message box body for `HandleErrorMsg`. Callers set it, together with `msgHeading`, just
		/// before showing the box.
		/// </summary>
		static string guideCancelMsg;
		static string msgHeading;
		static KeyboardDevice keyBoard;

		public static GameSelection gameSelection;
		
		Level foundLevel;	

		public bool UpDateHighScorePage;
		static int msgboxIndex;		

		/// <summary>
		/// Records the Yes or No answer of the save confirmation. Its `None` value means no answer
		/// yet.
		/// </summary>
		public static SaveProfileData saveProfileData;
		/// <summary>
		/// `Pending` until the save confirmation is answered. `BacktoMenuResetConditions` returns
		/// it to `Pending`.
		/// </summary>
		public static SaveDecision saveDecision;
		/// <summary>
		/// Set each time `BacktoMenuResetConditions` runs. Nothing in this class clears it.
		/// </summary>
		public static bool IsBacktoMenuCalled;		

        /// <summary>
        /// When true, the next `UpDateMenuKeyBoard` call skips input sampling and clears the flag,
        /// so a trigger state set elsewhere lives one more frame.
        /// </summary>
        public static bool LockTriggerStateOnce;		
		
	#endregion		
		
	#region Properties
		
		public LevelManagerState LevelManagerState
		{
			get { return levelManagerState; }
			set { levelManagerState = value; }
		}
		
			
		public HighScores HighScores
		{
			get { return highScores; }
		}
		
        public GameScreen CreditScreen
        {
            get { return creditPageScreen; }
        }
		 

		public GameScreen HighScoreScreen
		{
			get { return highScoreScreen; }
		}		
		
		
		public static int StartLevelIndex
		{
			get { return startlevelIndex; }
			set { startlevelIndex = value; }
		}
		
		
		public static DifficultyLevel Difficulty
		{
			get { return difficulty; }
			set { difficulty = value; }
		}

		
		public int LevelCount
		{
			// Counts registered levels. This is the same number as `levelAgents.Count` while
			// levels are added only through `AddLevel`.
			get { return levels.Count; }
		}
		
		
		public MenuSystem MenuSystem
		{
			get { return menuSystem; }
		}
		
		
		public GameScreen StartScreen
		{
			get { return startScreen; }
			set {startScreen=value; }
		}
		
		public GameScreen EndScreen
		{
			get { return endScreen; }
			set {endScreen=value; }
		}

		public bool StartGame
		{
			get { return startGame; }
			set { startGame = value; }
		}	
	
		
		public int CurrentLevelIndex
		{
			// Converts the current level's `Index` to a zero-based position, for example `Index` 3
			// gives 2. Requires `currentLevelAgent` to be set.
			get { return currentLevelAgent.level.Index - 1; }
		}		
		
				
		public Level this[int levelIndex]
		{
			// Indexes by list position in `levels`, not by `Level.Index`.
			get { return levels[levelIndex]; }
		}
		
		
		public Level this[string levelName]
		{
			// Returns null when no level has that name, because `List.Find` returns the default
			// for no match.
			get { return GetLevel(levelName); }
		}	
		
	#endregion		
		
	#region Constructors
			
		public LevelManager(Game game) 
		{
			// The constructor loads overlay textures and the font, and sizes the message layout
			// from the current viewport, so the graphics device and content services must already
			// exist.
			txtMessage = string.Empty;
		    UpDateHighScorePage = true;			
			texRect = Rectangle.Empty;
			textPosition = Vector2.Zero;
			
			levels = new List<Level>();
			levelAgents = new List<LevelAgent>();
			// Starting in `MenuState` makes the first active `Update` go through
			// `CheckMenuStates`.
			levelManagerState = LevelManagerState.MenuState;
			startScreen = new GameScreen("LevelManagerStartScreen");
			endScreen = new GameScreen("LevelManagerEndScreen");
			// Both screens stay hidden until `Update` reaches the `StartScreen` or `EndScreen`
			// state and shows them.
			startScreen.Visible = false;
			endScreen.Visible = false;
			this.game = game;
			tex = Engine.Content.Load<Texture2D>("Content/LevelScreens/msgbackground");

			// Static, so the static `UpDateMenuKeyBoard` can read key releases.
			keyBoard = Engine.Services.GetService<KeyboardDevice>();
			buttonTexture_A = Engine.Content.Load<Texture2D>("Content/Buttons/A"); 

			buttonTexture_B = Engine.Content.Load<Texture2D>("Content/Buttons/B");

            //for Exit Box
			rectangle = new Rectangle(Engine.GraphicsDevice.Viewport.Width / 4 - 70, Engine.GraphicsDevice.Viewport.Height / 4 + 20,Engine.GraphicsDevice.Viewport.Width / 2 + 150, Engine.GraphicsDevice.Viewport.Height / 2);								
			// The exit-box rectangle above is replaced by a full-viewport rectangle in `Draw`
			// before each use. For `textPos`, both coordinates come from the viewport width. On a
			// 1280-wide viewport, X = 320 + 100 = 420 and Y = 320 − 50 = 270.
			Vector2 textOffset = new Vector2(100, -50);
			textPos = new Vector2(Engine.GraphicsDevice.Viewport.Width / 4 + textOffset.X, Engine.GraphicsDevice.Viewport.Width / 4 + textOffset.Y);
			// Default prompt. `Update` sets "Do You Want to Quit?" on an exit trigger, and `Draw`
			// sets the save prompt when that overlay shows.
			txtMessage = "Do You Want to Quit !!!";
			// Both gates start armed, so the first profile load and save actually run.
			saveProfileRequest = true;
			loadProfileRequest = true;

			savingTexture = Engine.Content.Load<Texture2D>("Content/loading8");

			lmSpriteBatch = new SpriteBatch(Engine.GraphicsDevice);

			// One font from the `FontManager` service serves every overlay string drawn here.
			font = Engine.Services.GetService<FontManager>().GetFont(); 

			// Dispose unsubscribes this handler, or the static event would keep this instance alive.
			SignedInGamer.SignedOut += SignedInGamer_SignedOut;
		}
		
	#endregion			

	#region Level Fill And Menu SysTem

		//Returns to the main menu when the active player signs out
		private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
		{
			// Reacts only when the signed-out gamer is the one on the engine's game pad. It forces
			// the main menu screen, marks the current level over, clears engine triggers and game
			// state, hides components 0 to 2 of the current level, and resets all profile and
			// storage decisions. Needs `currentLevelAgent` set.
			if (e.Gamer.PlayerIndex == Engine.GamePadDevice.PlayerIndex)
			{
				menuSystem.ActiveScreen = menuSystem.MenuScreens[0];
				menuSystem.ActiveScreen.WakeUp();
				menuSystem.ActiveScreen.ProcessInput();
				currentLevelAgent.isPaused = true;
				currentLevelAgent.levelPauseFlag = true;
				levelManagerState = LevelManagerState.MenuState;
				menuSystem.MenuState = MenuState.MenuState;
				currentLevelAgent.currentAgentState = LevelAgentStates.LevelOver;
				Engine.TriggerState = TriggerStates.None;
				Engine.StateOfGame = StateOfGame.None;
				startScreen.Visible = false;
				endScreen.Visible = false;
				MenuScreenOn();
				for (int i = 0; i < 3; i++)
				{
					if (currentLevelAgent.level[i].Visible)
					{
						currentLevelAgent.level[i].Visible = false;
					}
				}
				Engine.IsPaused = false;
				BacktoMenuResetConditions();
			}
		}

		//Operations to fill level agents with levels
		public void AddLevelOptionalMenu()
		{
			// Creates the level menu on the background screen. `AddLevel` lists a level's name in
			// it only for levels added after this call.
			GameScreen backScreen = Engine.BackgroundScreen;
			levelMenu = new DrawMenu( backScreen );
			levelMenu.FontName = "MenuFont";
		}

        public void AddMenuSystem(ref Texture2D menuTexture)
		{
			// Creates the profile entry screen and the `MenuSystem`. This must run before
			// `Update`, because `CheckMenuStates` and `BacktoMenuResetConditions` use `menuSystem`
			// without a null check.
			profileInputScreen = new GameScreen("ProfileInputScreen");
			profileScreen = new ProfileScreen(menuTexture, profileInputScreen);
			profileScreen.DisplayedText = "Enter New Profile";
			ProfileInputScreenOff();
			menuSystem = new MenuSystem(); 
			loadProfileRequest = true;
		}
		
		
		public void AddCreditPage()
		{
            creditPageScreen = new GameScreen("Credit");
			CreditScreenOff();
		}

		
		public void AddHighScorePage()
		{
			highScoreScreen = new GameScreen("HighScore");
			HighScoreScreenOff();
		}
		
		
		public void AddLevel(Level level)
		{
			// Appends the level and an agent wrapping it, keeping the two lists aligned.
			levels.Add( level );
			levelAgents.Add( new LevelAgent(level) );
			int index = level.Index;
			
			// Only the first level added becomes current. If several levels share an `Index`,
			// `Find` returns the earliest agent with it.
			if (currentLevelAgent == null)
				currentLevelAgent = levelAgents.Find( la => la.level.Index == index );

			// Skipped unless `AddLevelOptionalMenu` has already created the menu.
			if (levelMenu != null)
			{
				levelMenu.Add( level.ToString() );
			}
		}

		
		private Level GetLevel(string levelName)
		{
			// Also caches the result in `foundLevel`, null when nothing matched.
			foundLevel = levels.Find( l => l.Name == levelName );
			return foundLevel;
		}
		
		
		public int GetCurrentLevel()
		{
			// Returns the current level's `Index`, or 0 when no agent is current.
			if (currentLevelAgent != null)
				return currentLevelAgent.level.Index;
			else			
				return 0;
		}

		
		public int GetNextLevel()
		{
			// Treats indexes as running 1 to `levelAgents.Count`. With 4 agents, current 3 gives
			// 4, and current 4 gives 0.
			if (GetCurrentLevel() < levelAgents.Count)
				return GetCurrentLevel() + 1;
			else
				return 0;
		}

		
		public int GetPreviousLevel()
		{
			// Current 3 gives 2. Current 1, or no current level, gives 0.
			if (GetCurrentLevel() > 1)
				return GetCurrentLevel() - 1;
			else
				return 0;
		}
		
		
		public bool ChangeLevelTo(int index)
		{

			// The outgoing agent is made inactive before the target is looked up. A paused or
			// finished agent also has its pause flag cleared.
			if (currentLevelAgent!=null)
			{
				if(currentLevelAgent.levelPauseFlag)
				{
					if (currentLevelAgent.currentAgentState == LevelAgentStates.LevelOver ||
					currentLevelAgent.currentAgentState == LevelAgentStates.Paused)
					{
						currentLevelAgent.levelPauseFlag = false;
					}
				}
				currentLevelAgent.currentAgentState = LevelAgentStates.Inactive;
			}
			// Looks the target up by `Level.Index`. When none matches, it returns false and the
			// old agent stays current, already set `Inactive`.
			LevelAgent targetAgent = levelAgents.Find( l => l.level.Index == index );
			if (targetAgent != null) 
			{
				// A newly selected level always begins at its start screen state.
				targetAgent.SetCurrentState(LevelAgentStates.StartScreen);
				currentLevelAgent = targetAgent;
				return true;
			}
			else
			{
				return false;
			}
				

		}
		
		
		public bool ChangeToNextLevel()
		{
			// Returns false after the last level. `VerifyGameStates` takes that as the end of the
			// game.
			return ChangeLevelTo(GetCurrentLevel() + 1);
		}
		
	#endregion		
	
	#region Screen OnOff Operations			
		
		
		public void MenuScreenOn()
		{
			if(menuScreen!=null)
			{
				menuScreen.BlocksUpdate = true;
				menuScreen.Visible = true;
			}
		}
		
		
		public void MenuScreenOff()
		{
			// Off also clears `BlocksDraw`, which On never sets.
			if (menuScreen != null)
			{
				menuScreen.BlocksUpdate = false;
				menuScreen.BlocksDraw = false;
				menuScreen.Visible = false;  			
			}
		}
		
		
		public void ProfileInputScreenOn()
		{
			// The visibility guard means a repeated On call does not wipe text already typed.
			if (profileInputScreen != null && !profileInputScreen.Visible)
			{
				profileInputScreen.BlocksUpdate = true;
				profileInputScreen.Visible = true;
				profileScreen.Text = string.Empty;
				// For editing or deleting, the entry box is prefilled with the current player name
				// instead of left empty.
				if(levelManagerState == LevelManagerState.EditInputProfile || levelManagerState == LevelManagerState.DeleteProfile )
				{
					profileScreen.Text = menuSystem.PlayerName;
				}
			}   			
		}
		
		
		public void ProfileInputScreenOff()
		{
			if (profileInputScreen != null && profileInputScreen.Visible)
			{
				profileInputScreen.BlocksUpdate = false;
				profileInputScreen.Visible = false; 
			}   			
		}


		public void CreditScreenOn()
		{
			// Each On and Off pair changes a screen only when its visibility differs, so repeated
			// calls do nothing.
			if (creditPageScreen != null && !creditPageScreen.Visible)
			{
				creditPageScreen.BlocksUpdate = true;
				creditPageScreen.Visible = true; 
			}   			
		}


		public void CreditScreenOff()
		{
			if (creditPageScreen != null && creditPageScreen.Visible)
			{
				creditPageScreen.BlocksUpdate = false;
				creditPageScreen.Visible = false; 
			}   			
		}
     
		
		void HighScoreScreenOn()
		{
			if (highScoreScreen != null && !highScoreScreen.Visible)
			{
				highScoreScreen.BlocksUpdate = true;
				highScoreScreen.Visible = true;
			}   			
		}
		
		
		void HighScoreScreenOff()
		{
			if (highScoreScreen != null && highScoreScreen.Visible)
			{
				highScoreScreen.BlocksUpdate = false;
				highScoreScreen.Visible = false;
			}   			
		}
		
	#endregion		
	
	#region Utility Operations
		
		internal void ResetAllLevels()
		{
			// Clears pause flags and makes every agent inactive. It runs after the last level
			// finishes.
			agentsCount = levelAgents.Count;
			
			for (int i = 0; i < agentsCount; i++)
			{
				levelAgents[i].levelPauseFlag = false;
				levelAgents[i].SetCurrentState(LevelAgentStates.Inactive);
				levelAgents[i].SetInactiveConditions();
			}
		}
		
		void UpdateHiscoreData()
		{
			// Expects the pool to hold a `HighScoreData` under this key and the high-score
			// screen's first component to be a `DrawingScreen`. Either cast throws otherwise.
			highScoreData = (HighScoreData)GlobalVariablePool.GetValue("HighScoreData");
			DrawingScreen component = (DrawingScreen)highScoreScreen.components[0];
			component.AddText(highScoreData.ToString());
		}


		void UpdateProfileData()
		{
			MenuScreen itemLink;
			// The active screen needs at least one item. Its link is reused for every rebuilt
			// profile entry, so each name opens the same submenu.
			itemLink = menuSystem.activeScreen.itemList[0].itemLink;			
			menuSystem.activeScreen.itemList.Clear();
			List<string> names = ((ProfileData)GlobalVariablePool.GetValue("ProfileData")).PlayerName;
			
			for(int i = 0; i < names.Count; i++)
			{				
				menuSystem.activeScreen.AddMenuItem(names[i],itemLink);
			}
			names.Clear();
		}

		void Log()
		{
		}
		
		#endregion
		
	#region StorageDevice - ProfileHandling States
		
		
		void CheckProfileDecision()
		{	
	        // Marks the profile decision taken whenever no `Guide` dialog is open, whether or not
	        // anyone signed in.
	        if (!Guide.IsVisible)
			{				
	            profileDecisionState = ProfileDecisionState.Taken;
			}
		}
		
		
		//Op: Function is added to check the profile states
		ProfileState CheckProfileState()
		{
	      	// While a `Guide` dialog is open, nothing changes and the previous `profileState` is
	      	// returned.
	      	if (!Guide.IsVisible)
			{	
				if (Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] != null)
				{						
		            profileDecisionState = ProfileDecisionState.Taken;
					profileState = ProfileState.SingnedIn;
				}
				else
				{
					profileDecisionState = ProfileDecisionState.Pending;
					profileState = ProfileState.None;
				}					
			}
			return profileState;
		}

		#endregion
		
	#region Display Messages
		
    	//Op: New function is introduced to decouple profile handling code from the script
  		private static StorageState CheckStorageState()
        {
            // Called from `GetDevice`. A null device produces the error box. The decision is
            // marked taken either way, so `Update` can go on and create `HighScores`.
            if (device != null)
            {
                storageState = StorageState.Selected;
            }
            else
            {
                storageState = StorageState.None;
                HandleErrorMsg();
            }		
			decisionState = DecisionState.Taken;			
			return storageState;
        }


		/// <summary>
		/// Handle the Idle State of Save State call back
		/// </summary>
		static void warning(IAsyncResult result)
		{
			// get result from the OS and clean up the async state
			Guide.EndShowMessageBox(result);			
			// Moves a pending new or load request on to `GameSelected` once the error box closes.
			// With no profile to read, a load starts at level 1 on `Easy`.
			if (menuSystem.MenuState == MenuState.NewGame)
			{	
				menuSystem.MenuState = MenuState.GameSelected;
			}
			else
				if (menuSystem.MenuState == MenuState.LoadGame)
				{
					StartLevelIndex = 1;
					Difficulty = DifficultyLevel.Easy;	
					menuSystem.MenuState = MenuState.GameSelected;					
				}
		}
				
		static void HandleErrorMsg()
		{
			// Waits by spinning until no `Guide` dialog is open, because only one `Guide` dialog
			// can be shown at a time.
			while (Guide.IsVisible) { }

			if (!Guide.IsVisible)
			{
				try
				{
                    // If `BeginShowMessageBox` throws, the exception is ignored, `warning` never
                    // runs, and the menu state stays where it was.
                    Guide.BeginShowMessageBox(Engine.GamePadDevice.PlayerIndex,
						msgHeading, guideCancelMsg, new string[] { "Ok" },
						0, MessageBoxIcon.None, new AsyncCallback(warning), null);
				}
				catch (Exception) { }
			}			
		}		

		private void ShowSignIn()
		{		
				while (Guide.IsVisible) {}
				// Opens the sign-in pane only when nobody is signed in on the engine's pad and the
				// box has not been shown since the last reset.
				if (!Guide.IsVisible && Engine.GamePadDevice != null
				&&
					(Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] == null) && (!signInBoxShown))
				{
					signInBoxShown = true;
					Guide.ShowSignIn(1, false); //Works in case of offline play
				}
		}
				
		#endregion
		
	#region Menu and Game States Sync
		
		/// <summary>
		/// Synchronises level states to the menu states
		/// </summary>
		/// <param name="menuState">Menu states defined in menu system</param>
		private void CheckMenuStates(MenuState menuState)
		{
			// The menu system is updated before branching. Only `GameSelected` without an early
			// return reaches the tail that resets level flags and lives. Every other case returns
			// first.
			menuSystem.UpdateMenu();
			switch (menuState)
			{
				// Resolves profile and storage for a new game, then puts the menu back to idle
				// until the player picks further.
				case MenuState.Start:		
                    AskForStorage();
					menuSystem.MenuState = MenuState.MenuState;		
				break;

				case MenuState.GameSelected:
					
					// `StateOfGame.Start` means a fresh run. The start screen is shown first only
					// when it contains a `DrawingScreen` and `startGame` is not set. Otherwise
					// play begins at once.
					if (Engine.StateOfGame == StateOfGame.Start)
					{
						Engine.LockGamePaddevice = true;

					bool isStartGameDrawScreenFound = false;
					foreach(Component c in startScreen.components)
					{
						if(c.GetType() == typeof(DrawingScreen))
						{
							isStartGameDrawScreenFound = true;
							break;
						}
					}
                        if (!isStartGameDrawScreenFound || startGame)
						{						
							levelManagerState = LevelManagerState.GameState;							
							if (Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] != null)
							{						
								menuSystem.PlayerName = Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex].Gamertag;
								// Copies the signed-in gamer's invert-Y preference into the
								// engine.
								Engine.InvertY = Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex].GameDefaults.InvertYAxis;
							}
						}
						else{	
			
							levelManagerState = LevelManagerState.StartScreen;}						
					}

					else
					{
						// Not a fresh run, so this resumes play. It returns before the reset tail,
						// so level lives and flags are kept.
						levelManagerState = LevelManagerState.GameState;
						
						if (Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] != null)
						{						
							menuSystem.PlayerName = Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex].Gamertag;
						}				
						MenuScreenOff();
						return;
           		    }
					break;

				case MenuState.LoadGame:
						// The load path mirrors `AskForStorage`. It prompts sign-in if needed,
						// then loads the profile once storage is selected. With no profile it
						// shows an error, and with a profile but no storage it opens the device
						// selector.
						gameSelection = GameSelection.Load;
						CheckProfileState();

						if (profileState == ProfileState.None && profileDecisionState == ProfileDecisionState.Pending)
						{
							ShowSignIn();
						}

						CheckProfileDecision();
						// The first branch is taken unless storage is `None` and the profile
						// decision is `Taken`. While the sign-in dialog is still open, this branch
						// does nothing and the check repeats on later frames.
						if (storageState != StorageState.None || profileDecisionState != ProfileDecisionState.Taken)
						{
							if (storageState == StorageState.Selected)
							{
								decisionState = DecisionState.Taken;
								LoadProfile();
								menuSystem.PlayerName = Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex].Gamertag;
								// The start level and difficulty come from the loaded profile of
								// this gamertag.
								StartLevelIndex = ProfileScreen.GetCurrentLevel(menuSystem.PlayerName);
								Difficulty = ProfileScreen.GetCurrentDifficultyLevel(menuSystem.PlayerName);
								menuSystem.MenuState = MenuState.GameSelected;
							}
						}
						else
						if (profileState != ProfileState.SingnedIn)
						{
							msgHeading = "No profile selected";
							guideCancelMsg =
							"No valid profile selected, and you will not be able to save your data.";
							HandleErrorMsg();
							decisionState = DecisionState.Taken;
						}
						else
						{
							msgHeading = "No storage device selected";
							guideCancelMsg = "You didn't select any valid device, and you will not be able to save your data.";

							if (!Guide.IsVisible)
							{
								try
								{
									// `GetDevice` receives the chosen device. "LoadRequest" is
									// only the async state object.
									Guide.BeginShowStorageDeviceSelector(GetDevice, "LoadRequest");
								}
								catch
								{
									device = null;
								}
							}
						}
						return;
				case MenuState.NewGame:
					// Shows sign-in if needed and moves on to `GameSelected` without waiting for
					// the dialog's result.
					ShowSignIn();
					menuSystem.MenuState = MenuState.GameSelected;
						return;
				case MenuState.SaveProfile:
						// Arms the save confirmation overlay only while no answer is recorded.
						// `Update` then handles the Yes or No.
						if (saveDecision == SaveDecision.Pending && saveProfileData == SaveProfileData.None)
						{
							confirmSaveMsg = true;	
						}
						
						return;
				case MenuState.BackToMenu:
					BacktoMenuResetConditions();
					return;
				case MenuState.TrailMode:
					// Acts only in trial mode with no `Guide` dialog open. If `ShowMarketplace`
					// throws, a message box is shown instead, answered through `promptCallBack`.
					if (Guide.IsTrialMode && (!Guide.IsVisible))
					{
						menuSystem.MenuState = MenuState.MenuState;
						try
						{
					        Guide.ShowMarketplace(Engine.GamePadDevice.PlayerIndex);
						}
						catch
						{
							Guide.BeginShowMessageBox(Engine.GamePadDevice.PlayerIndex, "XBOX Live Membership Required",
							"Please login with a valid XBOX Live Account.", new string[] { "Ok" }, 0,
							MessageBoxIcon.None, promptCallBack, null);
						}
			        }
					return;								
				default:
					return;
			}

			// Reached only from a fresh `GameSelected`. It clears threshold and incomplete flags
			// on every agent's level and restores each level's starting lives.
			agentsCount = levelAgents.Count;
			for (int i = 0; i < agentsCount; i++)
			{			
				levelAgents[i].level.LevelThresholdReached = false;
				levelAgents[i].level.LevelIncomplete = false;							
			}

			levelCount = levels.Count;
			for (int i = 0; i < levelCount; i++)
			{
				levels[i].Lives = levels[i].LevelStartLives;
			}							

			MenuScreenOff();
		}
		
		public void AskForStorage()
		{
				gameSelection = GameSelection.New;
                
				if (menuSystem.DifficultyInfoItem != null)
                {
                    // The difficulty is the position of the selected combo item, cast to
                    // `DifficultyLevel`. Selecting the second item gives the enum value 1, and an
                    // item not in the list gives −1.
                    Difficulty = (DifficultyLevel)menuSystem.DifficultyInfoItem.ComboItem.ComboItems.IndexOf(menuSystem.DifficultyInfoItem.ComboItem.SelectedComboItem);
                }

                //Op: We need to verify if user has single profile in the device
                //then we can pop up the messages
                CheckProfileState();
				
				// Sign-in is offered only when nobody is signed in and no profile decision is
				// taken yet.
				if (profileState == ProfileState.None && profileDecisionState == ProfileDecisionState.Pending)
				{
					ShowSignIn();
					// A sign-in that completes at once is seen in this same call.
					CheckProfileState();
				}  

				//Op: If profile is signed in then we need to show the confimation that the profile is
				//properly selected	
				CheckProfileDecision();
				// Same decision shape as the load path, but this only records the result: nothing
				// is loaded here.
				if (storageState != StorageState.None || profileDecisionState != ProfileDecisionState.Taken)
				{
					if (storageState == StorageState.Selected)
					{
						decisionState = DecisionState.Taken;
					}
					
				}
				else 				
				if (profileState != ProfileState.SingnedIn)
				{									
						msgHeading = "No profile selected";
						guideCancelMsg =
						"No valid profile selected, and you will not be able to save your data.";												
						HandleErrorMsg();
						decisionState = DecisionState.Taken;
				}
				else
				{
					msgHeading = "No storage device selected";
					guideCancelMsg = "You didn't select any valid device, and you will not be able to save your data.";

					// Once a decision is taken, the selector is not reopened, even if no device
					// was chosen.
					if (!Guide.IsVisible && decisionState != DecisionState.Taken)
					{
						try
						{
							Guide.BeginShowStorageDeviceSelector(GetDevice, "SaveRequest");
						}
						catch 
						{
							device = null;
						}
					}
				}
		}

		
		/// <summary>
		/// Synchronises menus: VerifyGameStates makes that all the consequences happen in game
		/// so that all menus and level stuff is in sync. This function makes global game state decisions
		/// It also verifies states of the game. Here everything about game states like what happens when level is over
		/// paused and so on
		/// </summary>
		private void VerifyGameStates()
		{			
			// Handles the one-off transitions into running and out of pause. Every agent is then
			// updated, and triggers and level outcomes are turned into agent state changes,
			// including pause, level advance and game end.
			switch (Engine.StateOfGame)
			{
				case StateOfGame.Start:	
			
					// A fresh run clears every level's threshold and incomplete flags before
					// switching to the chosen start level.
					levelCount = levels.Count;
					for (int i = 0; i < levelCount; i++)
					{
						levels[i].LevelThresholdReached = false;
						levels[i].LevelIncomplete = false;
					}
			
					// If no level has `startlevelIndex`, the previous agent stays current and is
					// used below.
					ChangeLevelTo(startlevelIndex);          							
			        Engine.StateOfGame = StateOfGame.Run;		
		            
		            if (currentLevelAgent.level.HUDEnabled)
		            {
		                currentLevelAgent.level.HUD.UpdateHUDTime(
		                   currentLevelAgent.level.LevelStartTime);
		            }
		            
					currentLevelAgent.SetLevelRestartConditions();				
					MenuScreenOff();
					break;

					case StateOfGame.Paused:
					
					// Resumes music paused when the game was paused.
					if (MediaPlayer.State == MediaState.Paused)
					{
						MediaPlayer.Resume();
					}
					
					MenuScreenOff();

					if (currentLevelAgent != null)
					{
						// Restores the agent and manager states saved when pause began, and feeds
						// the HUD the seconds stored then so its timer continues from there.
						if (currentLevelAgent.currentAgentState == LevelAgentStates.Paused)
						{
							currentLevelAgent.ResetPauseConditions();
                            currentLevelAgent.levelPauseFlag = false;
							currentLevelAgent.currentAgentState = pauseLevelAgentState;                            

							if (currentLevelAgent.level.HUDEnabled)                            
								currentLevelAgent.level.HUD.UpdateHUDTime(currentLevelAgent.levelPauseTime);
							
							levelManagerState = pauseLevelManagerState;
							currentLevelAgent.isPaused = false;
							Engine.StateOfGame = StateOfGame.Run;							
						}
					}
					break;				
				
				case StateOfGame.Run:
					break;
				
				case StateOfGame.None:
					break;

		}
			
			#region Level Agents Update

			// Every agent is updated each frame, not only the current one.
			agentsCount=levelAgents.Count;
				for (int i = 0; i < agentsCount; i++)
				{
					levelAgents[i]. Update();
				}			
			#endregion
						
			#region Game Decision Take for Level Agents
				
			//Op: This portion of code is very critical,with various dependances, this is a place holder
			//but needs to be replaced with methods / events
			//But the main task is for transitions in level agent states

			if (Engine.TriggerState ==  TriggerStates.EnterReleased 
				&& Engine.TriggerJob == TriggerJob.On)
			{					
				// These three Enter blocks run in turn. Each successful one sets `TriggerJob` to
				// `Off`, so one Enter release moves the agent through at most one transition:
				// `StartScreen` to `Ready`, `EndScreen` to `LevelOver`, or `LevelIncomplete` back
				// to `StartScreen`.
				if (currentLevelAgent != null)
				{
					if(currentLevelAgent.currentAgentState == LevelAgentStates.StartScreen)
					{						
						currentLevelAgent.currentAgentState = LevelAgentStates.Ready;
						Engine.TriggerJob = TriggerJob.Off;
					}
				}					
			}	
			
			if (Engine.TriggerState ==  TriggerStates.EnterReleased 
				&& Engine.TriggerJob == TriggerJob.On)
			{
				if (currentLevelAgent != null)
				{
					if(currentLevelAgent.currentAgentState == LevelAgentStates.EndScreen)
					{
						currentLevelAgent.currentAgentState = LevelAgentStates.LevelOver;
						Engine.TriggerJob = TriggerJob.Off;
					}
				}
			}	
			
			if (Engine.TriggerState ==  TriggerStates.EnterReleased 
				&& Engine.TriggerJob == TriggerJob.On)
			{
				if (currentLevelAgent != null)
				{
					if(currentLevelAgent.currentAgentState == LevelAgentStates.LevelIncomplete)
					{						
						currentLevelAgent.currentAgentState = LevelAgentStates.StartScreen;
						Engine.TriggerJob = TriggerJob.Off;
					}
				}
			}	
		
			// Pausing is accepted only while component 1 of the current level is visible. It saves
			// agent and manager state and the HUD seconds, opens the pause screen, and sets
			// `StateOfGame.Paused` so the later resume goes through the `Paused` case.
			if (Engine.TriggerState ==  TriggerStates.StartReleased 
				&& Engine.TriggerJob != TriggerJob.Off && currentLevelAgent.level[1].Visible)
			{			
				if (MediaPlayer.State == MediaState.Playing)
				{
					MediaPlayer.Pause();
				}
                    
				menuSystem.IsPaused = !menuSystem.IsPaused;
				if (currentLevelAgent != null)
				{										
					pauseLevelAgentState = currentLevelAgent.currentAgentState;               
					currentLevelAgent.SetPauseConditions();
					currentLevelAgent.currentAgentState = LevelAgentStates.Paused;
					if (currentLevelAgent.level.HUDEnabled) 
					currentLevelAgent.levelPauseTime = currentLevelAgent.level.HUD.Seconds;
					currentLevelAgent.levelPauseFlag = true;
					pauseLevelManagerState = levelManagerState;
					currentLevelAgent.isPaused = true;
				}
							Engine.TriggerJob = TriggerJob.Off;							
							menuSystem.ActiveScreen = menuSystem.PauseScreen;
							menuSystem.ActiveScreen.WakeUp();
							menuSystem.ActiveScreen.ProcessInput();
							levelManagerState = LevelManagerState.MenuState;
							menuSystem.MenuState = MenuState.PauseState;
							Engine.TriggerState = TriggerStates.None;							
							Engine.StateOfGame = StateOfGame.Paused;
							menuSystem.IsPaused = true;
							MenuScreenOn();
					}				
					
					
					// Running out of time or lives makes the level incomplete.
					// `UpDateMenuKeyBoard` does not clear these two triggers, so they stay in
					// effect until new input replaces them.
					if (Engine.TriggerState ==  TriggerStates.LevelTimeOver
						|| Engine.TriggerState ==  TriggerStates.LevelLivesOver)
					{
						if (currentLevelAgent != null)
						{
							currentLevelAgent.currentAgentState = LevelAgentStates.LevelIncomplete;	
							Engine.TriggerJob = TriggerJob.Off;
						}
					}	
									
					// A finished level advances to the next `Index`. After the last one, every
					// agent is reset, and the end screen is shown if it has a `DrawingScreen`;
					// otherwise it goes straight to game over.
					if (currentLevelAgent != null && currentLevelAgent.currentAgentState == LevelAgentStates.LevelOver)
					{
						if (!ChangeToNextLevel())
						{							
							ResetAllLevels();							
							bool isEndScreenComponentFound = false;
						    foreach(Component c in endScreen.components)
					       {
						        if(c.GetType() == typeof(DrawingScreen))
						        {
							        isEndScreenComponentFound = true;
							        break;
						        }
					        }
							if (isEndScreenComponentFound)
							{								
								levelManagerState = LevelManagerState.EndScreen;								
							}
							else
							{								
								levelManagerState = LevelManagerState.GameOver;
							}								
						}					
					}
				
			#endregion
					}

				private void promptCallBack(IAsyncResult result)
				{
		            // The answer indexes the buttons of the disconnect box in `CheckMU`: 0
		            // continues without a device, 1 reopens the selector. A null answer, when the
		            // box is dismissed, only clears the device.
		            int? choice = Guide.EndShowMessageBox(result);
					device = null;
		            if (choice == 0)
		            {				
						decisionState = DecisionState.Taken;
						storageState = StorageState.None;							
		            }

		            else            
		            if (choice == 1)
		            {	
						guideCancelMsg = "You didn't selected any valid device, and you will not be able to save your game data";											
		                while (Guide.IsVisible) { }
			            if (!Guide.IsVisible)
			            {
							try
							{
								Guide.BeginShowStorageDeviceSelector(GetDevice, "LoadRequest");
							}
					        catch
					        {
						        device = null;
                            }
                        }
                    }
		        }

				void CheckMU()
				{
		            // Runs every `Update`. It fires only for a device that was selected and has
		            // since disconnected, and it marks the storage decision pending again. Because
		            // `promptCallBack` clears `device`, the prompt stops once it is answered.
		            if (device != null && device.IsConnected == false)
		            {
                        decisionState = DecisionState.Pending;

				        if (!Guide.IsVisible)
				        {
                            Guide.BeginShowMessageBox(Engine.GamePadDevice.PlayerIndex,
					            "Device is Disconnected", "The storage device was disconnected. You can continue without a device, but you will not be able to save. If you select the device option and if you dont have more than one device connected, hard drive will be selected",
								new string[] { "Ok, Continue without saving", "Select the Device" },
						         0, MessageBoxIcon.Alert, promptCallBack, null);

                        }
                    }
                }
				

				/// <summary>
				/// Implements double check time delay for confirmation of exit and save
				/// </summary>
				public bool CheckTimeCounter(float timeRequired)
				{
					// The first call records the start time and returns false. With `timeRequired`
					// 3 and a start at 10.0 s, 12.5 s returns false, and 13.0 s returns true and
					// disarms, so the next call starts a new countdown.
					if (!timeFlagStart)
					{
						startTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;
						endTime = startTime;
						timeFlagStart = true;
					}

					endTime = (float)Engine.GameTime.TotalGameTime.TotalSeconds;
					if ((endTime - startTime) >= timeRequired)
					{
						timeFlagStart = false;
						return true;
					}
					else
						return false;
				}

		#endregion

		#region Drawing Exit and Save Messages

				
		//Op: Update acts on Engine states time decision etc
		public override void Update()
		{
			// Order within a frame: refresh the player name, create `HighScores` once the storage
			// decision is taken, check for a disconnected device, sample input, dispatch on the
			// manager state, then handle the exit and save confirmations.
			if (BlocksUpdate == false)
			{
				#region Game Updates			
				if (Engine.GamePadDevice != null && Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] != null)
				{
					playerName = Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex].Gamertag;
				}
				
				
				if (decisionState == DecisionState.Taken && highScores == null)
				{
					// Created once: a device chosen later does not recreate it.
					highScores = new HighScores(6, device);
				}

				CheckMU();
			
				// Input is sampled before the dispatch, so every handler below sees this frame's
				// trigger.
				UpDateMenuKeyBoard();

				// When not visible, input is still sampled but no state or confirmation handling
				// runs.
				if (Visible == true)
				{ 
					if (Engine.LoggerEnabled)
						Log();					
					switch (levelManagerState)
					{	
						case LevelManagerState.MenuState:							
							if (blockMenuUpdate == false)																
								CheckMenuStates(menuSystem.MenuState);																																											
							break;													
						
						case LevelManagerState.StartScreen:
							if (!startScreen.Visible)
							{
								startScreen.Visible = true;
							}
							
							// Enter on the start screen hides it and starts play, after copying
							// the gamer's name and invert-Y preference.
							if (Engine.TriggerState == TriggerStates.EnterReleased 
								&& Engine.TriggerJob == TriggerJob.On)
							{
								
								if (Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] != null)
								{
									menuSystem.PlayerName = Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex].Gamertag;

							if(Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex].GameDefaults.InvertYAxis)
								{								
								Engine.InvertY = Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex].GameDefaults.InvertYAxis;

								// `Convert.ToInt32(true)` is 1, so the combo item at index 1 is
								// selected. This runs only when invert-Y is true.
								this.MenuSystem.InvertYItem.ComboItem.SelectedComboItem = 
                                    this.MenuSystem.InvertYItem.ComboItem.comboItems[Convert.ToInt32(Engine.InvertY)];
								
								
								}
							}
						
								startScreen.Visible = false;
								levelManagerState = LevelManagerState.GameState;			
								Engine.TriggerJob = TriggerJob.Off;
							}																				
							break;
					
						case LevelManagerState.EndScreen:
							if (!endScreen.Visible)
							{
								endScreen.Visible = true;
							}
							
							// Enter on the end screen leads to game over handling on the next
							// frame.
							if (Engine.TriggerState == TriggerStates.EnterReleased 
								&& Engine.TriggerJob == TriggerJob.On)
							{
								endScreen.Visible = false;
								levelManagerState = LevelManagerState.GameOver;
								Engine.TriggerJob = TriggerJob.Off;
								currentLevelAgent.levelPauseFlag = false;		
							}																				
							break;
											
						case LevelManagerState.GameState:
							VerifyGameStates();
						break;
					

					case LevelManagerState.GameOver:

					      // The reset re-arms `saveProfileRequest`, so the `SaveProfile` call
					      // below does write when a connected device exists.
					      BacktoMenuResetConditions();

						MenuSystem.IsPaused = false;
						levelManagerState = LevelManagerState.MenuState;	
						startGame = false;
		                levelCount = levels.Count;
                    
                        MenuScreenOn();
						
                        for (int i = 0; i < levelCount; i++)
						{
							levels[i].LevelThresholdReached = false;
							levels[i].LevelIncomplete = false;
						}

                        if (Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] != null)
						{
							SaveProfile();
						}
					
					break;
			}
			
			#region  Confirmation Of Exit and Save Pages Draw
		 
			// Blocks the menu system so a second fast exit request cannot stack another prompt
			// while this one is open.
			if (Engine.TriggerState == TriggerStates.GameExit)
            {
				confirmExit = true;				
				//Op: When two very fast calls to game exit are made, 2 instances of message is popped
				//Hence serialisation is needed				
				MenuSystem.BlocksUpdate = true;
				txtMessage = "Do You Want to Quit?";
		    }			

			//Op: Engine had to imediately execute TriggerState = TriggerStates.ConfirmExit / CancelExit
			//Because triggerJob keeps oscillating on-off because of Update getting called once during first on state
			//At any rate, we need to depend on nonzero states
			//Like if trigger state is ==None then trigger job should be On. At the end of the loop,
			//Trigger job should be set to Off
			//Thus we don't have to worry about ON # ON sequence in Update() because updates sequence is 
			//On:Off:On
			if (confirmExit)
			{
		
							// Confirming leaves `confirmExit` set, so the quit overlay stays up.
							// Cancelling clears it and unblocks the menu.
							if (Engine.TriggerState == TriggerStates.EnterReleased 
								&& Engine.TriggerJob == TriggerJob.On)
							{
								Engine.TriggerState = TriggerStates.ConfirmExit;
								Engine.TriggerJob = TriggerJob.Off;
							}
							else if (Engine.TriggerState == TriggerStates.EscReleased 
								&& Engine.TriggerJob == TriggerJob.On)
							{
								Engine.TriggerState = TriggerStates.CancelExit;
								Engine.TriggerJob = TriggerJob.Off;
								confirmExit = false;
								MenuSystem.BlocksUpdate = false;
							}
			}
			
			//Op: If the device is null then we don't have to display the message for save termination.
			//Save message is displayed only if the storage device is connected
			//Equivalently the save message should only be displayed if the screen is swithed on
			//False case occurs when we go from screen MenuState 1->16
			//else during the Screen MenuState transitions directly from none --> load or new
			//the save flag is not reset to false and makes the game save to happen at every stage of screen transitions.
			//Hence we need to make sure that the save msg is only displayed if the screen is switched hence
			//order of reset of flag for scree n1 and game state varible
						
			if (confirmSaveMsg && (device != null))
			{
							// The menu stays blocked while the save prompt is open. Enter records
							// a save and starts the saving overlay, and Escape records a decline.
							MenuSystem.BlocksUpdate = true;					
							if (Engine.TriggerState == TriggerStates.EnterReleased 
								&& Engine.TriggerJob == TriggerJob.On)
							{
								Engine.TriggerState = TriggerStates.ConfirmSave;
								Engine.TriggerJob = TriggerJob.Off;								
								confirmSaveMsg = false;
								MenuSystem.BlocksUpdate = false;
								saveDecision = SaveDecision.Taken;
								saveProfileData = SaveProfileData.Save;															
							}
							else if (Engine.TriggerState == TriggerStates.EscReleased 
								&& Engine.TriggerJob == TriggerJob.On)
							{
								Engine.TriggerState = TriggerStates.CancelSave;
								Engine.TriggerJob = TriggerJob.Off;
								confirmSaveMsg = false;
								MenuSystem.BlocksUpdate = false;
								saveDecision = SaveDecision.Taken;
								saveProfileData = SaveProfileData.DontSave;															
						}						
			}
			else if (confirmSaveMsg && (device == null))
            {
				// With no device there is nothing to save to, so the prompt is dropped and the
				// menu reset.
				confirmSaveMsg = false;
				BacktoMenuResetConditions();

            }

			//Op: if saveprofiledata == dontsave and decision is taken then turn off the save message display
			//And wait for user to take decision regarding sign in or profile screen
			//else next call to save is saving all the profile data and going back to the main screen.
			//This conflict leads save screen into freeze.
			//above problem can be solved by checking for menustate along with profileState
			if (MenuSystem.MenuState == MenuState.SaveProfile
				&& saveDecision == SaveDecision.Taken && saveProfileData == SaveProfileData.DontSave)
			{
				// After a decline, the reset sets `saveDecision` back to `Pending`, so this runs
				// only once per answer.
				BacktoMenuResetConditions();
			}		

			//Op: Get into loop until 3 seconds time is finished
			if (saveDecision == SaveDecision.Taken && saveProfileData == SaveProfileData.Save && CheckTimeCounter(3))
			{
				// `&&` short-circuits, so the 3-second timer starts only after a save was chosen.
				// The "Saving...." overlay stays up until it ends, then the profile is written and
				// the menu reset.
				if (Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] != null)
				{
					SaveProfile();
				}
				BacktoMenuResetConditions();
			}						
			
		    if (Engine.TriggerState == TriggerStates.CancelExit)
				{
					// A cancelled exit returns the manager to menu handling.
					levelManagerState = LevelManagerState.MenuState;
					Engine.TriggerJob = TriggerJob.Off;
				}

			#endregion
				}
			#endregion
			}
		}
			
				void confirmwarning(IAsyncResult result)
				{
					// get result from the OS and clean up the async state
					int? choice = Guide.EndShowMessageBox(result);
				}
		
		#endregion
				
		#region Menu Control Operations
				
		//Op: When gui is arranged for back to level 1 then the state of varibles is not changed
		//hence we need to come back again to the level 1
		public void BacktoMenuResetConditions()
		{
			// Returns every profile, storage and save decision to its initial pending value, so
			// the next new or load game asks again. It re-arms both one-shot gates and shows the
			// first menu screen. `device` itself is left as it is.
			saveDecision = SaveDecision.Pending;
			saveProfileData = SaveProfileData.None;
			//This will take last profileDecision
			profileState  = ProfileState.None;
			storageState = StorageState.None;
			decisionState = DecisionState.Pending;
			profileDecisionState = ProfileDecisionState.Pending;
			signInBoxShown = false;
			menuSystem.MenuState = MenuState.MenuState;
			loadProfileRequest = true;
			saveProfileRequest = true;
			MenuSystem.BlocksUpdate = false; 
			menuSystem.ActiveScreen = menuSystem.MenuScreens[0];   			
			menuSystem.ActiveScreen.WakeUp();
			IsBacktoMenuCalled = true;
		}	
			
		
		/// <summary>
		/// Get a call back from the Guide
		/// </summary>
		public static void GetDevice(IAsyncResult result)
		{
			// Guide callback for both selector requests. It stores the result and updates
			// `storageState` and `decisionState` from it.
			device = Guide.EndShowStorageDeviceSelector(result);
			CheckStorageState();
		}		
		
		
		//Order: May be called after profile screen exit or after profile child screen exit
    	//(off after new game/load game state) --> for save screen menu sate 4
		public void SaveProfile()
		{
			// Writes only to a connected device and only once per reset cycle. It records the
			// player's current level `Index` and difficulty before saving.
			if (device != null && device.IsConnected && saveProfileRequest)
			{
				ProfileScreen.UpdateProfileData(menuSystem.PlayerName,
				currentLevelAgent.level.Index, Difficulty);

				ProfileScreen.SaveProfile(device);

				//Saveflag is set to false after each call to save
				//This will be triggered when each time new game is selected
				//Or when SaveProfile screen is off
				saveProfileRequest = false;
			}
		}
		
		//Op: This function can be called direct from load game menu screen
		//It loads data for current player
		public void LoadProfile()
		{
		   // The load overwrites the profile data just updated from the current game. If loading
		   // throws, `CheckMU` prompts when the device has disconnected. The gate is cleared even
		   // when loading fails.
		   if (device != null && device.IsConnected && loadProfileRequest)
		   {				
				ProfileScreen.UpdateProfileData(menuSystem.PlayerName,			
				currentLevelAgent.level.Index, Difficulty);

			    try
				{
					ProfileScreen.LoadProfile(device);
				}
				catch
				{
					CheckMU();
				}
			    //Saveflag is set to false after each call to save
			    //This will be triggered when each time new game is selected
			    //Or when SaveProfile is off			
				loadProfileRequest = false;			   
		   }			
		}
		
		// save high scores to the storage device
		public void SaveHighScores()
		{
			// Writes through the static `HighScores.SaveHighScores`, only to a connected device.
			if (device != null && device.IsConnected)
			{
				ValdaLor.HighScores.SaveHighScores(device);
			}
		}
		
		/// <summary>
		/// Turns this frame's key and button releases into one `Engine.TriggerState` and sets
		/// `TriggerJob` to `On` when anything fired. The previous frame's job is switched off
		/// first, so any trigger stays live for a single frame.
		/// </summary>
		private static void UpDateMenuKeyBoard()
		{
			//Op: for double checking of exit states
			if (LockTriggerStateOnce == false)
				{
					if (Engine.GamePadDevice != null)
					{
						if (Engine.TriggerJob == TriggerJob.On)
						{
							//Set off the trigger job if on
							Engine.TriggerJob = TriggerJob.Off;
						}
			
						if (Engine.TriggerJob == TriggerJob.Off)
						{
							//Reset for next sequence of detection of two statesets
							if (Engine.TriggerState != TriggerStates.LevelLivesOver && Engine.TriggerState != TriggerStates.LevelTimeOver)
							{ 
							// Every other trigger is cleared here, so a state with no new input
							// becomes `None`. Lives-over and time-over survive until input
							// overwrites them.
							Engine.TriggerState = TriggerStates.None; 
							} 
							
							// The checks run in a fixed order and later matches overwrite earlier
							// ones. If Enter and Escape are released in the same frame, the result
							// is `EscReleased`, and Right outranks all others.
							if ((keyBoard.WasKeyReleased(Keys.Enter))
								|| Engine.GamePadDevice.WasButtonReleased(Buttons.A))
								Engine.TriggerState = TriggerStates.EnterReleased;
							
							if ((keyBoard.WasKeyReleased(Keys.Escape))
								 || Engine.GamePadDevice.WasButtonReleased(Buttons.B)|| Engine.GamePadDevice.WasButtonReleased(Buttons.Back))
							{
								Engine.TriggerState = TriggerStates.EscReleased;
							}
							if ((keyBoard.WasKeyReleased(Keys.P)
								 || Engine.GamePadDevice.WasButtonReleased(Buttons.Start)))
							{
								Engine.TriggerState = TriggerStates.StartReleased;
							}
							// Stick up and down fire on press, while the other inputs fire on
							// release.
							if ((keyBoard.WasKeyReleased(Keys.Up)
								 || Engine.GamePadDevice.WasButtonReleased(Buttons.DPadUp))|| Engine.GamePadDevice.WasButtonPressed(Buttons.LeftThumbstickUp))
								 
							{					
								Engine.TriggerState = TriggerStates.UpReleased;
							}
							
							if ((keyBoard.WasKeyReleased(Keys.Down)
								|| Engine.GamePadDevice.WasButtonReleased(Buttons.DPadDown))||Engine.GamePadDevice.WasButtonPressed(Buttons.LeftThumbstickDown))
							{
								Engine.TriggerState = TriggerStates.DownReleased;
							}
							
							if ((keyBoard.WasKeyReleased(Keys.Space)
								|| Engine.GamePadDevice.WasButtonReleased(Buttons.X)))
							{
								Engine.TriggerState = TriggerStates.SpaceReleased;
							}
							
							if ((keyBoard.WasKeyReleased(Keys.Left)
								|| Engine.GamePadDevice.WasButtonReleased(Buttons.DPadLeft)|| Engine.GamePadDevice.WasButtonReleased(Buttons.LeftThumbstickLeft)))
							{
								Engine.TriggerState = TriggerStates.LeftReleased;
							}
							
							if ((keyBoard.WasKeyReleased(Keys.Right)
								|| Engine.GamePadDevice.WasButtonReleased(Buttons.DPadRight)|| Engine.GamePadDevice.WasButtonReleased(Buttons.LeftThumbstickRight)))
							{
								Engine.TriggerState = TriggerStates.RightReleased;
							}						
						}
						// A surviving lives-over or time-over trigger also turns the job on again
						// each frame.
						if (Engine.TriggerState != TriggerStates.None)					
						Engine.TriggerJob = TriggerJob.On;
					}
				}				
				else
                { 
				    // Skips sampling for exactly one frame and re-enables it for the next call.
				    LockTriggerStateOnce = false; 
                }
		}						
			
				
		#endregion
		
	#region Draw()
		
		public void Draw()
		{			
			// Draws into `Engine.SpriteBatch`. Several overlays can be drawn in the same frame,
			// each covering the whole viewport.
			if (Visible == true)
			{
				if (confirmExit == true)
	            {

		            // Layout with `textPos` (420, 270): "Yes" is drawn at (510, 370) with button A
		            // at (445, 368), and "No" at (710, 370) with button B at (645, 368), each
		            // button 40 by 40.
		            rectangle = new Rectangle(0, 0,Engine.GraphicsDevice.Viewport.Width, Engine.GraphicsDevice.Viewport.Height);
		            Engine.SpriteBatch.Draw(tex, rectangle, Color.White);
                    Engine.SpriteBatch.DrawString(font, txtMessage, textPos, Color.White);
                    textPosition.X = textPos.X+90;
		            textPosition.Y = textPos.Y + 90;
				    Engine.SpriteBatch.DrawString(font, "Yes", textPosition + offSet, Color.White);
				    texRect.X = (int)textPosition.X - 65;
                    texRect.Y = (int)textPosition.Y + 8;
                    texRect.Width = 40;
		            texRect.Height = 40;
		            Engine.SpriteBatch.Draw(buttonTexture_A, texRect, Color.White);
		            textPosition.X = textPos.X + 290;
		            textPosition.Y = textPos.Y + 90;
                    Engine.SpriteBatch.DrawString(font, "No", textPosition + offSet, Color.White);
                    texRect.X = (int)textPosition.X - 65;
                    texRect.Y = (int)textPosition.Y + 8;
                    texRect.Width = 40;
		            texRect.Height = 40;		
		            Engine.SpriteBatch.Draw(buttonTexture_B, texRect, Color.White);          
	            }	

				// Uses the same layout as the exit box. It overwrites `txtMessage` with the save
				// question while the prompt is up.
				if(confirmSaveMsg && device!=null)
				{				
					txtMessage = "Do you want to save the game?";
		            rectangle = new Rectangle(0, 0,Engine.GraphicsDevice.Viewport.Width, Engine.GraphicsDevice.Viewport.Height);
		            Engine.SpriteBatch.Draw(tex, rectangle, Color.White);		
                    Engine.SpriteBatch.DrawString(font,txtMessage, textPos, Color.White);
			 
			        textPosition.X = textPos.X + 90;
					textPosition.Y = textPos.Y + 90;
		            Engine.SpriteBatch.DrawString(font, "Yes", textPosition + offSet, Color.White);
		            texRect.X = (int)textPosition.X - 65;
                    texRect.Y = (int)textPosition.Y + 8;
                    texRect.Width = 40;
		            texRect.Height = 40;		
		            Engine.SpriteBatch.Draw(buttonTexture_A, texRect, Color.White);		                    

					textPosition.X = textPos.X + 290;
                    textPosition.Y = textPos.Y + 90;		
		            Engine.SpriteBatch.DrawString(font, "No", textPosition + offSet, Color.White);
					texRect.X = (int)textPosition.X - 65;
                    texRect.Y = (int)textPosition.Y + 8;
                    texRect.Width = 40;
		            texRect.Height = 40;		                    
		            Engine.SpriteBatch.Draw(buttonTexture_B, texRect, Color.White);		            		
				}
				
				
				// Shown during the 3-second wait that `Update` runs before saving.
				if (saveDecision == SaveDecision.Taken
					&& saveProfileData == SaveProfileData.Save)
				{					
		            rectangle = new Rectangle(0, 0, Engine.GraphicsDevice.Viewport.Width, Engine.GraphicsDevice.Viewport.Height);
		            Engine.SpriteBatch.Draw(tex, rectangle, Color.White);
                    Engine.SpriteBatch.DrawString(font, "Saving....", 
						new Vector2(rectangle.X +250,rectangle.Y+150), Color.Black);
		            
					// The texture rotates about pixel (128, 128) of the image and is drawn at 0.3
					// scale.
					Engine.SpriteBatch.Draw(savingTexture, 
					new Vector2(rectangle.X+500, rectangle.Y+175), null, Color.WhiteSmoke, 
					RotationAngle*0.01f,new Vector2(128,128), 0.3f, 
					SpriteEffects.None, 0f);
					RotationAngle+=5;					
				}
				
			}
			
			// The base `Draw` is called whether or not this component is visible.
			base.Draw();
		}
		
		
	#endregion		
		
	#region Dispose Operations
		
		public override void Dispose()
		{   
			
			// Forwards to the managed-cleanup path.
			Dispose(true);
		}
		
		
		protected override void Dispose(bool disposing)
		{
			lock (this)
			{
				// Cleanup runs only when `disposing` is true. It releases the sprite batch created
				// in the constructor.
				if (disposing)
				{
					SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
					lmSpriteBatch.Dispose();
				}
			}
		}
		
	#endregion
	}
}
