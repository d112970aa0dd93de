namespace ValdaLor
{
    /// <summary>
    /// The one-frame input or event code in Engine.TriggerState. The games were written against
    /// other names for the same codes: each of those names shares the value the engine sets for
    /// its role.
    /// </summary>
    public enum TriggerStates
    {
        None,
        EnterReleased,
        EscReleased,
        StartReleased,
        UpReleased,
        DownReleased,
        LeftReleased,
        RightReleased,
        SpaceReleased,
        GameExit,
        ConfirmExit,
        CancelExit,
        ConfirmSave,
        CancelSave,
        LevelLivesOver,
        LevelTimeOver,

        // Enter/A: the title page and "Try Again" (001), "Continue" on the end screen (002, 003).
        AppSelect = EnterReleased,
        SelectMenu = EnterReleased,
        Enter = EnterReleased,
        // 001: Start on the title page moves on with A, as its "Start" prompt says.
        AppBackButton = StartReleased,
        // 001: B on the end screen is "Back to Menu", as its B prompt says. Start never reaches
        // the game there, since the engine opens the pause menu on it.
        AppPause = EscReleased,
        // Yes on the quit prompt: each game calls Exit().
        AppExit = ConfirmExit,
        ExitGame = ConfirmExit,
        BackToMenu = ConfirmExit
    }

    /// <summary>
    /// On while Engine.TriggerState is fresh and not yet acted on.
    /// </summary>
    public enum TriggerJob
    {
        Off,
        On
    }

    public enum StateOfGame
    {
        None,
        Start,
        Run,
        Paused,

        // Idle, set by the "Back To Menu" items.
        MainMenu = None,
        Menu = None,
        // Carried by the items that start the level.
        ThemeMenu = Start,
        Loading = Start,
        // Set by the engine once the level runs.
        Running = Run,
        Gameplay = Run,
        Game = Run,
        paused = Paused
    }

    /// <summary>
    /// 003 builds its menu items from numbers: 0 back to the main menu, 1 resume, 11 play game,
    /// 17 to 20 the sound settings, 27 options from the pause menu (a value the engine ignores).
    /// MenuState must stay apart from 0 and from None (items equal to None leave the state alone).
    /// </summary>
    public enum MenuState
    {
        BackToMenu = 0,
        GameSelected = 1,
        None = 2,
        MenuState = 3,
        Start = 4,
        LoadGame = 5,
        SaveProfile = 6,
        TrailMode = 7,
        PauseState = 8,
        AimSensitivity = 9,
        VibrationRate = 10,
        NewGame = 11,
        VibrationOnOff = 12,
        HintSystemOnOff = 13,
        InvertY = 14,
        BackGroundMusicOnOff = 17,
        AudioEffectOnOff = 18,
        BackGroundMusicVolume = 19,
        AudioEffectVolume = 20,
        Options = 27,

        // 001 names
        MainMenu = BackToMenu,
        Resume = GameSelected,
        GameTheme = NewGame,
        BuyFullVersion = TrailMode,
        ToggleBackGroundMusic = BackGroundMusicOnOff,
        BackGroundVolume = BackGroundMusicVolume,
        ToggleAudio_Effect = AudioEffectOnOff,
        Audio_EffectVolume = AudioEffectVolume,

        // 002 names
        Menuscreen = BackToMenu,
        ThemeConfirm = NewGame,
        marketPlace = TrailMode,
        Backgroundmusic = BackGroundMusicOnOff,
        Backgroundvolume = BackGroundMusicVolume,
        AudioEffectmusic = AudioEffectOnOff,
        AudioEffectvolume = AudioEffectVolume
    }

    public enum LevelManagerState
    {
        MenuState,
        StartScreen,
        GameState,
        EndScreen,
        GameOver,
        EditInputProfile,
        DeleteProfile,

        // 001 and 002 draw their menus while the manager is in its menu state.
        Menu = MenuState
    }

    public enum DecisionState
    {
        Pending,
        Taken,

        // 001 waits for the storage decision to be made.
        End = Taken
    }

    public enum ProfileDecisionState
    {
        Pending,
        Taken
    }

    public enum ProfileState
    {
        None,
        SingnedIn
    }

    public enum StorageState
    {
        None,
        Selected
    }

    public enum SaveDecision
    {
        Pending,
        Taken
    }

    public enum SaveProfileData
    {
        None,
        Save,
        DontSave
    }

    public enum GameSelection
    {
        New,
        Load
    }

    /// <summary>
    /// Also cast from difficulty combo indexes and stored ints.
    /// </summary>
    public enum DifficultyLevel
    {
        Easy
    }

    public enum WindowState
    {
        Inactive,
        Starting,
        Active,
        Ending,

        // 001 draws its trial messages while the screen is shown.
        Open = Active
    }

    public enum TextAlignment
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Middle,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }
}
