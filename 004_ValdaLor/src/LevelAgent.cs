namespace ValdaLor
{
    /// <summary>
    /// StartScreen and EndScreen (and LevelIncomplete) show the level's screen 0, 2 (or 3) while it
    /// holds a DrawingScreen, and LevelManager moves on from there with Enter; without one they
    /// pass straight on. Ready is the running level.
    /// </summary>
    internal enum LevelAgentStates
    {
        Inactive,
        StartScreen,
        Ready,
        Paused,
        LevelIncomplete,
        EndScreen,
        LevelOver
    }

    /// <summary>
    /// Drives one Level's screens (0 start, 1 gameplay, 2 end, 3 incomplete) by state for the
    /// LevelManager: the Level twin of Agent.
    /// </summary>
    public class LevelAgent
    {
        internal LevelAgentStates currentAgentState;
        internal Level level;
        internal bool isPaused;
        internal bool levelPauseFlag;
        internal int levelPauseTime;

        // Cleared on the start screen, set once the level has been marked initialized.
        private bool started;
        // The gameplay screen held still by the pause; the game may put another one in slot 1
        // before the pause ends.
        private GameScreen pausedScreen;

        public LevelAgent(Level level)
        {
            this.level = level;
            currentAgentState = LevelAgentStates.Inactive;
        }

        internal void SetCurrentState(LevelAgentStates agentState)
        {
            currentAgentState = agentState;
        }

        /// <summary>
        /// Hides the level's screens.
        /// </summary>
        internal void SetInactiveConditions()
        {
            for (int i = 0; i < 4; i++)
            {
                level[i].Visible = false;
            }
        }

        /// <summary>
        /// A level left from its pause menu is still held; a new start frees it.
        /// </summary>
        internal void SetLevelRestartConditions()
        {
            ResetPauseConditions();
        }

        /// <summary>
        /// The gameplay screen stops updating and drawing until ResetPauseConditions.
        /// </summary>
        internal void SetPauseConditions()
        {
            pausedScreen = level[1];
            pausedScreen.Initialized = false;
        }

        internal void ResetPauseConditions()
        {
            if (pausedScreen != null)
            {
                pausedScreen.Initialized = true;
                pausedScreen = null;
            }
        }

        /// <summary>
        /// Shows only the given screen of the level.
        /// </summary>
        private void ShowScreen(int index)
        {
            if (!level[index].Visible)
            {
                SetInactiveConditions();
                level[index].Visible = true;
            }
        }

        /// <summary>
        /// Runs every frame the level manager is in its game state. Passing states change in the
        /// same call, so a level without start and end pages goes from StartScreen to Ready, and
        /// from Ready to LevelOver, at once.
        /// </summary>
        internal void Update()
        {
            if (currentAgentState == LevelAgentStates.Inactive)
            {
                SetInactiveConditions();
            }

            if (currentAgentState == LevelAgentStates.StartScreen)
            {
                started = false;
                if (level.IsActiveWithDrawingScreen(0))
                {
                    ShowScreen(0);
                }
                else
                {
                    currentAgentState = LevelAgentStates.Ready;
                }
            }

            if (currentAgentState == LevelAgentStates.Ready)
            {
                // The games poll Initialized together with screen 1 being shown, and clear it
                // once they have set the level up; it is set once per start.
                if (!started)
                {
                    level.Initialized = true;
                    started = true;
                }
                // The games hide slot 1 when they put another screen in it, and never show it
                // again themselves.
                ShowScreen(1);

                if (level.LevelThresholdReached)
                {
                    currentAgentState = LevelAgentStates.EndScreen;
                }
            }

            if (currentAgentState == LevelAgentStates.LevelIncomplete)
            {
                if (level.IsActiveWithDrawingScreen(3))
                {
                    ShowScreen(3);
                }
                else
                {
                    currentAgentState = LevelAgentStates.StartScreen;
                }
            }

            if (currentAgentState == LevelAgentStates.EndScreen)
            {
                if (level.IsActiveWithDrawingScreen(2))
                {
                    ShowScreen(2);
                }
                else
                {
                    currentAgentState = LevelAgentStates.LevelOver;
                }
            }
        }
    }
}
