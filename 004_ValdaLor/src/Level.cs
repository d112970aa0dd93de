/*
 * Groups the screens of one level and the HUD that tracks lives and time during play. Setup
 * creates four hidden screens in a fixed order (start, gameplay, end, incomplete), each named by
 * the level name plus a suffix, and the integer indexer depends on that order. SetScreenActive
 * hides the first visible screen before showing the chosen one, and GetCurrentScreen returns that
 * first visible screen or null. Update drives the HUD only while the gameplay screen at index 1 is
 * shown.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ValdaLor
{
    public class Level : Component
    {
        internal List<GameScreen> gsList;
        string name;
        int index;
        GameScreen startLevelScreen;
        GameScreen endLevelScreen;
        GameScreen levelIncompleteScreen;
        GameScreen gameplayScreen;
        GameScreen foundScreen;
        HUD hud;

        int lives;
        Vector3 outPosition;
        bool levelThresholdReached;
        bool levelIncomplete;

        //for reset purposes
        int levelStartLives;
        int levelStartTime;

        int levelTime;
        bool isHudEnabled = false;

    
        public Vector3 OutPosition
        {
            get { return outPosition; }
            set { outPosition = value; }
        }

        /// <summary>
        /// Screens keep the name given at construction, so after a change the string indexer, which
        /// prefixes the current name, no longer finds them.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public HUD HUD
        {
            get { return hud; }
        }

        public int Lives
        {
            get { return lives; }
            set { lives = value; }
        }

        public bool LevelThresholdReached
        {
            get { return levelThresholdReached; }
            set { levelThresholdReached = value; }
        }

        public bool LevelIncomplete
        {
            get { return levelIncomplete; }
            set { levelIncomplete = value; }
        }

        public int LevelStartLives
        {
            get { return levelStartLives; }
            set { levelStartLives = value; }
        }

        public int LevelStartTime
        {
            get { return levelStartTime; }
        }

        public bool HUDEnabled
        {
            get{return isHudEnabled;}
        }

        public Level()
        {
            SetUp("", 0, Vector3.Zero);
        }

        public Level(string levelName, int levelIndex, Vector3 levelOutPosition)
        {
            SetUp(levelName, levelIndex, levelOutPosition);
        }

        private void SetUp(string levelName, int levelIndex, Vector3 levelOutPosition)
        {
            name = levelName;
            index = levelIndex;

            //level should start off invisible
            gsList = new List<GameScreen>();
            // Suffixes must match what the string indexer appends; for example, a level named
            // "Forest" gives "ForestStartScreen", which this["StartScreen"] finds.
            startLevelScreen = new GameScreen(name + "StartScreen");
            gsList.Add(startLevelScreen);

            gameplayScreen = new GameScreen(name + "GamePlayScreen");
            gsList.Add(gameplayScreen);

            endLevelScreen = new GameScreen(name + "EndScreen");
            gsList.Add(endLevelScreen);

            levelIncompleteScreen = new GameScreen(name + "IncompleteScreen");
            gsList.Add(levelIncompleteScreen);
            

            outPosition = levelOutPosition;

            gsList[0].Visible = false;
            gsList[1].Visible = false;
            gsList[2].Visible = false;
            gsList[3].Visible = false;

            this.Initialized = false;
        }

        /// <summary>
        /// The HUD is bound to the gameplay screen and starts uninitialized; Update initializes it
        /// once that screen becomes visible. The given lives and seconds are also kept as the
        /// level's starting values.
        /// </summary>
        public void AddHUD(int lives, int seconds, string gameScoreString)
        {
            this.lives = lives;
            levelTime = seconds;                      
            hud = new HUD(this.lives, levelTime, gameScoreString, this[1]);

            hud.Initialized = false;
            levelStartLives = lives;
            levelStartTime = levelTime;
            isHudEnabled = true;
        }

        public GameScreen GetScreen(string name)
        {
            foundScreen = gsList.Find(delegate(GameScreen g) { return (g.Name == name); });
            return foundScreen;
        }

        public GameScreen GetCurrentScreen()
        {
            foundScreen = gsList.Find(delegate(GameScreen g) { return (g.Visible); });
            return foundScreen;
        }

        /// <summary>
        /// Only the first visible screen is hidden, and an index outside 0 to 3 throws after that
        /// screen has already been hidden.
        /// </summary>
        public void SetScreenActive(int index)
        {
            //find currently visible screen and make it invisible
            if (GetCurrentScreen() != null) { GetCurrentScreen().Visible = false; }

            //make the desired one visible
            gsList[index].Visible = true;
        }

        /// <summary>
        /// Returns true when any component of the screen at that index is a DrawingScreen; the
        /// index must be a valid list index.
        /// </summary>
        public bool IsActiveWithDrawingScreen(int index)
        {
            for (int i = 0, count = this[index].components.Count; i < count; i++)
            {
                if (this[index].components[i] is DrawingScreen) return true;
            }
            return false;
        }

        public override void Update()
        {
            if (hud != null)
            {
                if (this[1].Visible)
                {
                    if (!hud.Initialized)
                    {
                        hud.Initialized = true;
                    }
                    hud.UpdateHUD(lives);
                    // A lives value of -1 or less is replaced by the HUD's own count, so -1
                    // becomes hud.Lives while 2 stays 2.
                    lives = (lives <= (-1)) ? hud.Lives : lives;
                }

                else
                {
                    // Leaving gameplay clears the HUD's start flag and its initialization, so it
                    // starts over when the gameplay screen shows again.
                    hud.startFlag = false;
                    if (hud.Initialized)
                    {
                        hud.Initialized = false;
                    }
                }
            }
        }

        public GameScreen this[int screenIndex]
        {
            get
            {
                return gsList[screenIndex];
            }

            set
            {
                gsList[screenIndex] = value;
            }
        }

        public GameScreen this[string screenName]
        {
            get
            {
                // The level name is prefixed, so the argument is only the suffix; if nothing
                // matches, the result is null.
                return GetScreen(this.ToString() + screenName);
            }

            set
            {
                // If no screen matches, IndexOf gets null and returns -1, and the assignment
                // throws.
                gsList[gsList.IndexOf(GetScreen(this.ToString() + screenName))] = value;
            }
        }


        public override string ToString()
        {
            return name;
        }

        
        #region IDisposable Members

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the gameplay screen is disposed, and the shared Engine.Content manager unloads
        /// everything it holds, not just this level's assets.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    //dispose managed resources
                    this.gsList[1].Dispose();
                    Engine.Content.Unload();
                    this.Initialized = false;
                }
            }
        }
        #endregion
       
    }
}
