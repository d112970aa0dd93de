using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ValdaLor;
using System.IO;
using System.Threading;


namespace BraraDor
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game2 : Microsoft.Xna.Framework.Game
    {
        #region ENUMERATIONS
        enum XbuttonState
        {
            None,
            Pressed
        }
        enum GamePlayState
        {
            None,
            Run,
            Scripting,
            IntroScreen,
            AskForLanvaVik,
            Transition,
            End
            
        }
        enum Interaction
        {
            Start,
            GirlTurn,
            AvatarTurn,
            Ready
        }
        #endregion

        #region GAME-SCENE FIELDS
        private Interaction interaction;
        private GamePlayState gameState = GamePlayState.None;
        Scene CurrentScene = null;
        Scene NextScreen = null;
        Scene mainScene = null;
        Scene Scene1 = null;
        Scene Scene2 = null;
        Scene Scene3 = null;
        Scene Scene4 = null;
        GraphicsDeviceManager graphics;
        GraphicsDevice device;
        #endregion

        #region MODELS AND EFFECTS
        BasicEffect basicEffect;
        Texture2D road, junctext;
        GameObject skateBoard, skateField, skateFence, chair,endPlatform,scateBoard,scateFieldBackground,skateFieldAd,lanvavikObject;

        Vector3 minPos = new Vector3(-10000, -10000, -10000);
        Vector3 maxPos = new Vector3(10000, 10000, 10000);
        Camera camera;
        FontManager fntMgr;
        KeyboardDevice keyboardDevice;
        GamepadDevice gamePadDevice;
        SkyBox skybox;
        RollerCoaster rollerCoaster;
        RollerCoaster gandolaCurve;
        RollerCoaster snowBoardCurve;
        LevelManager levelManager;
        Level level1;
        #endregion

        #region TEXTURES AND MENUS
        private Texture2D backGroundTexture, transitionTexture,lanvaVikTex,introBackgroundTex,lanvavikBackgroundTex,
            girlAskTexture,btnTexture,introTextTexture,messageBoxTexture,ArrowTexture,controlBackground;

        SpriteFont menuFont, screenFont, fpsFont, helpWindowFont;
        GamepadDevice gamePadDevice1, gamePadDevice2, gamePadDevice3, gamePadDevice4;
        #endregion

        #region USER DEFINED FIELDS AND LISTS
        Player player;

        TerrainBlocks terrainBlocks;
        List<TreeTrunk> lstTrunks = new List<TreeTrunk>();
        List<Eagle> lstEagles = new List<Eagle>();
        List<IceSculpture> lstIceSculptures = new List<IceSculpture>();

        List<Vector3> lstAdBoardPos = new List<Vector3>();
        /// <summary>
        /// Curve point numbers where rolling snowballs are spawned on the main coaster.
        /// InitializeAssets multiplies each one in place by the main curve's Details (20), so 96
        /// becomes the extended-track index 1920. That scaling must run only once, or the indices
        /// grow again.
        /// </summary>
        List<int> lstSnowPoints = new List<int>() { 96,  141,  292,  357,  489,
        698,  789,  830,  968,  1012,
        1128, 1212, 1255, 1330, 1397,
        1520, 1598, 1661, 1790, 1820,
        1997, 2175, 2245, 2319, 2382,
        2470, 2551, 2758, 2848, 2961};

        List<int> lstJunctionPoints = new List<int>();

        /// <summary>
        /// Fallen-tree spots. Entry i here goes with entry i of lstTrunkRotation and lstTrunkIndex,
        /// so all three lists must keep the same length and order (11 entries each).
        /// </summary>
        List<Vector3> lstTrunkPoints = new List<Vector3>() {new Vector3(-13.341f, 25.531f, -15.661f), new Vector3(17.31f, 24f, 11f), 
            new Vector3(-12.45f,24.6f,6.5f),new Vector3(13.5f,23.96f,-15.7f), new Vector3(14.04f,17.07f,-21.2f), new Vector3(-19.11f,15.7f,-8.02f),
            new Vector3(-1.4f,11.125f,25.56f), new Vector3(-19.74f, 13.573f,-19.44f),new Vector3(-9.9f,-0.2f,37.82f), new Vector3(-25.278f,2.172f,26.88f),
            new Vector3(38.75f,-7.8f,-5.3f)};
        /// <summary>
        /// Yaw of each trunk and root, in degrees. It is turned into radians with
        /// MathHelper.ToRadians when the trunks are built.
        /// </summary>
        List<float> lstTrunkRotation = new List<float>() {-60f,0f,0f,0f,30f,180f,-45f,0f,-90,0f,0f};

        /// <summary>
        /// Main-curve point number at which each trunk belongs. Multiplied by Details it gives the
        /// extended index the trunk is compared against, for example 578 * 20 = 11560.
        /// </summary>
        List<int> lstTrunkIndex = new List<int>() {578,445,529,388,641,919,1163,942,2187,1693,2649};
        List<int> lstEagleIndex = new List<int>();
        /// <summary>
        /// Only used as the divisor of pointsPerEagle in InitializeAssets. It must not be zero.
        /// </summary>
        int noOfEagles = 1000;
        List<int> lstIceSculPtureIndex = new List<int>();
        List<int> lstSkullPosition = new List<int>();
        List<int> lstIceStallensPosition = new List<int>();
        List<int> lstGandolaPoints = new List<int>();
        int currentSkullIndex;
        int currentIceStallenIndex;
        int currentGandolaIndex;
        int currentSnowOnRopeIndex;
        int skingSnowBallIndex;
        private event EventHandler VibrationChanged;
        /// <summary>
        /// The setter pushes the new value to the active pad at once, but only after LoadContent
        /// has hooked VibrationChanged. Before that, assignments only store the number.
        /// </summary>
        public float LeftVibration{get{return leftVibration;}set{leftVibration = value;
        if (VibrationChanged != null)Game2_VibrationChanged(null, EventArgs.Empty);}}
        /// <summary>
        /// Same as LeftVibration: pushes both motor values to the pad whenever the event has a
        /// subscriber.
        /// </summary>
        public float RightVibration { get { return rightVibration; } set { rightVibration = value; 
        if (VibrationChanged != null)Game2_VibrationChanged(null, EventArgs.Empty); } }
        public Game2()
        {
            // The GraphicsDeviceManager must be created in the constructor so the device exists
            // before Initialize and LoadContent run.
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // GamerServicesComponent pumps gamer services (avatars, guide) every frame. Avatar
            // drawing and the guide depend on it.
            Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Order matters. LoadEngine sets up ValdaLor and loads the fonts. LoadLevelManager
            // creates levelManager and the background texture. LoadMenu uses both.
            LoadEngine();
            LoadLevelManager();
            LoadMenu();
            // One device object per controller slot, so Update can point Engine.GamePadDevice at
            // whichever pad the player last used.
            gamePadDevice1 = new GamepadDevice(PlayerIndex.One);
            ValdaLor.Engine.GamePadDevice=gamePadDevice1;
            gamePadDevice2 = new GamepadDevice(PlayerIndex.Two);
            gamePadDevice3 = new GamepadDevice(PlayerIndex.Three);
            gamePadDevice4 = new GamepadDevice(PlayerIndex.Four);

            // Both coordinates are taken from the viewport width. On a 1280-wide screen the
            // loading text sits at (426, 320).
            loadingTextPos = new Vector2((ValdaLor.Engine.GraphicsDevice.Viewport.Width)/3, (ValdaLor.Engine.GraphicsDevice.Viewport.Width)/4);
            loadingTex = ValdaLor.Engine.Content.Load<Texture2D>("Content/loading8");
            rectangle = new Rectangle(0, 0, ValdaLor.Engine.GraphicsDevice.Viewport.Width, ValdaLor.Engine.GraphicsDevice.Viewport.Height);
            checkMessageTime = new CheckTime();
            checkVibrationTime = new CheckTime();
            checkPaticleTime = new CheckTime();
            checkDeathTime = new CheckTime();
            buttonTexture_A = ValdaLor.Engine.Content.Load<Texture2D>("Content/Buttons/A");
            buttonTexture_B = ValdaLor.Engine.Content.Load<Texture2D>("Content/Buttons/B");
            buttonTexture_X = ValdaLor.Engine.Content.Load<Texture2D>("Content/Buttons/X");
            buttonTexture_Y = ValdaLor.Engine.Content.Load<Texture2D>("Content/Buttons/Y");
            /*Audio Setting*/
            gameAudio = new Sound("GameAudio", Engine.BackgroundScreen);

            gameAudio.Name = "GameAudio";
            gameAudio.BackGroundSound = "BackgroundMusic/rcBG2";
            gameAudio.PlayBackgroundInLoop = true;
            gameAudio.PlaySimultaniously = true;
            gameAudio.IsDisposable = false;
            // The engine-wide sound object. Pause and back-to-menu code reaches it through
            // Engine.GameSound, and so do the menus (selection sound, settings) before the first ride.
            Engine.GameSound = gameAudio;
            // From here on, every LeftVibration or RightVibration assignment drives the pad
            // motors.
            this.VibrationChanged += new EventHandler(Game2_VibrationChanged);
        }
        void Game2_VibrationChanged(object sender, EventArgs e)
        {
            Engine.GamePadDevice.SetVibration(leftVibration, rightVibration);
        }
        /// <summary>
        /// Rumble fades out in steps. Each time the vibrationTime timer check passes, each motor
        /// drops by 0.02 while above its limit, and is then set to 0. Example: 0.3 with limit 0.1
        /// takes about ten steps to reach the limit and is then zeroed. Scenes 1–3 set the limits
        /// to 0 and the period to 0.05, so rumble there fades to zero faster.
        /// </summary>
        private void UpdateVibration()
        {
            if (checkVibrationTime.CheckTimeCounter(vibrationTime))
            {
                if (LeftVibration > this.leftVibrationLimit)
                {
                    LeftVibration -= .02f;
                }
                else LeftVibration = 0.0f;
                if (RightVibration > this.rightVibrationLimit)
                {
                    RightVibration -= .02f;
                }
                else RightVibration = 0.0f;
            }
        }

        /// <summary>
        /// Eagles attack the gondola rider in Scene 2. An eagle launches when the gondola curve is
        /// within 100 extended points of a precomputed eagle index. It flies to the hook, hits or
        /// is punched away, then flies off and becomes free again.
        /// </summary>
        private void CheckEagle()
        {
            for (int i = 0; i < lstEagleIndex.Count; i++)
            {
                // The window is taken in both directions, so an index can trigger a launch both
                // before and after the rider passes it. lockEagle keeps repeats from stacking.
                if (Math.Abs(lstEagleIndex[i] - gandolaCurve.CoasterParts[0].index) <= 100)
                {
                    foreach (Eagle eagle in lstEagles)
                    {
                        // lockEagle allows only one eagle in the air at a time. Without it, the
                        // foreach would launch every idle eagle on the same frame.
                        if (!eagle.isAttacking && !eagle.IsEvading && !lockEagle)
                        {
                            eagle.isAttacking = true;
                            // A random step of 0.2 to 0.6 units per frame, assuming
                            // GetRandomInt(2,6) returns values from 2 to 6.
                            eagle.speed = RandomVarClass.GetRandomInt(2,6)*0.1f;
                            eagle.body.EulerRotation = Vector3.Zero;
                            gameAudio.SoundName = "eagle";
                            gameAudio.PlaySound();
                            lockEagle = true;
                            // The eagle starts 25 units along +X from the rider, with a random
                            // height offset of about ±10.
                            eagle.body.Position = RollerCoaster.CurrentPosition + new Vector3(25f, RandomVarClass.GetRandomInt(-10,10), 0f);
                        }
                    }
                }
            }

            foreach (Eagle eagle in lstEagles)
            {
                if (eagle.isAttacking)
                {
                    // The target is re-read every frame, so the eagle homes in on the moving hook,
                    // aiming 2 units below it.
                    eagle.MoveToPosition = hook.Position + new Vector3(0f, -2f, 0f);
                    // Keeps stepping until within 1 unit. The step length is speed, so a speed
                    // above 2 could step past the 1-unit radius and oscillate.
                    if (Vector3.Distance(eagle.body.Position, eagle.MoveToPosition) >= 1f)
                    {
                        eagle.body.Position += Vector3.Normalize(eagle.MoveToPosition - eagle.body.Position) * eagle.speed;
                    }
                    else
                    {
                        lockEagle = false;
                        eagle.isAttacking = false;
                        eagle.IsEvading = true;
                        // After contact the eagle retreats to a point 20 units back along -X and
                        // 10 units up from the rider's current track point.
                        eagle.MoveToPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.index] - new Vector3(20f, -10f, 0f);
                        // Damage table. With LanvaVik, a punch costs nothing and knocks the eagle
                        // 18 units below the track. Without a punch it costs 2. Without LanvaVik,
                        // a punch costs 2 and no punch costs 5.
                        if (player.HasLanvaVik)
                        {
                            if (player.isAttacking)
                            {
                                eagle.MoveToPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.index] - new Vector3(0f, 18f, 0f);
                                gameAudio.SoundName = "kick1";
                                gameAudio.PlaySound();
                            }
                            else player.health -= 2f;
                        }
                        else
                        {
                            if (player.isAttacking)
                            {
                                player.health -= 2f;
                            }
                            else
                                player.health -= 5f;
                        }
                        // A speed of 0.05 also acts as the mark of a retreating eagle: the evading
                        // branch spins it only while speed is at or below 0.05.
                        eagle.speed = 0.05f;
                        player.isHitwithObject = true;
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        // Picks one of the feather textures loaded in InitializeAssets. The list
                        // must hold at least one texture.
                        eagleFeather.Texture = eagleFeatherText[RandomVarClass.GetRandomInt(0, eagleFeatherText.Count - 1)];
                        int numOfParticles = RandomVarClass.GetRandomInt(5, 15);
                        for (int i = 0; i < numOfParticles; i++)
                        {
                            eagleFeather.AddParticle(eagle.body.Position, Vector3.Zero);
                        }

                    }
                }
                // Not an else. An eagle that switched to evading above starts moving away in the
                // same frame.
                if (eagle.IsEvading)
                {

                    if (Vector3.Distance(eagle.body.Position, eagle.MoveToPosition) >= 1f)
                    {
                        eagle.body.Position += Vector3.Normalize(eagle.MoveToPosition - eagle.body.Position) * eagle.speed;
                        // Only retreating eagles (speed 0.05) tumble. A fresh attacker has its
                        // rotation reset at launch.
                        if (eagle.speed <= 0.05f)
                        {
                            eagle.body.EulerRotation += new Vector3(0f, 0f, 0.05f);

                        }
                    }
                    else
                    {
                        // Clearing IsEvading makes the eagle available for the next launch in the
                        // first loop.
                        eagle.IsEvading = false;
                    }
                }

            }
        }
        /// <summary>
        /// Registers camera, keyboard, pad and fonts as engine services. Other engine components
        /// look them up by type, so each service type may be added only once.
        /// </summary>
        private void LoadEngine()
        {
            // Here is All SetUP Required for Engine
            ValdaLor.Engine.SetupEngine(graphics);

            camera = new Camera(new Vector3(-20, 40, 40), new Vector3(0, 0, 0));
            Engine.Services.AddService(typeof(Camera), camera);
            keyboardDevice = new KeyboardDevice();
            Engine.Services.AddService(typeof(KeyboardDevice), keyboardDevice);
            // This first device is replaced by gamePadDevice1 in LoadContent. Both are for
            // PlayerIndex.One.
            gamePadDevice = new GamepadDevice(PlayerIndex.One);
            Engine.Services.AddService(typeof(GamepadDevice), gamePadDevice);
            ValdaLor.Engine.GamePadDevice = gamePadDevice;
            menuFont = Engine.Content.Load<SpriteFont>("Content/Fonts/MenuFont");
            screenFont = Engine.Content.Load<SpriteFont>("Content/Fonts/ScreenFont");
            fpsFont = Engine.Content.Load<SpriteFont>("Content/Fonts/FPSFont");
            helpWindowFont = Engine.Content.Load<SpriteFont>("Content/Fonts/helpWindowFont");
            //Add SpriteFont to FontManager to reference it in
            //its string name elsewhere in the program.
            fntMgr = new FontManager(ref menuFont);
            Engine.Services.AddService(typeof(FontManager), fntMgr);

            fntMgr.Add("ScreenFont", ref screenFont);
            fntMgr.Add("FPSFont", ref fpsFont);

            device = graphics.GraphicsDevice;
            // A BasicEffect bound to the graphics device, for simple untextured drawing.
            basicEffect = new BasicEffect(device, null);
            transitionTexture = Engine.Content.Load<Texture2D>("Content/Textures/Transition");
            lanvaVikTex = Engine.Content.Load<Texture2D>("Content/LanvaVik/lanvaVikDenali");
        }

        /// <summary>
        /// Creates the single level and the global "score" entry. The level's slot 1 later holds
        /// whichever screen is current: intro, main scene or a side scene.
        /// </summary>
        private void LoadLevelManager()
        {
            levelManager = new LevelManager(this);
            /* Here we'll initialize some game variables and components */
            GlobalVariablePool.Add<int>("score", 0);
            level1 = new Level("level1", 1, Vector3.Zero);
            levelManager.AddLevel(level1);
            backGroundTexture = ValdaLor.Engine.Content.Load<Texture2D>("Content/Textures/background");
            controlBackground = ValdaLor.Engine.Content.Load<Texture2D>("Content/Buttons/ControllerHelp");
        }

        /// <summary>
        /// Builds the menu screens. MenuScreens is indexed by order of creation, so the indices
        /// used below (0 main, 2 options, 3 credits, 4/9/11 how-to-play pages, 5 controls, 6 pause,
        /// 7 settings, 10 start) depend on the order of these calls.
        /// </summary>
        private void LoadMenu()
        {
            levelManager.AddMenuSystem(ref backGroundTexture);

            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Main Menu", true, true, "Select", Color.DarkGray, backGroundTexture);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Play Game", true, true, "Select", Color.DarkGray, backGroundTexture);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Options", true, true, "Continue", Color.DarkGray, backGroundTexture);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Credits", false, true, "Continue", Color.DarkGray, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "How To Play", true, true, "Next", Color.DarkGray, backGroundTexture,true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "??", false, true, "Continue", Color.DarkGray, controlBackground,true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "?", true, false, "Continue", Color.DarkGray, backGroundTexture);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "??", false, true, "Continue",Color.DarkGray, backGroundTexture);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "???", false, false, "", Color.DarkGray, backGroundTexture);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "How To Play", true, true, "Next", Color.DarkGray, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Matterhorn Ride", false, false, "", Color.DarkGray, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "How To Play", false, true, "", Color.DarkGray, backGroundTexture, true);
            // Only the first ten screens get the shared list-menu layout, and static pages are
            // skipped. Screens 10 and 11 keep their defaults.
            for (int i = 0; i < 10; i++)
            {
                if (!levelManager.MenuSystem.MenuScreens[i].isStaticPage)
                {
                    levelManager.MenuSystem.MenuScreens[i].BaseColor = Color.Black;
                    levelManager.MenuSystem.MenuScreens[i].SelectedColor = Color.AliceBlue;
                    levelManager.MenuSystem.MenuScreens[i].verticalOffsetValue = 40;
                    levelManager.MenuSystem.MenuScreens[i].verticalPosition = 200;
                    levelManager.MenuSystem.MenuScreens[i].horizontalPosition = 130;
                    levelManager.MenuSystem.MenuScreens[i].horiZontalOffsetValue = 1000;
                }
            }
            // Credits screen which gives info of game designer and developers
            levelManager.MenuSystem.MenuScreens[3].BodyText = "Designed by:" + Environment.NewLine + 
                " Jordan Example" + Environment.NewLine +"Developed by:" + Environment.NewLine +
                " Casey Sample" + Environment.NewLine +" Robin & Taylor" + Environment.NewLine +
                " Morgan Demo" + Environment.NewLine + "Artwork by:" + Environment.NewLine + 
                " Avery Placeholder";
            //How To Play page 1
            levelManager.MenuSystem.MenuScreens[4].ScaleFont = 0.8f;
            levelManager.MenuSystem.MenuScreens[4].BaseColor = Color.White;
            levelManager.MenuSystem.MenuScreens[4].BodyText = "Merry, Inc. is a fun-filled platformer game" + Environment.NewLine
                + "which tests general knowledge with strategic" + Environment.NewLine + "thinking. McFishy Corp is trying to takeover"
                + Environment.NewLine + "Merry, Inc. You need to get it back." + Environment.NewLine + Environment.NewLine +
                "You are competing against the representative" + Environment.NewLine + "of McFishy Corp for the ownership.";
            // The how-to-play pages chain 4 → 9 → 11 through NextScreen.
            levelManager.MenuSystem.MenuScreens[4].NextScreen = levelManager.MenuSystem.MenuScreens[9];
            //How To Play page 2
            levelManager.MenuSystem.MenuScreens[9].ScaleFont = 0.8f;
            levelManager.MenuSystem.MenuScreens[9].BaseColor = Color.White;
            levelManager.MenuSystem.MenuScreens[9].BodyText = "As the game progresses gold coins will be" + Environment.NewLine + "awarded. Use gold coins to buy Xmas tree" 
                + Environment.NewLine + "branches. When you buy the tree branches," + Environment.NewLine + 
                "the Xmas tree grows." + Environment.NewLine + Environment.NewLine + 
                "Once the tree is ready to be picked, be " + Environment.NewLine + "the first to reach the tree to get bonus.";
            levelManager.MenuSystem.MenuScreens[9].NextScreen = levelManager.MenuSystem.MenuScreens[11];
            //How To Play page 3
            levelManager.MenuSystem.MenuScreens[11].ScaleFont = 0.8f;
            levelManager.MenuSystem.MenuScreens[11].BaseColor = Color.White;
            levelManager.MenuSystem.MenuScreens[11].BodyText = "Once the level is finished, total money " + Environment.NewLine + "decides the ownership of the Merry, Inc."
                + Environment.NewLine + Environment.NewLine + "Don't be discouraged even when you lose one" + Environment.NewLine + "level. You can compete and take the ownership"
                + Environment.NewLine + "in subsequent levels. Enjoy 7 levels of "
                + Environment.NewLine + "original gameplay. Have Merry!";
            // The start screen leads into the main menu.
            levelManager.MenuSystem.MenuScreens[10].NextScreen=levelManager.MenuSystem.MenuScreens[0];
            //MainMenu
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Play Game", null, MenuState.NewGame, StateOfGame.Loading);
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Options", levelManager.MenuSystem.MenuScreens[2]);
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Credits", levelManager.MenuSystem.MenuScreens[3]);
            // Options MenuScreen items
            #region Options Screen Items
            levelManager.MenuSystem.MenuScreens[2].AddMenuItem("How to Play",levelManager.MenuSystem.MenuScreens[4]);
            levelManager.MenuSystem.MenuScreens[2].AddMenuItem("Controls",levelManager.MenuSystem.MenuScreens[5]);
            levelManager.MenuSystem.MenuScreens[2].AddMenuItem("Settings", levelManager.MenuSystem.MenuScreens[7]);
            #endregion
            //GamePause Screen
            levelManager.MenuSystem.MenuScreens[6].AddMenuItem("Resume", null, MenuState.GameSelected, StateOfGame.Paused);
            levelManager.MenuSystem.MenuScreens[6].AddMenuItem("Options", levelManager.MenuSystem.MenuScreens[2],MenuState.Options,StateOfGame.Paused);
            levelManager.MenuSystem.MenuScreens[6].AddMenuItem("Back To Menu", levelManager.MenuSystem.MenuScreens[0],MenuState.BackToMenu,StateOfGame.MainMenu);

            // Settings Screen
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("BackGround Music", levelManager.MenuSystem.MenuScreens[7], MenuState.BackGroundMusicOnOff);
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("BackGround Volume",levelManager.MenuSystem.MenuScreens[7],MenuState.BackGroundMusicVolume);
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("AudioEffect Sound", levelManager.MenuSystem.MenuScreens[7],MenuState.AudioEffectOnOff);
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("AudioEffect Volume", levelManager.MenuSystem.MenuScreens[7],MenuState.AudioEffectVolume);
            /*Options Menu BackGround Music Item with OnOff*/
            levelManager.MenuSystem.MenuScreens[7].itemList[0].AddComboItems();
            levelManager.MenuSystem.MenuScreens[7].itemList[0].ComboItem.AddMenuItem("ON", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[0].ComboItem.AddMenuItem("OFF", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[1].AddComboItems();// BackGround volume controller
            levelManager.MenuSystem.MenuScreens[7].itemList[1].ComboItem.AddMenuItem("<||||>", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[2].AddComboItems();
            levelManager.MenuSystem.MenuScreens[7].itemList[2].ComboItem.AddMenuItem("ON", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[2].ComboItem.AddMenuItem("OFF", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[3].AddComboItems();
            levelManager.MenuSystem.MenuScreens[7].itemList[3].ComboItem.AddMenuItem("<||||>",levelManager.MenuSystem.MenuScreens[7]);
            // The game opens on the start screen (10), which is woken here so it is active on the
            // first frame.
            levelManager.MenuSystem.ActiveScreen = levelManager.MenuSystem.MenuScreens[10];
            levelManager.MenuSystem.ActiveScreen.WakeUp();
            //Set the Pause Screen
            levelManager.MenuSystem.PauseScreen = levelManager.MenuSystem.MenuScreens[6];
            levelManager.MenuSystem.StartScreen = levelManager.MenuSystem.MenuScreens[10];
            levelManager.MenuSystem.SelectionSound = "selection";
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }
        /// <summary>
        /// Falling-tree hazard on the main coaster. Each trunk goes idle → falling (isActive) →
        /// knocked away (isHited) → hidden. Only trunks flagged isFixed ever fall; the others stay
        /// as scenery.
        /// </summary>
        private void CheckTrunkHit()
        {
            for (int i = 0; i < lstTrunks.Count; i++)
            {
                // isFixed is random per ride. GetRandomInt(0, 11) < 7 makes it false, so roughly a
                // third of the trunks fall.
                if (lstTrunks[i].isFixed && !lstTrunks[i].isActive && !lstTrunks[i].isHited && lstTrunks[i].Trunk.Visible)
                {
                    // Triggers when the trunk's index is within 300 extended points ahead. The
                    // difference is also negative once the rider has passed it, so a passed trunk
                    // still triggers if it has not fallen yet.
                    if (lstTrunks[i].firstPositionIndex - RollerCoaster.CurrentCoasterPart.index <= 300)
                    {
                        lstTrunks[i].isActive = true;
                        gameAudio.SoundName = "treefall";
                        gameAudio.PlaySound();
                        // The punch hint is shown only for the first falling tree of a ride.
                        // treeCountforHelpWindow is reset at the start of each ride.
                        if (!helpWindow.DisplayHelpWindow && treeCountforHelpWindow < 1)
                        {
                            helpWindow.SetParameters("Press (A) to Punch", helpWindowPosition, Color.White, Color.White);
                            helpWindow.DisplayHelpWindow = true;
                            treeCountforHelpWindow++;
                        }
                        // The hint closes once checkMessageTime reports two seconds.
                        if (helpWindow.DisplayHelpWindow && checkMessageTime.CheckTimeCounter(2))
                        {
                            helpWindow.DisplayHelpWindow = false;
                        }
                    }
                }
                else if (lstTrunks[i].isActive && !lstTrunks[i].isHited)
                {
                    // The trunk tips about Z until it reaches -90°. Its fall speed grows by 0.001
                    // rad per frame, starting from 0.005.
                    if (lstTrunks[i].Trunk.EulerRotation.Z >= MathHelper.ToRadians(-90))
                    {
                        lstTrunks[i].Trunk.EulerRotation -= new Vector3(0f, 0f, lstTrunks[i].speed);
                        lstTrunks[i].speed += 0.001f;
                    }
                    // A hit is the chair coming within 1 unit of the trunk's position.
                    if (Vector3.Distance(chair.Position, lstTrunks[i].Trunk.Position) <= 1)
                    {

                        lstTrunks[i].isActive = false;
                        lstTrunks[i].isHited = true;
                        player.isHitwithObject = true;
                        // Damage table. With LanvaVik, a punch costs nothing and no punch costs 2.
                        // Without LanvaVik, no punch costs 10 and a punch costs 2.
                        if (player.HasLanvaVik)
                        {
                            if (!player.isAttacking)
                                player.health -= 2f;
                        }
                        else
                        {
                            if (!player.isAttacking)
                                player.health -= 10f;
                            else player.health -= 2f;

                        }
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        // The knocked trunk flies to the track point 400 extended points ahead of
                        // the rider, raised 3 units with a random X jitter. This needs at least
                        // 400 points left on the main curve, or the index runs off the list.
                        lstTrunks[i].moveOutPosition = rollerCoaster.CoasterParts[0].extendedTrackPoints[rollerCoaster.CoasterParts[0].index + 400]
                            + new Vector3(RandomVarClass.GetRandomInt(-5, 5), 3f, 0);
                        for (int k = 0; k < 10; k++)
                        {
                            // The burst is placed 2 units from the chair toward the trunk's track
                            // point, at the trunk's height.
                            heading = Vector3.Normalize(rollerCoaster.CoasterParts[0].extendedTrackPoints[lstTrunks[i].firstPositionIndex] - chair.Position) * 2f;
                            Vector3 Position = chair.Position + heading;
                            Position = new Vector3(Position.X, lstTrunks[i].Trunk.Position.Y, Position.Z);
                            TrunkBlast.AddParticle(Position, Vector3.Zero);
                            TrunkBlast1.AddParticle(Position, Vector3.Zero);

                        }
                    }
                }
                else if (lstTrunks[i].isHited)
                {
                    if (Vector3.Distance(lstTrunks[i].Trunk.Position, lstTrunks[i].moveOutPosition) >= 1f)
                    {
                        // Moves 0.1 units per frame while tumbling, until within 1 unit of the
                        // fly-out point. Then the trunk is hidden until ResetMainScene shows it
                        // again.
                        lstTrunks[i].Trunk.Position += Vector3.Normalize(lstTrunks[i].moveOutPosition - lstTrunks[i].Trunk.Position) * 0.1f;
                        lstTrunks[i].Trunk.EulerRotation += new Vector3(0.1f, 0f, 0.05f);
                    }
                    else
                    {
                        lstTrunks[i].isActive = false;
                        lstTrunks[i].isHited = false;
                        lstTrunks[i].Trunk.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// True when the pad reports any button, stick, trigger or d-pad input. Update uses this to
        /// decide which controller the player is holding.
        /// </summary>
        bool IsControllerActive(GamePadState gamePadState)
        {
            if (gamePadState.IsConnected &&
                gamePadState.Buttons.A == ButtonState.Pressed ||
                gamePadState.Buttons.B == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                gamePadState.Buttons.X == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                gamePadState.Buttons.Y == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                gamePadState.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                gamePadState.Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                gamePadState.DPad.Down == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                gamePadState.DPad.Up == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                gamePadState.DPad.Left == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                gamePadState.DPad.Right == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                gamePadState.ThumbSticks.Left != Vector2.Zero ||
                gamePadState.ThumbSticks.Right != Vector2.Zero ||
                gamePadState.Triggers.Left > 0||
                gamePadState.Triggers.Right > 0 ||
                gamePadState.Buttons.RightShoulder == Microsoft.Xna.Framework.Input.ButtonState.Pressed||
                gamePadState.Buttons.LeftShoulder == Microsoft.Xna.Framework.Input.ButtonState.Pressed||
                gamePadState.Buttons.RightStick == Microsoft.Xna.Framework.Input.ButtonState.Pressed||
                gamePadState.Buttons.LeftStick == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// While paused the engine does not poll the pad, so it is polled here to notice
        /// reconnection and input.
        /// </summary>
        public void CheckPauseConditions()
        {
            if (Engine.IsPaused && Engine.GamePadDevice != null)
                Engine.GamePadDevice.Update();

            if (Engine.StateOfGame == StateOfGame.Game)
                CheckControllerConnected();
        }
        /// <summary>
        /// Losing the active controller during play pauses the game. Reconnecting it ends that
        /// pause only if the pause came from the disconnect, so a user pause is not cancelled.
        /// </summary>
        private void CheckControllerConnected()
        {
            if (Engine.GamePadDevice != null && !Engine.GamePadDevice.IsConnected)
            {
                BeginPause(false);
                pausedForConnectionLost = true;
            }
            else if (Engine.IsPaused && pausedForConnectionLost)
            {
                EndPause();
                pausedForConnectionLost = false;
            }
        }
        /// <summary>
        /// UserInitiated false marks the pause as forced, for example by a lost controller. Music
        /// is paused with the game.
        /// </summary>
        public void BeginPause(bool UserInitiated)
        {
            MediaPlayer.Pause();
            Engine.IsPaused = true;
            pausedForGuide = !UserInitiated;
        }
        public void EndPause()
        {
            MediaPlayer.Resume();
            pausedForGuide = false;
            Engine.IsPaused = false;
        }
        

        /// <summary>
        /// Only declared here. No code in this file reads it.
        /// </summary>
        int j = 1;
        Vector2 helpWindowPosition = new Vector2(2, 260);
        GamePadState gamePadState;
        bool gameHasControl;
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // The engine's BackToMenu trigger state ends the whole program, not just the ride.
            if (Engine.TriggerState == TriggerStates.BackToMenu)
                this.Exit();
            // Y on the keyboard or pad toggles LanvaVik at any time, including outside the offer
            // screen.
            if (player != null && (keyboardDevice.WasKeyReleased(Keys.Y)||Engine.GamePadDevice.WasButtonReleased(Buttons.Y)))
            {
                player.HasLanvaVik = !player.HasLanvaVik;
            }
            
            #region Changing Controllers
            // Each frame, the active device becomes the last of the four pads (in index order)
            // that shows input. Guitar-type controllers are ignored. LockGamePaddevice freezes the
            // choice.
            if (!Engine.LockGamePaddevice)
            {
                for (int k = 0; k < 4; k++)
                {
                    gamePadState = GamePad.GetState((PlayerIndex)k);

                    if (IsControllerActive(gamePadState) &&
                        GamePad.GetCapabilities((PlayerIndex)k).GamePadType != GamePadType.Guitar &&
                        GamePad.GetCapabilities((PlayerIndex)k).GamePadType != GamePadType.AlternateGuitar)
                    {
                        switch (k)
                        {
                            case 0:
                                Engine.GamePadDevice = gamePadDevice1;
                                break;
                            case 1:
                                Engine.GamePadDevice = gamePadDevice2;
                                break;
                            case 2:
                                Engine.GamePadDevice = gamePadDevice3;
                                break;
                            case 3:
                                Engine.GamePadDevice = gamePadDevice4;
                                break;
                        }
                    }
                }
            }
            #endregion
            // Runs after the pad switch, so the connection check sees the newly chosen device.
            CheckPauseConditions();
            if (Engine.IsPaused)
            {
                if (Engine.GamePadDevice != null)
                {
                    // Both calls are made so the motors stop even if one of them does not reset
                    // the stored levels.
                    Engine.GamePadDevice.StopVibration();
                    Engine.GamePadDevice.SetVibration(0f, 0f);
                }
            }
            // IsActive is false while the game window is not focused or the guide is open. In that
            // case sound is paused and rumble stopped, in the else branch.
            if (IsActive)
            {
                #region Play Music
                // Background music starts once the game gets control of the media player back, for
                // example after the user's own music stops. gameHasControl then follows
                // MediaPlayer each frame, so playback restarts after the next loss of control.
                if (Engine.GameSound != null && !gameHasControl && MediaPlayer.GameHasControl)
                {
                    // start the song playback.  Note you need a reference to the Song here!!
                    MediaPlayer.Play(Engine.GameSound.mBackgroundMusic);
                    gameHasControl = true;
                }
                gameHasControl = MediaPlayer.GameHasControl;
                
                // Resumes music paused by the guide or by focus loss, but not while the game
                // itself is paused.
                if (Engine.StateOfGame != StateOfGame.Paused && MediaPlayer.State == MediaState.Paused)
                    MediaPlayer.Resume();

                #endregion
                if (Engine.StateOfGame == StateOfGame.Game)
                {
                    // Entered when there is no current scene yet, or while a transition runs. The
                    // fade is driven only in the latter case.
                    if (!(CurrentScene != null && gameState != GamePlayState.Transition))
                    {
                        if (gameState == GamePlayState.Transition)
                        {
                            isDrawTrasitionTexture = true;
                            if (!highestReached)
                            {
                                // The overlay alpha rises 0.01 per frame to 1.5, then falls back
                                // to 0. Color clamps alpha at 1, so the screen stays fully covered
                                // for about 50 frames on each side of the peak. That is when
                                // ShowTransition swaps scenes.
                                transitionAlpha += .01f;
                                bgcolor = new Color(new Vector4(1, 1, 1, transitionAlpha));
                                if (transitionAlpha >= 1.5f)
                                {
                                    highestReached = true;
                                }
                            }
                            else
                            {
                                transitionAlpha -= .01f;
                                bgcolor = new Color(new Vector4(1, 1, 1, transitionAlpha));
                                if (transitionAlpha <= 0f)
                                {
                                    highestReached = false;
                                    isTransition = false;
                                    // The fade is over and play resumes in whatever scene
                                    // ShowTransition selected.
                                    gameState = GamePlayState.Run;
                                }
                            }
                        }
                    }
                    else
                    {
                        isDrawTrasitionTexture = false;
                    }
                    // Slot 1 of the level becomes visible once the player starts from the menu.
                    // Assets are loaded lazily at that point.
                    if (level1.Initialized && level1[1].Visible)
                    {
                        // Assets load on a worker thread while Draw shows the loading screen.
                        // isLoadingContent stops Engine.Update and Engine.Draw so the engine does not
                        // touch half-built objects. loaded is set at the end of InitializeAssets,
                        // so this runs once per process.
                        if (loadingContentThread == null && !loaded)
                        {
                            isLoadingContent = true;
                            this.loadingContentThread = new Thread(() =>
                            {
                                // SetProcessorAffinity exists only on Xbox 360. It pins the loader
                                // to hardware thread 5, away from the main game thread.
                                this.loadingContentThread.SetProcessorAffinity(new int[] { 5 });
                                // Stops the loader if the game exits mid-load. The handler is
                                // added on the worker thread before loading starts.
                                this.Exiting += (d, e) =>
                                {
                                    if (this.loadingContentThread != null)
                                    {
                                        this.loadingContentThread.Abort();
                                    }
                                };
                                InitializeAssets();
                                // Clearing the flag re-enables engine update and draw. loaded, set
                                // inside InitializeAssets, lets the next frame start the intro.
                                isLoadingContent = false;
                                this.loadingContentThread = null;
                            });
                            threadMessage = "Loading ....";
                            this.loadingContentThread.Priority = ThreadPriority.Highest;
                            this.loadingContentThread.Start();
                        }
                        // This runs again every time a new ride starts from the menu, because
                        // loaded stays true. level1.Initialized is cleared at the end so this
                        // block runs only once per start.
                        if (loaded)
                        {
                            gameAudio.Play(Music.Background);
                            gameState = GamePlayState.IntroScreen;
                            ResetMainScene();
                            CurrentScene = mainScene;
                            // One coaster update places the chair and camera at the track start
                            // before the intro is shown.
                            rollerCoaster.Update();
                            chair.Position = RollerCoaster.CurrentPosition;
                            chair.EulerRotation = RollerCoaster.CurrentRotation;
                            camera.Position = RollerCoaster.CurrentCameraPosition;
                            camera.LookAt = RollerCoaster.CurrentCameraLookAt;
                            snowBallCountforHelpWindow = 0;
                            treeCountforHelpWindow = 0;
                            level1.Initialized = false;
                            SetParametersForAvatarDraw();
                            // The avatar starts at the left of the intro screen. Walking right to
                            // X = 7 moves on to the LanvaVik offer.
                            player.Position = new Vector3(-9, -7, 0);
                        }
                    }
                    switch (gameState)
                    {
                        case GamePlayState.End:
                            // End screen: the avatar walks left at 0.1 per frame until X = -9,
                            // then turns toward the camera (rotOffset 1.57 rad) and bows, or plays
                            // a death animation if health ran out.
                            if (player.Position.X >= -9f)
                            {
                                player.Position.X -= 0.1f;
                                player.PlayerAvatar.CurrentAnimationType = AnimationType.Walk;
                                rotOffset = 0f;
                            }
                            else
                            {
                                if (player.health <= 0f)
                                    player.PlayerAvatar.CurrentAnimationType = AnimationType.Death_1;
                                else player.PlayerAvatar.CurrentAnimationType = AnimationType.Bow;
                                rotOffset = 1.57f;
                                // The message box must grow to scale 0.2, at 0.01 per frame,
                                // before Enter is accepted. This keeps a held button from skipping
                                // the screen.
                                if (scale >= 0.2f)
                                {
                                    if (Engine.TriggerState == TriggerStates.Enter)
                                    {
                                        // LevelThresholdReached hands control back to the level
                                        // manager, ending the ride.
                                        level1.LevelThresholdReached = true;
                                        gameState = GamePlayState.None;
                                    }
                                }
                                else scale += 0.01f;

                            }
                            player.PlayerAvatar.world = Matrix.CreateRotationX(0) *
                           Matrix.CreateRotationY(1.57f + rotOffset) *
                           Matrix.CreateRotationZ(0) * Matrix.CreateScale(4) * Matrix.CreateTranslation(player.Position);
                            player.PlayerAvatar.Update();
                            break;
                        case GamePlayState.IntroScreen:
                            player.PlayerAvatar.world = Matrix.CreateRotationX(0) *
                            Matrix.CreateRotationY(-1f) *
                            Matrix.CreateRotationZ(0) * Matrix.CreateScale(4) * Matrix.CreateTranslation(player.Position);
                            // Holding right walks the avatar 0.1 per frame. At X ≥ 7, about 160
                            // frames from X = -9, the offer screen is shown. Releasing the stick
                            // plays the Death_3 animation as an idle pose.
                            if (Engine.GamePadDevice.IsButtonDown(Buttons.DPadRight) || Engine.GamePadDevice.IsButtonDown(Buttons.LeftThumbstickRight))
                            {
                                player.Position.X += 0.1f;
                                if (player.Position.X >= 7f)
                                {
                                    gameState = GamePlayState.AskForLanvaVik;
                                }
                                player.PlayerAvatar.CurrentAnimationType = AnimationType.Walk;

                            }
                            else
                            {
                                player.PlayerAvatar.CurrentAnimationType = AnimationType.Death_3;
                            }
                            player.PlayerAvatar.Update();
                            break;
                        case GamePlayState.Run:
                            UpDateScene();
                            // Keyboard A jumps back to the offer screen in the middle of a ride.
                            if (keyboardDevice.WasKeyReleased(Keys.A))
                            {
                                gameState = GamePlayState.AskForLanvaVik;
                            }
                            break;
                        case GamePlayState.Transition:
                            ShowTransition();
                            break;
                        case GamePlayState.AskForLanvaVik:
                            SetParametersForAvatarDraw();
                            player.PlayerAvatar.CurrentAnimationType = AnimationType.Turn;
                            player.PlayerAvatar.Update();
                            // Offer sequence. The girl's message scales from 0 to just over 1 in
                            // steps of 0.02 (about 51 frames), then the answer buttons from -0.1
                            // to just over 1 (about 56 frames). Only then does the answer input
                            // count.
                            switch (interaction)
                            {
                                case Interaction.Start:
                                    girlMessageScale = 0;
                                    answerButtonsScale = -.1f;
                                    interaction = Interaction.GirlTurn;
                                    break;
                                case Interaction.GirlTurn:
                                    if (girlMessageScale <= 1)
                                        girlMessageScale += 0.02f;
                                    else interaction = Interaction.AvatarTurn;
                                    break;
                                case Interaction.AvatarTurn:
                                    if (answerButtonsScale <= 1)
                                        answerButtonsScale += 0.02f;
                                    else interaction = Interaction.Ready;
                                    break;
                                case Interaction.Ready:
                                    if (AskForLanvaVik())
                                    {
                                        // Accepting or refusing swaps the intro screen for the
                                        // main coaster scene in level slot 1.
                                        level1[1] = mainScene.Screen;
                                        player.PlayerAvatar.CurrentAnimationType = AnimationType.Celebrate;
                                        interaction = Interaction.Start;
                                    }
                                    break;
                            }
                            break;
                        case GamePlayState.Scripting:

                            break;
                    }
                }
                else
                {
                    if (Engine.StateOfGame == StateOfGame.Paused)
                        Engine.GamePadDevice.SetVibration(0, 0);
                }
                // Back-to-menu from the pause screen. Puts everything back to its pre-ride state:
                // intro screen in slot 1, main coaster at index 0, full health, rumble and sounds
                // off, timers cleared. The next "Play Game" then reruns the loaded branch above.
                if (LevelManager.IsBacktoMenuCalled)
                {
                    CurrentScene.Screen.Visible = false;
                    level1[1] = introScreen;
                    introScreen.Visible = false;
                    LevelManager.IsBacktoMenuCalled = false;
                    camera.Position = new Vector3(0f, 0f, 30f);
                    camera.LookAt = new Vector3(0, 0, 0);
                    CurrentScene = mainScene;
                    gameState = GamePlayState.None;
                    RollerCoaster.CurrentCoasterPart = rollerCoaster.CoasterParts[0];
                    RollerCoaster.CurrentCoasterPart.index = 0;
                    player.AssignParent(mainScene.Screen);
                    player.scene = mainScene;
                    helpWindow.Visible = false;
                    helpWindow.Reset();
                    leftVibrationLimit = 0.1f;
                    rightVibrationLimit = 0.1f;
                    player.health = 100f;
                    ValdaLor.Engine.GameSound.StopBackground();
                    SetParametersForAvatarDraw();
                    snowBallCountforHelpWindow = 0;
                    treeCountforHelpWindow = 0;
                    Engine.GamePadDevice.SetVibration(0f, 0f);
                    Engine.GameSound.StopSound();
                    checkMessageTime.Reset();
                    checkPaticleTime.Reset();
                    checkVibrationTime.Reset();
                    checkDeathTime.Reset();
                }
                // The engine is not updated while the loader thread is building objects it would
                // otherwise walk.
                if (!isLoadingContent)
                    Engine.Update(gameTime);
            }
            else
            {
                if (MediaPlayer.State == MediaState.Playing)
                {
                    MediaPlayer.Pause();
                    gameAudio.PauseSound();
                }
                Engine.GamePadDevice.SetVibration(0, 0);
            }
            base.Update(gameTime);

            /* In here is a perfect place to call any updating your
             * Components you want, but cant fit in the Update function itself. */
            if (Engine.StateOfGame == StateOfGame.Game && loaded && player.PlayerAvatar.avatarDescription == null)
            {
                player.PlayerAvatar.PlayerIndex = Engine.GamePadDevice.PlayerIndex;
                player.PlayerAvatar.Update();
            }
        }

        /// <summary>
        /// Frames the 2D avatar screens: camera 20 units out looking at the origin, avatar at (-9,
        /// -7, 0). It is scaled 4 on the intro and 5.5 on the offer screen.
        /// </summary>
        private void SetParametersForAvatarDraw()
        {
            camera.Position = new Vector3(0f, 0f, 20f);
            camera.LookAt = Vector3.Zero;
            if (gameState == GamePlayState.IntroScreen)
                player.PlayerAvatar.world = Matrix.CreateRotationX(0) *
                Matrix.CreateRotationY(-1.57f - 0f) *
                Matrix.CreateRotationZ(0) * Matrix.CreateScale(4) * Matrix.CreateTranslation(camera.LookAt - new Vector3(9, 7, 0));
            else if (gameState == GamePlayState.AskForLanvaVik)
                player.PlayerAvatar.world = Matrix.CreateRotationX(0) *
                Matrix.CreateRotationY(-1.57f - 0f) *
                Matrix.CreateRotationZ(0) * Matrix.CreateScale(5.5f) * Matrix.CreateTranslation(camera.LookAt - new Vector3(9, 7, 0));
            player.PlayerAvatar.CurrentAnimationType = AnimationType.Idle;
            player.PlayerAvatar.Update();
        }
        Texture2D ColorMapTex1;
        Texture2D AlfaMapTex1;
        Texture2D ColorMapTex2;
        Texture2D AlfaMapTex2;
        Texture2D lanvaVikWindowTex;
        Effect AlfaEffect1;
        Effect AlfaEffect2;
        /// <summary>
        /// Runs on the loader thread. Builds every scene, curve, hazard list and particle system,
        /// then sets loaded. It assumes it runs only once, because it multiplies lstSnowPoints in
        /// place and appends to the hazard lists.
        /// </summary>
        private void InitializeAssets()
        {
            introBackgroundTex = Engine.Content.Load<Texture2D>("Content/Textures/intro_screen_v003");
            lanvavikBackgroundTex = Engine.Content.Load<Texture2D>("Content/Textures/selection_screen");
            girlAskTexture = Engine.Content.Load<Texture2D>("Content/Textures/GirlMessage");
            btnTexture = Engine.Content.Load<Texture2D>("Content/Textures/response");
            introTextTexture = Engine.Content.Load<Texture2D>("Content/Textures/matterhorn_text_v001");
            messageBoxTexture = Engine.Content.Load<Texture2D>("Content/Textures/messagebox");
            ArrowTexture = Engine.Content.Load<Texture2D>("Content/Textures/right_arrow");


            #region LanvaVikObject
            Model lanvavikModel = Engine.Content.Load<Model>("Content/LanvaVik/lanvavik2");
            lanvavikObject = new GameObject(ref lanvavikModel, new Vector3(0f, 0f, 0f), BoundingBoxTypes.None, Engine.BackgroundScreen);
            lanvavikObject.SetBoundaryPoints(minPos, maxPos);
            lanvavikObject.ComponentType = ComponentType.Animated;
            lanvavikObject.Scale = new Vector3(.4f);
            lanvavikObject.IsDisposable = false;
            lanvavikObject.Visible = false;
            #endregion

            // The main coaster scene has index 0. ShowTransition picks music by scene index.
            mainScene = new Scene(new GameScreen("MainScreen"));
            mainScene.index = 0;
            snowBlastParticle1 = new ParticleSystem("Particles/SnowBlastSettings1", mainScene.Screen);
            snowBlastParticle1.IsDisposable = false;
            snowBlastParticle2 = new ParticleSystem("Particles/SnowBlastSettings2", mainScene.Screen);
            snowBlastParticle2.IsDisposable = false;
            snowBlastParticle3 = new ParticleSystem("Particles/SnowBlastSettingsT2", mainScene.Screen);
            snowBlastParticle3.IsDisposable = false;
            TrunkBlast = new ParticleSystem("Particles/TrunkBlast1", mainScene.Screen);
            TrunkBlast.IsDisposable = false;
            TrunkBlast1 = new ParticleSystem("Particles/TrunkBlast2", mainScene.Screen);
            TrunkBlast1.IsDisposable = false;
            endBoardBlast = new ParticleSystem("Particles/EndBoardBlast", mainScene.Screen);
            endBoardBlast.IsDisposable = false;
            helpWindow = new HelpWindow("Content/Textures/messagebox", ref helpWindowFont, mainScene.Screen);
            helpWindow.Name = "SmallTrophyHelpWindow";
            helpWindow.TextYOffset = 45;
            helpWindow.TextXOffset = 50;
            helpWindow.WindowSize = new Rectangle(ValdaLor.Engine.SafeArea.X,
                  ValdaLor.Engine.SafeArea.Bottom - 150, 500, 150);
            helpWindow.IsDisposable = false;
            helpWindow.Dynamic = true;
            helpWindow.Speed = 30;

            /* Here is the rates per second to show the FrameRateCounter*/
            fps = new FrameRateCounter(mainScene.Screen);
            fps.IsDisposable = false;

            #region CHAIR

            Model chairModel = Engine.Content.Load<Model>("Content/Models/chair_v001");
            chair = new GameObject(ref chairModel, new Vector3(0, 5, 0),
                BoundingBoxTypes.None, mainScene.Screen);
            chair.SetBoundaryPoints(minPos, maxPos);
            chair.Scale = new Vector3(.6f);
            chair.ComponentType = ComponentType.Animated;
            chair.IsDisposable = false;
            #endregion
            rollerCoaster = new RollerCoaster();

            // The track shader needs the inverse camera world. It is taken once here from the
            // camera's position at load time.
            Matrix viewInverse = Matrix.Invert(camera.World);
            #region Load Tracks

            ColorMapTex1 = Engine.Content.Load<Texture2D>("Content/Tracks/poles1");
            AlfaMapTex1 = Engine.Content.Load<Texture2D>("Content/Tracks/poles1_alfa");
            AlfaEffect1 = Engine.Content.Load<Effect>("Content/Tracks/Shader");
            AlfaEffect1.Parameters["xLightDir"].SetValue(new Vector3(0, 1, 1));
            AlfaEffect1.Parameters["AmbientIntensity"].SetValue(0.8f);
            AlfaEffect1.Parameters["InverseWorld"].SetValue(viewInverse);
            AlfaEffect1.Parameters["Texture"].SetValue(ColorMapTex1);
            AlfaEffect1.Parameters["AlphaMap"].SetValue(AlfaMapTex1);
            ColorMapTex2 = Engine.Content.Load<Texture2D>("Content/Tracks/jn_tex");
            AlfaMapTex2 = Engine.Content.Load<Texture2D>("Content/Tracks/jn_tex_alfa");
            AlfaEffect2 = Engine.Content.Load<Effect>("Content/Tracks/Shader");
            AlfaEffect2.Parameters["xLightDir"].SetValue(new Vector3(0, 1, 1));
            AlfaEffect2.Parameters["AmbientIntensity"].SetValue(0.8f);
            AlfaEffect2.Parameters["InverseWorld"].SetValue(viewInverse);
            AlfaEffect2.Parameters["Texture"].SetValue(ColorMapTex2);
            AlfaEffect2.Parameters["AlphaMap"].SetValue(AlfaMapTex2);
            Vector3 pos = Vector3.Zero;
            // Loads only Track_1, but the loop keeps the numbered-file naming pattern.
            for (int k = 1; k <= 1; k++)
            {
                Model trac = Engine.Content.Load<Model>("Content/Tracks/Track_" + k + "_v016");
                GameObject track = new GameObject(ref trac, pos, BoundingBoxTypes.None, mainScene.Screen);
                track.SetBoundaryPoints(minPos, maxPos);
                track.ComponentType = ComponentType.Animated;
                track.BoundingBoxSize = new Vector3(200, 200, 200);
                // Material 0 of the track uses the pole textures and material 1 the junction
                // textures, both with alpha maps.
                track.ChangeEffectTo(AlfaEffect1, 0, 0, false);
                track.ChangeEffectTo(AlfaEffect2, 0, 1, false);
                // The track is large, so frustum culling is off to keep it from vanishing when its
                // box centre leaves the view.
                track.CheckFrustrum = false;
                track.IsDisposable = false;
                
            }
            
            #endregion
            Texture2D mountainTex = Engine.Content.Load<Texture2D>("Content/Mountains/mainmount");
            for (int i = 1; i < 2; i++)
            {
                Model mountainModel = Engine.Content.Load<Model>("Content/Mountains/mountain" + i + "_v001");
                mountain = new GameObject(ref mountainModel, Vector3.Zero, BoundingBoxTypes.Mesh, mainScene.Screen);
                mountain.SetBoundaryPoints(minPos, maxPos);
                mountain.ComponentType = ComponentType.Animated;
                mountain.IsDisposable = false;
                mountain.BoundingBoxSize = new Vector3(100, 100, 100);
            }
            Texture2D snowMountain = Engine.Content.Load<Texture2D>("Content/Mountains/ts_dn");
            for (int i = 0; i < 3; i++)
            {
                Model subMountainModel = Engine.Content.Load<Model>("Content/Mountains/sub_mountain" + (i + 1) + "_v003");
                sideMountains[i] = new GameObject(ref subMountainModel, Vector3.Zero, BoundingBoxTypes.Mesh, mainScene.Screen);
                sideMountains[i].SetBoundaryPoints(minPos, maxPos);
                sideMountains[i].ComponentType = ComponentType.Animated;
                sideMountains[i].IsDisposable = false;
                sideMountains[i].BoundingBoxSize = new Vector3(100, 100, 100);
            }

            Model sky = Engine.Content.Load<Model>("Content/SkyBox/skycube");
            Effect sky_effect = Engine.Content.Load<Effect>("Content/SkyBox/Skybox");
            TextureCube hena1 = Engine.Content.Load<TextureCube>("Content/SkyBox/sky_box_v003");

            skybox = new SkyBox(sky, sky_effect, hena1,
                new Vector3(0, -100, 0), mainScene.Screen);
            skybox.Size = 2048;
            skybox.IsDisposable = false;

            #region CHAIR CURVE
            // Part 0 is the main ride. Parts 1–3 are branches that start at junctions on it.
            rollerCoaster.AddCoasterPart("Content/Tracks1/MasterCurve.xml", mainScene.Screen);
            rollerCoaster.AddCoasterPart("Content/Tracks1/Junction1.xml", mainScene.Screen);
            rollerCoaster.AddCoasterPart("Content/Tracks1/Junction2.xml", mainScene.Screen);
            rollerCoaster.AddCoasterPart("Content/Tracks1/Junction4.xml", mainScene.Screen);
            // Each junction spans two main-curve points (220–228, 1119–1139, 1429–1449). The
            // branch is attached with its junction number.
            rollerCoaster.CoasterParts[0].AddJunctionPoint(rollerCoaster.CoasterParts[0].Points[220], rollerCoaster.CoasterParts[0].Points[228]);
            rollerCoaster.CoasterParts[0].AddCoasterPart(rollerCoaster.CoasterParts[1], 0);
            rollerCoaster.CoasterParts[0].AddJunctionPoint(rollerCoaster.CoasterParts[0].Points[1119], rollerCoaster.CoasterParts[0].Points[1139]);
            rollerCoaster.CoasterParts[0].AddCoasterPart(rollerCoaster.CoasterParts[2], 1);
            rollerCoaster.CoasterParts[0].AddJunctionPoint(rollerCoaster.CoasterParts[0].Points[1429], rollerCoaster.CoasterParts[0].Points[1449]);
            rollerCoaster.CoasterParts[0].AddCoasterPart(rollerCoaster.CoasterParts[3], 2);
            // Each branch's first point is set to the main curve's junction exit point, so the
            // rider continues without a jump.
            rollerCoaster.CoasterParts[1].Points[0] = rollerCoaster.CoasterParts[0].Points[228];
            rollerCoaster.CoasterParts[2].Points[0] = rollerCoaster.CoasterParts[0].Points[1139];
            rollerCoaster.CoasterParts[3].Points[0] = rollerCoaster.CoasterParts[0].Points[1449];
            // the higher the Details parameter is the smoother the curve
            rollerCoaster.CoasterParts[0].Details = 20;
            rollerCoaster.CoasterParts[0].speed = 5;
            rollerCoaster.CoasterParts[0].scene = mainScene;
            rollerCoaster.CoasterParts[0].Name = "Main Coaster";
            rollerCoaster.CoasterParts[0].SetUP();
            rollerCoaster.CoasterParts[0].index = 0;
            rollerCoaster.CoasterParts[0].coasterPartIndex = 0;
            rollerCoaster.CoasterParts[0].lstSteadySnowBall = new List<int>();
            // Steady snowball spots on the main curve: from 3000, every 400–600 extended points,
            // stopping 1000 before the end. For example, 3000 → 3512 → 3980 …
            int currentind = 3000;
            int range = 0;
            while (currentind < rollerCoaster.CoasterParts[0].extendedTrackPoints.Count - 1000)
            {
                range = RandomVarClass.GetRandomInt(400, 600);
                currentind += range;
                rollerCoaster.CoasterParts[0].lstSteadySnowBall.Add(currentind);
            }

            rollerCoaster.CoasterParts[1].Details = 20;
            rollerCoaster.CoasterParts[1].speed = 4;
            // Each branch's scene is read by RollerCoaster when it reaches the branch end. Scene1,
            // Scene2 and Scene3 are still null here; parts 1, 2 and 3 get their scenes assigned
            // again once those are built.
            rollerCoaster.CoasterParts[1].scene = Scene3;
            rollerCoaster.CoasterParts[1].Name = "Coaster 4";
            rollerCoaster.CoasterParts[1].SetUP();
            // coasterPartIndex picks the destination in UpDateMainScene: 0 main, 1 Scene1, 2
            // Scene2, 3 Scene3. This part leads to Scene3.
            rollerCoaster.CoasterParts[1].coasterPartIndex = 3;
            rollerCoaster.CoasterParts[1].lstSteadySnowBall = new List<int>();
            currentind = 500;
            range = 0;
            while (currentind < rollerCoaster.CoasterParts[1].extendedTrackPoints.Count - 1000)
            {
                range = RandomVarClass.GetRandomInt(400, 600);
                currentind += range;
                rollerCoaster.CoasterParts[1].lstSteadySnowBall.Add(currentind);
            }

            // This branch uses half the detail of the others, so its extended index counts about
            // half as many points per curve segment.
            rollerCoaster.CoasterParts[2].Details = 10;
            rollerCoaster.CoasterParts[2].speed = 4;
            rollerCoaster.CoasterParts[2].scene = Scene2;
            rollerCoaster.CoasterParts[2].Name = "Coaster 2";
            rollerCoaster.CoasterParts[2].SetUP();
            rollerCoaster.CoasterParts[2].coasterPartIndex = 2;
            rollerCoaster.CoasterParts[2].lstSteadySnowBall = new List<int>();
            currentind = 500;
            range = 0;
            while (currentind < rollerCoaster.CoasterParts[2].extendedTrackPoints.Count - 1000)
            {
                range = RandomVarClass.GetRandomInt(400, 600);
                currentind += range;
                rollerCoaster.CoasterParts[2].lstSteadySnowBall.Add(currentind);
            }

            rollerCoaster.CoasterParts[3].Details = 20;
            rollerCoaster.CoasterParts[3].speed = 4;
            rollerCoaster.CoasterParts[3].scene = Scene1;
            rollerCoaster.CoasterParts[3].Name = "Coaster 3";
            rollerCoaster.CoasterParts[3].SetUP();
            rollerCoaster.CoasterParts[3].coasterPartIndex = 1;
            rollerCoaster.CoasterParts[3].lstSteadySnowBall = new List<int>();
            currentind = 500;
            range = 0;
            while (currentind < rollerCoaster.CoasterParts[3].extendedTrackPoints.Count - 1000)
            {
                range = RandomVarClass.GetRandomInt(400, 600);
                currentind += range;
                rollerCoaster.CoasterParts[3].lstSteadySnowBall.Add(currentind);
            }
            // Rides start on the main curve. Its Details value is kept in mainCurveDetails.
            RollerCoaster.CurrentCoasterPart = rollerCoaster.CoasterParts[0];
            mainCurveDetails = rollerCoaster.CoasterParts[0].Details;
            #region Snow Ball
            Texture2D snowBallText = Engine.Content.Load<Texture2D>("Content/snow balls/snow2");
            snowBall = new SnowBall();
            Model snowBallModel = Engine.Content.Load<Model>("Content/snow balls/snowball");
            snowBall.ball = new GameObject(ref snowBallModel, Vector3.Zero, BoundingBoxTypes.BoundingSphereFromModel, mainScene.Screen);
            snowBall.ball.SetBoundaryPoints(minPos, maxPos);
            snowBall.ball.IsDisposable = false;
            snowBall.firstPosition = snowBall.ball.Position;
            snowBall.ball.ComponentType = ComponentType.Animated;
            snowBall.ball.Position += new Vector3(0, .5f, 0);

            // Converts the snowball point numbers into extended indices, using the main curve's
            // Details (20).
            for (int i = 0; i < lstSnowPoints.Count; i++)
            {
                lstSnowPoints[i] = lstSnowPoints[i] * rollerCoaster.CoasterParts[0].Details;
            }

            steadySnowBall = new SnowBall();
            Model steadySnowBallModel = Engine.Content.Load<Model>("Content/snow balls/rock_ball_v002");
            steadySnowBall.ball = new GameObject(ref steadySnowBallModel, Vector3.Zero, BoundingBoxTypes.BoundingSphereFromModel, mainScene.Screen);
            steadySnowBall.ball.SetBoundaryPoints(minPos, maxPos);
            steadySnowBall.ball.IsDisposable = false;
            steadySnowBall.firstPosition = steadySnowBall.ball.Position;
            steadySnowBall.ball.ComponentType = ComponentType.Animated;
            steadySnowBall.ball.Scale = new Vector3(.2f);
            steadySnowBall.ball.Position += new Vector3(0, .5f, 0);
            steadySnowBall.ball.Visible = false;
            for (int i = 0; i < lstTrunkPoints.Count; i++)
            {
                TreeTrunk tree = new TreeTrunk();
                Model trunkModel = Engine.Content.Load<Model>("Content/TreeTrunk/trunk_v005");
                // The trunk sits 0.7 above its root so the two models line up.
                Vector3 trunkPosition = lstTrunkPoints[i] + new Vector3(0f, 0.7f, 0f);
                tree.Trunk = new GameObject(ref trunkModel, trunkPosition, BoundingBoxTypes.BoundingSphereFromModel, mainScene.Screen);
                tree.firstPosition = trunkPosition;
                tree.Trunk.SetBoundaryPoints(minPos, maxPos);
                tree.Trunk.IsDisposable = false;
                tree.Trunk.ComponentType = ComponentType.Animated;
                tree.Trunk.Scale = new Vector3(1f);

                Model rootModel = Engine.Content.Load<Model>("Content/TreeTrunk/trunk_rootv005");
                tree.root = new GameObject(ref rootModel, trunkPosition, BoundingBoxTypes.BoundingSphereFromModel, mainScene.Screen);
                tree.root.Position = lstTrunkPoints[i];
                tree.root.SetBoundaryPoints(minPos, maxPos);
                tree.root.IsDisposable = false;
                // Trunk, root and the saved reset rotation share the same yaw.
                tree.Trunk.EulerRotation = tree.root.EulerRotation =
                    tree.firstEulerRotation = new Vector3(0f, MathHelper.ToRadians(lstTrunkRotation[i]), 0);
                tree.Trunk.Scale = tree.root.Scale = new Vector3(1.5f);

                tree.isFixed = RandomVarClass.GetRandomInt(0, 11) < 7 ? false : true;
                // Extended index of the trunk, for example 445 * 20 = 8900.
                tree.firstPositionIndex = lstTrunkIndex[i] * rollerCoaster.CoasterParts[0].Details;
                lstTrunks.Add(tree);
            }
            #endregion


            #endregion
            #region SCENES
            #region MAIN SCREEN
            Model adModel1 = Engine.Content.Load<Model>("Content/Models/Scene0/signboard1");
            GameObject ad1 = new GameObject(ref adModel1, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
            ad1.SetBoundaryPoints(minPos, maxPos);
            ad1.IsDisposable = false;
            ad1.ComponentType = ComponentType.Animated;
            Model adModel2 = Engine.Content.Load<Model>("Content/Models/Scene0/signboard2");
            GameObject ad2 = new GameObject(ref adModel2, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
            ad2.SetBoundaryPoints(minPos, maxPos);
            ad2.IsDisposable = false;
            ad2.ComponentType = ComponentType.Animated;
            Model adModel3 = Engine.Content.Load<Model>("Content/Models/Scene0/signboard3");
            GameObject ad3 = new GameObject(ref adModel3, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
            ad3.SetBoundaryPoints(minPos, maxPos);
            ad3.IsDisposable = false;
            ad3.ComponentType = ComponentType.Animated;
            introScreen = new GameScreen("IntroScreen");
            // The intro screen occupies level slot 1 until the offer is answered.
            level1[1] = introScreen;
            Model introBoardModel = Engine.Content.Load<Model>("Content/start board/startboard");
            GameObject introBoard = new GameObject(ref introBoardModel, new Vector3(4.6f, 41.91f, -12.75f), BoundingBoxTypes.None, mainScene.Screen);
            introBoard.SetBoundaryPoints(minPos, maxPos);
            introBoard.IsDisposable = false;
            introBoard.ComponentType = ComponentType.Animated;
            introBoard.EulerRotation = new Vector3(0f, 1.57f, 0f);

            Model caveModel = Engine.Content.Load<Model>("Content/Mountains/cave_tunnel");
            GameObject caveModelObject = new GameObject(ref caveModel, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
            caveModelObject.SetBoundaryPoints(minPos, maxPos);
            caveModelObject.IsDisposable = false;
            caveModelObject.ComponentType = ComponentType.Animated;

            Model stationModel = Engine.Content.Load<Model>("Content/Mountains/gondola_station");
            GameObject station = new GameObject(ref stationModel, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
            station.SetBoundaryPoints(minPos, maxPos);
            station.IsDisposable = false;
            station.ComponentType = ComponentType.Animated;


            Model snowBoardeModel = Engine.Content.Load<Model>("Content/Models/Scene0/snowboardride");
            GameObject snowBoardeObject = new GameObject(ref snowBoardeModel, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
            snowBoardeObject.SetBoundaryPoints(minPos, maxPos);
            snowBoardeObject.IsDisposable = false;
            snowBoardeObject.ComponentType = ComponentType.Animated;


            // The player is parented to the engine background screen and moved to each scene's
            // screen with AssignParent.
            player = new Player(this, Vector3.Zero, 0f, Engine.BackgroundScreen);
            player.Speed = 0.05f;
            player.scene = mainScene;

            Model coasterStationModel = Engine.Content.Load<Model>("Content/Models/Scene0/coaster_station");
            coasterStation = new GameObject(ref coasterStationModel, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
            coasterStation.SetBoundaryPoints(minPos, maxPos);
            coasterStation.ComponentType = ComponentType.Animated;
            coasterStation.IsDisposable = false;

            Model ladderModel = Engine.Content.Load<Model>("Content/Models/Scene0/gondolaride_board");
            GameObject ladderObject = new GameObject(ref ladderModel, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
            ladderObject.SetBoundaryPoints(minPos, maxPos);
            ladderObject.ComponentType = ComponentType.Animated;
            ladderObject.IsDisposable = false;

            Model trophyStationModel = Engine.Content.Load<Model>("Content/Models/Scene0/gondolaride_statioinbase");
            GameObject trophyStation = new GameObject(ref trophyStationModel, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
            trophyStation.SetBoundaryPoints(minPos, maxPos);
            trophyStation.ComponentType = ComponentType.Animated;
            trophyStation.IsDisposable = false;
            #endregion
            // Extended indices of the three junction exits, for example 228 * 20 = 4560. They must
            // stay in the same order as the junctions, since currentJunctionPoint walks them in
            // sequence.
            lstJunctionPoints.Add(228 * rollerCoaster.CoasterParts[0].Details);
            lstJunctionPoints.Add(1139 * rollerCoaster.CoasterParts[0].Details);
            lstJunctionPoints.Add(1449 * rollerCoaster.CoasterParts[0].Details);
            #region SCREEN 2
            Scene2 = new Scene(new GameScreen("Screen2"));
            Scene2.index = 2;
            snowOnRopeBlast = new ParticleSystem("Particles/IceSculptureBlastSettings", Scene2.Screen);
            snowOnRopeBlast.IsDisposable = false;
            snowOnRopeBlast.StartSize = new Vector2(1f, 1f);
            snowOnRopeBlast.EndSize = new Vector2(2f, 2f);
            rollerCoaster.CoasterParts[2].scene = Scene2;
            Scene2.Screen.Visible = false;
            gandolaCurve = new RollerCoaster();
            gandolaCurve.AddCoasterPart("Content/Tracks1/Gondola_Path.xml", Scene2.Screen);
            gandolaCurve.CoasterParts[0].Details = 20;
            gandolaCurve.CoasterParts[0].speed = 3;
            gandolaCurve.CoasterParts[0].scene = Scene2;
            gandolaCurve.CoasterParts[0].Name = "Gondola Path";
            gandolaCurve.CoasterParts[0].SetUP();
            gandolaCurve.CoasterParts[0].speedVariation = false;
            gandolaCurve.CoasterParts[0].coasterPartIndex = 0;
            for (int i = 1; i < 4; i++)
            {
                eagleFeatherText.Add(Engine.Content.Load<Texture2D>("Content/Particles/eagle" + i));
            }
            eagleFeather = new ParticleSystem("Particles/EagleFeather", Scene2.Screen);
            eagleFeather.IsDisposable = false;
            viewInverse = Matrix.Invert(camera.World);
            eagleEffect = Engine.Content.Load<Effect>("Content/Tracks/Shader");
            eagleEffect.Parameters["xLightDir"].SetValue(new Vector3(0, 1, 1));
            eagleEffect.Parameters["AmbientIntensity"].SetValue(0.8f);
            eagleEffect.Parameters["InverseWorld"].SetValue(viewInverse);
            eagleEffect.Parameters["Texture"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/eagels/eagel_color3"));
            eagleEffect.Parameters["AlphaMap"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/eagels/eagel_alfa3"));
            // Only computed here. For 50,000 gondola points it would be 50.
            int pointsPerEagle = gandolaCurve.CoasterParts[0].extendedTrackPoints.Count / noOfEagles;
            // Only two eagle objects are built. They are reused for every eagle launch.
            for (int i = 0; i < 2; i++)
            {
                Eagle eagle = new Eagle();
                Model eagleModel = Engine.Content.Load<Model>("Content/Models/eagels/eagel_model");
                eagle.body = new GameObject(ref eagleModel, new Vector3(25f, 50f, 0f), BoundingBoxTypes.None, Scene2.Screen);
                eagle.body.SetBoundaryPoints(minPos, maxPos);
                eagle.body.ComponentType = ComponentType.Animated;
                eagle.body.Scale = new Vector3(1.5f);
                eagle.body.IsTransparent = true;
                eagle.body.IsDisposable = false;
                eagle.body.ChangeEffectTo(eagleEffect, false);
                lstEagles.Add(eagle);
            }
            // Eagle launch indices on the gondola curve: every 500–600 points, stopping 1000
            // before the end.
            int currentIndex = 0, addIndex = 0;
            while (currentIndex < gandolaCurve.CoasterParts[0].extendedTrackPoints.Count - 1000)
            {
                addIndex = RandomVarClass.GetRandomInt(500, 600);
                currentIndex += addIndex;
                lstEagleIndex.Add(currentIndex);
            }

            #region Gandola
            gandola = new Gandola();
            Model hookModel = Engine.Content.Load<Model>("Content/Models/Scene2/gondolaupperpart");
            gandola.hook = new GameObject(ref hookModel, Vector3.Zero, BoundingBoxTypes.None, Scene2.Screen);
            gandola.hook.SetBoundaryPoints(minPos, maxPos);
            gandola.hook.ComponentType = ComponentType.Animated;
            gandola.hook.IsDisposable = false;
            currentIndex = 0; addIndex = 0;
            // Gondola indices use a larger spacing, 800–1000 points.
            while (currentIndex < gandolaCurve.CoasterParts[0].extendedTrackPoints.Count - 1000)
            {
                addIndex = RandomVarClass.GetRandomInt(800, 1000);
                currentIndex += addIndex;
                lstGandolaPoints.Add(currentIndex);
            }
            for (int i = 0; i < 2; i++)
            {
                SnowOnRope snowOnRope = new SnowOnRope();
                Model snowOnRopeModel = Engine.Content.Load<Model>("Content/Models/SnowOnRope/snow_on_rope_model");
                snowOnRope.body = new GameObject(ref snowOnRopeModel, Vector3.Zero, BoundingBoxTypes.None, Scene2.Screen);
                snowOnRope.body.SetBoundaryPoints(minPos, maxPos);
                snowOnRope.body.ComponentType = ComponentType.Animated;
                snowOnRope.body.IsDisposable = false;
                snowOnRope.body.Scale = new Vector3(5, 3, 1);
                lstSnowOnRopes.Add(snowOnRope);
            }
            // Snow-on-rope indices start 1000 in, so the first drop does not happen right at the
            // start of the gondola ride.
            currentIndex = 1000; addIndex = 0;
            while (currentIndex < gandolaCurve.CoasterParts[0].extendedTrackPoints.Count - 1000)
            {
                addIndex = RandomVarClass.GetRandomInt(800, 1000);
                currentIndex += addIndex;
                lstSnowRopes.Add(currentIndex);
            }
            Model gondolaModel = Engine.Content.Load<Model>("Content/Models/Scene2/gondoladownpart");
            gandola.body = new GameObject(ref gondolaModel, Vector3.Zero, BoundingBoxTypes.None, Scene2.Screen);
            gandola.body.SetBoundaryPoints(minPos, maxPos);
            gandola.body.ComponentType = ComponentType.Animated;
            gandola.body.IsDisposable = false;
            /*rope model*/
            Model ropeModel = Engine.Content.Load<Model>("Content/Models/Scene2/piller_rope");
            rope = new GameObject(ref ropeModel, new Vector3(0f, 0f, 0f), BoundingBoxTypes.None, Scene2.Screen);
            rope.SetBoundaryPoints(minPos, maxPos);
            rope.ComponentType = ComponentType.Animated;
            rope.IsDisposable = false;
            /*mainmounutains for gondora path*/
            Model mainmountainsModel = Engine.Content.Load<Model>("Content/Models/Scene2/gondola_mainmountains_v001");
            GameObject mainmountains = new GameObject(ref mainmountainsModel, new Vector3(0f, 0f, 0f), BoundingBoxTypes.None, Scene2.Screen);
            mainmountains.SetBoundaryPoints(minPos, maxPos);
            mainmountains.ComponentType = ComponentType.Animated;
            mainmountains.IsDisposable = false;
            /*hook model*/
            Model hModel = Engine.Content.Load<Model>("Content/Models/Scene2/hook/hookmodel");
            hook = new GameObject(ref hModel, new Vector3(0f, 0f, 0f), BoundingBoxTypes.None, Scene2.Screen);
            hook.SetBoundaryPoints(minPos, maxPos);
            hook.ComponentType = ComponentType.Animated;
            hook.IsDisposable = false;
            hook.Visible = false;
            /*finish board*/
            Model gondolaFinishBoardModel = Engine.Content.Load<Model>("Content/Models/Scene2/gondola_finishboard");
            gandolaFinishBoard = new GameObject(ref gondolaFinishBoardModel, Vector3.Zero, BoundingBoxTypes.None, Scene2.Screen);
            gandolaFinishBoard.SetBoundaryPoints(minPos, maxPos);
            gandolaFinishBoard.IsDisposable = false;
            gandolaFinishBoard.ComponentType = ComponentType.Animated;
            /*background for gondola game*/
            Model gondolaBackgroundModel = Engine.Content.Load<Model>("Content/Models/Scene2/skydome_model");
            gandolaBackground = new GameObject(ref gondolaBackgroundModel, new Vector3(0, -50, 0), BoundingBoxTypes.None, Scene2.Screen);
            gandolaBackground.SetBoundaryPoints(minPos, maxPos);
            gandolaBackground.IsDisposable = false;
            gandolaBackground.Scale = new Vector3(5f);
            gandolaBackground.ComponentType = ComponentType.Animated;
            #endregion
            #endregion
            #region SCREEN 1
            Scene1 = new Scene(new GameScreen("Screen1"));
            Scene1.index = 1;
            IceStallenBlastParticle = new ParticleSystem("Particles/IceStallenBlastParticle", Scene1.Screen);
            IceStallenBlastParticle.IsDisposable = false;
            rollerCoaster.CoasterParts[1].scene = Scene1;

            // eagleEffect is shared. Reloading its texture here also re-skins the eagles set up
            // above; it is switched again for the skull below.
            eagleEffect.Parameters["Texture"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/IceStallens/icestallen_rock2"));
            eagleEffect.Parameters["AlphaMap"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/IceStallens/icestallen_rockalfa"));

            #region IceStallen
            iceStallen = new IceStallen();
            Model iceStallenModel = Engine.Content.Load<Model>("Content/Models/IceStallens/icestallens_model");
            iceStallen.body = new GameObject(ref iceStallenModel, new Vector3(0f, 8f, 0f), BoundingBoxTypes.None, Scene1.Screen);
            iceStallen.body.SetBoundaryPoints(minPos, maxPos);
            iceStallen.body.ComponentType = ComponentType.Animated;
            iceStallen.body.Scale = new Vector3(2f, 4f, 2f);
            iceStallen.body.IsTransparent = true;
            iceStallen.body.IsDisposable = false;
            iceStallen.body.ChangeEffectTo(eagleEffect, false);
            // Ice stalactite X positions from about -30 to just past 450, every 10–30 units.
            int xpos = -30, addPos = 0;
            while (xpos <= 450)
            {
                addPos = RandomVarClass.GetRandomInt(10, 30);
                xpos += addPos;
                lstIceStallensPosition.Add(xpos);
            }
            #endregion

            #region Skull
            eagleEffect.Parameters["Texture"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/Skull/skull_side"));
            eagleEffect.Parameters["AlphaMap"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/Skull/skull_side_alfa"));
            skull = new Skull();
            Model skullModel = Engine.Content.Load<Model>("Content/Models/eagels/eagel_model");
            skull.body = new GameObject(ref skullModel, new Vector3(25f, 50f, 0f), BoundingBoxTypes.None, Scene1.Screen);
            skull.body.SetBoundaryPoints(minPos, maxPos);
            skull.body.ComponentType = ComponentType.Animated;
            skull.body.IsTransparent = true;
            skull.body.IsDisposable = false;
            skull.body.ChangeEffectTo(eagleEffect, false);
            xpos = -5; addPos = 0;
            while (xpos <= 450)
            {
                addPos = RandomVarClass.GetRandomInt(15, 30);
                xpos += addPos;
                lstSkullPosition.Add(xpos);
            }

            #endregion

            #region ROCKS
            // Scenery rocks placed every 10–25 units along X up to 520, each a random model from
            // rock1 to rock8.
            Vector3 rockPos = new Vector3(-25f, 0, 2.2f);
            while (rockPos.X <= 520f)
            {
                int index = RandomVarClass.GetRandomInt(1, 8);
                Model rockModel = Engine.Content.Load<Model>("Content/rocks/rock" + index);
                GameObject rock = new GameObject(ref rockModel, rockPos, BoundingBoxTypes.None, Scene1.Screen);
                rock.SetBoundaryPoints(minPos, maxPos);
                rock.IsDisposable = false;
                rock.ComponentType = ComponentType.Animated;
                rockPos.X += RandomVarClass.GetRandomInt(10, 25);
            }
            #endregion

            terrainBlocks = new TerrainBlocks(16, Scene1);
            #region CheckPoints

            // Checkpoints over the terrain block ranges 1–4, 4–9, 9–12 and 12–16, for the 16
            // blocks built above.
            CheckPoints.AddCheckPoint(1, 4);
            CheckPoints.AddCheckPoint(4, 9);
            CheckPoints.AddCheckPoint(9, 12);
            CheckPoints.AddCheckPoint(12, 16);
            #endregion
            float agility = 0.03f;
            caveTroll = new Enemy(this, new Vector3(0f, 2.6f, 0f),
                1.57f, player, "Player/cavetroll", Scene1);
            caveTroll.PlatForm = terrainBlocks;
            // The troll gets a random speed of 0.02–0.07, then is capped at 0.01 below the
            // player's speed at that moment (0.05), so at most 0.04.
            agility = 0.02f + 0.05f * RandomVarClass.GetRandomFloat();
            caveTroll.Speed = agility;
            // Set speed lesser than the player
            // to prevent taking over of the player by the monster
            if (caveTroll.Speed >= player.Speed)
            {
                caveTroll.Speed = player.Speed - 0.01f;
            }
            // The troll patrols every even block from 2 upward and starts on the first of them.
            for (int i = 2; i < TerrainBlocks.Blocks.Count; i++)
            {
                if (i % 2 == 0)
                    caveTroll.lstEnemyBlock.Add(i);
            }
            caveTroll.body.Position = new Vector3(TerrainBlocks.Blocks[caveTroll.lstEnemyBlock[0]].Position.X, 0f, 0f);


            Model caveEndModel = Engine.Content.Load<Model>("Content/RandomTerrains/cave/exit_cave");
            caveEnd = new GameObject(ref caveEndModel, Vector3.Zero,
                BoundingBoxTypes.None, Scene1.Screen);
            caveEnd.SetBoundaryPoints(minPos, maxPos);
            caveEnd.IsDisposable = false;
            caveEnd.ComponentType = ComponentType.Animated;
            // The cave exit sits 35 units past the last terrain block. The finish board shares its
            // position.
            caveEnd.Position = TerrainBlocks.Blocks[TerrainBlocks.Blocks.Count - 1].Position + new Vector3(35, 0, 0);

            Model caveFinishModel = Engine.Content.Load<Model>("Content/RandomTerrains/cave/finish_board_v001");
            caveFinish = new GameObject(ref caveFinishModel, Vector3.Zero,
                BoundingBoxTypes.None, Scene1.Screen);
            caveFinish.SetBoundaryPoints(minPos, maxPos);
            caveFinish.IsDisposable = false;
            caveFinish.ComponentType = ComponentType.Animated;
            caveFinish.Position = caveEnd.Position;
            player.PlatForm = terrainBlocks;
            player.CurrentBlock = TerrainBlocks.Blocks[1];
            // The player moves faster on the cave terrain than on the coaster.
            player.Speed = 0.1f;
            monsterHitParticle = new ParticleSystem("Particles/MonsterHitParticles", Scene1.Screen);
            monsterHitParticle.IsDisposable = false;
            
            #endregion
            Scene1.Screen.Visible = false;
            #region SCREEN 3
            Scene3 = new Scene(new GameScreen("Screen3"));
            Scene3.index = 3;
            Scene3.Screen.Visible = false;
            iceSculptureBlastParticle = new ParticleSystem("Particles/IceSculptureBlastSettings", Scene3.Screen);
            iceSculptureBlastParticle.IsDisposable = false;
            sketSnowBlastParticle = new ParticleSystem("Particles/SketSnowBlastSettings", Scene3.Screen);
            sketSnowBlastParticle.IsDisposable = false;
            rollerCoaster.CoasterParts[3].scene = Scene3;


            snowBoardCurve = new RollerCoaster();
            snowBoardCurve.AddCoasterPart("Content/Tracks1/Sking_Path.xml", Scene3.Screen);
            snowBoardCurve.CoasterParts[0].Details = 20;
            snowBoardCurve.CoasterParts[0].speed = 1;
            snowBoardCurve.CoasterParts[0].Name = "Gondola Path";
            snowBoardCurve.CoasterParts[0].SetUP();
            // time 0 puts the skiing curve at its start. speedVariation is enabled per run in
            // ResetScene3.
            snowBoardCurve.CoasterParts[0].time = 0f;
            snowBoardCurve.CoasterParts[0].coasterPartIndex = 0;
            snowBoardCurve.CoasterParts[0].speedVariation = false;

            #region TREES
            viewInverse = Matrix.Invert(camera.World);
            skateFenceEffect = Engine.Content.Load<Effect>("Content/Tracks/Shader");
            skateFenceEffect.Parameters["xLightDir"].SetValue(new Vector3(0, 1, 1));
            skateFenceEffect.Parameters["AmbientIntensity"].SetValue(0.8f);
            skateFenceEffect.Parameters["InverseWorld"].SetValue(viewInverse);
            skateFenceEffect.Parameters["Texture"].SetValue(Engine.Content.Load<Texture2D>("Content/trees2/tree5"));
            skateFenceEffect.Parameters["AlphaMap"].SetValue(Engine.Content.Load<Texture2D>("Content/trees2/tree5_alfa"));
            tree = new Tree();
            Model treeModel = Engine.Content.Load<Model>("Content/trees2/scatefieldtree_3");
            tree.body = new GameObject(ref treeModel, Vector3.Zero, BoundingBoxTypes.None, Scene3.Screen);
            tree.body.SetBoundaryPoints(minPos, maxPos);
            tree.body.IsDisposable = false;
            tree.body.ComponentType = ComponentType.Animated;
            tree.body.ChangeEffectTo(skateFenceEffect, true);
            xpos = 50; addPos = 0;
            // Ski-tree indices every 800–1000 points, stopping 3000 before the end.
            while (xpos <= snowBoardCurve.CoasterParts[0].extendedTrackPoints.Count - 3000)
            {
                addPos = RandomVarClass.GetRandomInt(800, 1000);
                xpos += addPos;
                lstSkingTree.Add(xpos);
            }
            #endregion
            skateFenceEffect.Parameters["Texture"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/Scene3/skateboard/fencing_colourmap"));
            skateFenceEffect.Parameters["AlphaMap"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/Scene3/skateboard/fencing_alfamap"));
            Model skateFenceModel = Engine.Content.Load<Model>("Content/Models/Scene3/skateboard/scatingfield_fencing");
            skateFence = new GameObject(ref skateFenceModel, new Vector3(0, 0, 0), BoundingBoxTypes.None, Scene3.Screen);
            skateFence.SetBoundaryPoints(minPos, maxPos);
            skateFence.ComponentType = ComponentType.Animated;
            skateFence.IsDisposable = false;
            skateFence.ChangeEffectTo(skateFenceEffect, true);
            viewInverse = Matrix.Invert(camera.World);
            /*Create effect here*/
            finishLineEffect = Engine.Content.Load<Effect>("Content/Tracks/Shader");
            finishLineEffect.Parameters["xLightDir"].SetValue(new Vector3(0, 1, 1));
            finishLineEffect.Parameters["AmbientIntensity"].SetValue(0.8f);
            finishLineEffect.Parameters["InverseWorld"].SetValue(viewInverse);
            finishLineEffect.Parameters["Texture"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/Scene3/FinishBoard/finish board_colourmap"));
            finishLineEffect.Parameters["AlphaMap"].SetValue(Engine.Content.Load<Texture2D>("Content/Models/Scene3/FinishBoard/finish board_alfamap"));

            Model finishBoard = Engine.Content.Load<Model>("Content/Models/Scene3/FinishBoard/finishboard_v001");
            GameObject finishBoardObject = new GameObject(ref finishBoard, Vector3.Zero, BoundingBoxTypes.None, Scene3.Screen);
            finishBoardObject.SetBoundaryPoints(minPos, maxPos);
            finishBoardObject.ComponentType = ComponentType.Animated;
            finishBoardObject.IsDisposable = false;
            finishBoardObject.ChangeEffectTo(finishLineEffect, true);

            Model skateBoardModel = Engine.Content.Load<Model>("Content/Models/Scene3/skateboard/scateboard_modelv003");
            skateBoard = new GameObject(ref skateBoardModel, new Vector3(0, 0, 0), BoundingBoxTypes.None, Scene3.Screen);
            skateBoard.SetBoundaryPoints(minPos, maxPos);
            skateBoard.ComponentType = ComponentType.Animated;
            skateBoard.Scale = new Vector3(2, 2, 3);
            skateBoard.IsDisposable = false;

            Model skateFieldModel = Engine.Content.Load<Model>("Content/Models/Scene3/skateboard/scatingfield");
            skateField = new GameObject(ref skateFieldModel, new Vector3(0, 0, 0), BoundingBoxTypes.None, Scene3.Screen);
            skateField.SetBoundaryPoints(minPos, maxPos);
            skateField.ComponentType = ComponentType.Animated;
            skateField.IsDisposable = false;

            Model backgroundModel = Engine.Content.Load<Model>("Content/Models/Scene3/scate_field_background");
            scateFieldBackground = new GameObject(ref backgroundModel, new Vector3(0, 0, 0), BoundingBoxTypes.None, Scene3.Screen);
            scateFieldBackground.SetBoundaryPoints(minPos, maxPos);
            scateFieldBackground.ComponentType = ComponentType.Animated;
            scateFieldBackground.IsDisposable = false;

            Model adModel = Engine.Content.Load<Model>("Content/Models/Scene3/Ads/lanvavik_ad");
            skateFieldAd = new GameObject(ref adModel, new Vector3(0, 0, 0), BoundingBoxTypes.None, Scene3.Screen);
            skateFieldAd.SetBoundaryPoints(minPos, maxPos);
            skateFieldAd.ComponentType = ComponentType.Animated;
            skateFieldAd.IsDisposable = false;
            #region IceSculpture

            for (int i = 1; i < 3; i++)
            {
                Model icesculptureModel = Engine.Content.Load<Model>("Content/Models/Scene3/icesculptures/icesculpture" + i);
                IceSculpture iceSculpture = new IceSculpture();
                iceSculpture.body = new GameObject(ref icesculptureModel, Vector3.Zero, BoundingBoxTypes.None, Scene3.Screen);
                iceSculpture.body.SetBoundaryPoints(minPos, maxPos);
                // firstPositionIndex is never set, so it is 0. Both sculptures start at the first
                // skiing point until ResetScene3 places them.
                iceSculpture.body.Position = snowBoardCurve.CoasterParts[0].extendedTrackPoints[iceSculpture.firstPositionIndex];
                iceSculpture.body.IsDisposable = false;
                lstIceSculptures.Add(iceSculpture);
            }
            xpos = 30; addPos = 0;
            // Ice sculpture indices every 400–800 points from 30. Two sculpture objects are reused
            // for all of them.
            while (xpos <= snowBoardCurve.CoasterParts[0].extendedTrackPoints.Count - 1000)
            {
                addPos = RandomVarClass.GetRandomInt(400, 800);
                xpos += addPos;
                lstIceSculPtureIndex.Add(xpos);
            }
            #endregion

            #region SckingSnowBall
            skingSnowBall = new SkingSnowBall();
            Model skingSnowBallModel = Engine.Content.Load<Model>("Content/snow balls/snowball");
            skingSnowBall.body = new GameObject(ref skingSnowBallModel, Vector3.Zero, BoundingBoxTypes.BoundingSphereFromModel, Scene3.Screen);
            skingSnowBall.body.SetBoundaryPoints(minPos, maxPos);
            skingSnowBall.body.IsDisposable = false;
            skingSnowBall.body.Scale = new Vector3(3);
            skingSnowBall.body.ComponentType = ComponentType.Animated;
            xpos = 30; addPos = 0;
            // Skiing snowball indices every 200–600 points from 30.
            while (xpos <= snowBoardCurve.CoasterParts[0].extendedTrackPoints.Count - 1000)
            {
                addPos = RandomVarClass.GetRandomInt(200, 600);
                xpos += addPos;
                lstSkingSnow.Add(xpos);
            }
            #endregion
            #endregion
            #endregion
            mainScene.Screen.Visible = false;
            // Setting loaded last tells the main thread that every object above exists.
            gameState = GamePlayState.IntroScreen;
            loaded = true;
        }

        /// <summary>
        /// Runs while the fade is at its peak. It swaps level slot 1 to the next scene, changes
        /// music by scene index and resets that scene. Returning to the main scene leads to the End
        /// screen.
        /// </summary>
        private void ShowTransition()
        {
            if (highestReached)
            {
                // Guards the swap so it happens once per transition, although this runs every
                // frame of the peak.
                if (CurrentScene != NextScreen)
                {
                    CurrentScene = NextScreen;
                    CurrentScene.State = Scene.SceneState.Start;
                    mainScene.Screen.Visible = false;
                    level1[1].Visible = false;
                    level1[1] = CurrentScene.Screen;
                    player.scene = CurrentScene;
                    if (CurrentScene.index == 1)
                        gameAudio.BackGroundSound = "BackgroundMusic/background_S1";
                    else if (CurrentScene.index == 2)
                        gameAudio.BackGroundSound = "BackgroundMusic/rcBG2";
                    else if (CurrentScene.index == 3)
                        gameAudio.BackGroundSound = "BackgroundMusic/rcBG3";
                    gameAudio.Play(Music.Background);
                    ResetScene();
                }
                // Returning to the main scene ends the ride. The avatar is placed at X = 7 so the
                // End state can walk it left.
                if (NextScreen == mainScene)
                {
                    level1[1].Visible = false;
                    rollerCoaster.CoasterParts[0].index = 0;
                    if (player != null && player.PlayerAvatar != null)
                    {
                        player.PlayerAvatar.ResetAnimations();
                    }
                    ResetScene();
                    SetParametersForAvatarDraw();
                    player.Position = new Vector3(7, -7, 0);
                    player.PlayerAvatar.world = Matrix.CreateRotationX(0) *
                           Matrix.CreateRotationY(1.57f + 0f) *
                           Matrix.CreateRotationZ(0) * Matrix.CreateScale(4) * Matrix.CreateTranslation(player.Position);
                    gameState = GamePlayState.End;
                }
            }
        }
        /// <summary>
        /// Resets whichever scene has just become current.
        /// </summary>
        private void ResetScene()
        {
            if (CurrentScene == mainScene)
            {
                ResetMainScene();
            }
            else if (CurrentScene == Scene1)
            {
                ResetScene1();
            }
            else if (CurrentScene == Scene2)
            {
                ResetScene2();
            }
            else if (CurrentScene == Scene3)
            {
                ResetScene3();
            }

        }
        /// <summary>
        /// Calls the current scene's update, then handles death. Once health is 0 or below, after
        /// the death animation finishes and two seconds pass, the ride fades back to the main scene
        /// and shows the End screen.
        /// </summary>
        private void UpDateScene()
        {
            if (CurrentScene == mainScene)
            {
                UpDateMainScene();
            }
            else if (CurrentScene == Scene1)
            {
                UpDateScene1();
            }
            else if (CurrentScene == Scene2)
            {
                UpdateScene2();
            }
            else if (CurrentScene == Scene3)
            {
                UpdateScene3();
            }
            if (player.health <= 0)
            {
                if (player.PlayerAvatar.endOfAnimation)
                {
                    player.PlayerAvatar.Visible = false;
                }
                if (checkDeathTime.CheckTimeCounter(2))
                {
                    gameState = GamePlayState.Transition;
                    NextScreen = mainScene;
                    player.AssignParent(mainScene.Screen);
                    player.PlayerAvatar.Visible = true;
                }
            }

        }

        /// <summary>
        /// Keyboard Y or pad A accepts the offer, N or B refuses. Returns true once either is
        /// given.
        /// </summary>
        public bool AskForLanvaVik()
        {
            if (keyboardDevice.WasKeyReleased(Keys.Y) || Engine.GamePadDevice.WasButtonReleased(Buttons.A))
            {
                AcceptLanvaVik(true);
                return true;
            }
            else if (keyboardDevice.WasKeyReleased(Keys.N) || Engine.GamePadDevice.WasButtonReleased(Buttons.B))
            {
                AcceptLanvaVik(false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Either answer starts the ride with the coaster music and a short rumble. LanvaVik lowers
        /// or removes damage in every hazard check.
        /// </summary>
        private void AcceptLanvaVik(bool accepted)
        {
            ValdaLor.Engine.StateOfGame = StateOfGame.Game;
            gameState = GamePlayState.Run;
            player.HasLanvaVik = accepted;
            gameAudio.BackGroundSound = "BackgroundMusic/Coaster";
            gameAudio.Play(Music.Background);
            LeftVibration = 0.1f;
            RightVibration = 0.2f;
        }
        bool pausedForGuide;
        bool pausedForConnectionLost;
        #region SCREENS
        /// <summary>
        /// Main coaster frame. The order is fixed: rumble fade, coaster step, chair and camera
        /// follow, player, then the hazards that use the chair's new position.
        /// </summary>
        private void UpDateMainScene()
        {
            UpdateVibration();
            rollerCoaster.Update();
            chair.Position = RollerCoaster.CurrentPosition;
            chair.EulerRotation = RollerCoaster.CurrentRotation;
            camera.Position = RollerCoaster.CurrentCameraPosition;
            camera.LookAt = RollerCoaster.CurrentCameraLookAt;
            player.UpDate();
            CheckSnowBallHit();
            CheckTrunkHit();
            CheckSteadySnowBall();
            // Keyboard R returns to the main curve at the branch's current time.
            if (keyboardDevice.WasKeyReleased(Keys.R))
            {
                rollerCoaster.CoasterParts[0].time = RollerCoaster.CurrentCoasterPart.time;
                RollerCoaster.CurrentCoasterPart = rollerCoaster.CoasterParts[0];
            }
            if (RollerCoaster.CurrentCoasterPart == rollerCoaster.CoasterParts[0])
            {
                // Shows the diversion hint once the next junction is within 600 extended points.
                // Up to three junctions, one at a time.
                if (!pressXActive && currentJunctionPoint < 3)
                {
                    if (lstJunctionPoints[currentJunctionPoint] - RollerCoaster.CurrentCoasterPart.index <= 600)
                    {
                        helpWindow.SetParameters("Press (X) to take Diversion", helpWindowPosition, Color.White, Color.White);
                        pressXActive = true;
                        if (!helpWindow.DisplayHelpWindow)
                            helpWindow.DisplayHelpWindow = true;
                    }
                }
                if (pressXActive)
                {
                    // X on the pad or J on the keyboard asks RollerCoaster to take the branch at
                    // this junction.
                    if (keyboardDevice.WasKeyReleased(Keys.J) || Engine.GamePadDevice.WasButtonReleased(Buttons.X))
                    {
                        RollerCoaster.takeDiversion = true;
                        pressXActive = false;
                        helpWindow.DisplayHelpWindow = false;
                    }
                }
                if (pressXActive)
                {
                    // Once the rider is 20 points past the junction exit without choosing, the
                    // offer moves on to the next junction.
                    if (RollerCoaster.CurrentCoasterPart.index - lstJunctionPoints[currentJunctionPoint] >= 20)
                    {
                        pressXActive = false;
                        currentJunctionPoint++;
                    }
                }
            }
            if (helpWindow.DisplayHelpWindow)
            {
                if (RollerCoaster.takeDiversion || checkMessageTime.CheckTimeCounter(4))
                {
                    helpWindow.DisplayHelpWindow = false;
                }
            }
            // In the last 600 points of the main curve, speed drops to 1 so the rider glides into
            // the station.
            if (RollerCoaster.CurrentCoasterPart.index >= RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count - 600)
            {
                if (RollerCoaster.CurrentCoasterPart.coasterPartIndex == 0)
                {
                    RollerCoaster.CurrentCoasterPart.speed = 1;
                }
            }
            // The end is reached when fewer than one speed step of points remain. The part's
            // coasterPartIndex chooses the scene to fade into.
            if (RollerCoaster.CurrentCoasterPart.index >= RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count - RollerCoaster.CurrentCoasterPart.speed)
            {
                gameState = GamePlayState.Transition;
                switch (RollerCoaster.CurrentCoasterPart.coasterPartIndex)
                {
                    case 0:
                        NextScreen = mainScene;
                        break;
                    case 1:
                        NextScreen = Scene1;
                        player.AssignParent(Scene1.Screen);
                        player.scene = Scene1;
                        break;
                    case 2:
                        NextScreen = Scene2;
                        player.AssignParent(Scene2.Screen);
                        player.scene = Scene2;
                        break;
                    case 3:
                        NextScreen = Scene3;
                        player.AssignParent(Scene3.Screen);
                        player.scene = Scene3;
                        break;
                    // coasterPartIndex 4 leads to Scene4, which this file never creates.
                    case 4:
                        NextScreen = Scene4;
                        player.AssignParent(Scene4.Screen);
                        player.scene = Scene4;
                        break;
                }
            }
        }

        /// <summary>
        /// While punching within 2 units of the troll, it loses 0.5 health per frame. A hit
        /// particle appears every third such frame.
        /// </summary>
        private void CheckPlayerWar()
        {
            if (player.isAttacking)
            {
                if (Vector3.Distance(player.Position, caveTroll.body.Position) <= 2f)
                {
                    if (caveTroll.health >= 0.0f)
                    {
                        if (caveTroll.state != Enemy.EnemyState.Dead)
                        {
                            caveTroll.state = Enemy.EnemyState.Attacked;
                        }
                        caveTroll.health -= 0.5f;
                        particleTime++;
                        if (particleTime % 3 == 0)
                        {
                            monsterHitParticle.AddParticle(caveTroll.body.Position, Vector3.Zero);
                            particleTime = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Skull hazard in Scene1. It launches when the player is within 20 X of the next skull
        /// position, homes in at 0.15 per frame while spinning, hits, then flies off. The last
        /// position in the list never launches.
        /// </summary>
        private void CheckSkull()
        {
            if (!skull.isAttacking && !skull.IsEvading && currentSkullIndex != lstSkullPosition.Count - 1 && (lstSkullPosition[currentSkullIndex] - player.Position.X <= 20))
            {
                skull.isAttacking = true;
                skull.body.Position = new Vector3(lstSkullPosition[currentSkullIndex], 4f, 0f);
                skull.rotationSpeed = RandomVarClass.GetRandomInt(10, 15) * 0.01f;
            }
            if (skull.isAttacking)
            {

                // The target is the player's chest height, 2 units up, re-read every frame.
                skull.MoveToPosition = player.Position + new Vector3(0f, 2f, 0f);
                if (Vector3.Distance(skull.body.Position, skull.MoveToPosition) >= 1f)
                {
                    skull.body.Position += Vector3.Normalize(skull.MoveToPosition - skull.body.Position) * 0.15f;
                    skull.body.EulerRotation += new Vector3(0f, 0f, skull.rotationSpeed);
                }
                else
                {
                    skull.isAttacking = false;
                    skull.IsEvading = true;
                    skull.MoveToPosition = player.Position + new Vector3(-2f, 0f, 0f);
                    skull.speed = 0.1f;
                    // Punching with LanvaVik sends the skull up and forward, faster. Otherwise it
                    // drops back 2 units behind the player.
                    if (player.isAttacking && player.HasLanvaVik)
                    {
                        skull.MoveToPosition = player.Position + new Vector3(RandomVarClass.GetRandomInt(1, 10), 9f, 0f);
                        skull.speed = 0.2f;
                    }
                    player.isHitwithObject = true;
                    // Damage. With LanvaVik, a punch costs nothing and no punch costs 5. Without
                    // LanvaVik, no punch costs 10 and a punch costs 5.
                    if (player.HasLanvaVik)
                    {
                        if (!player.isAttacking)
                            player.health -= 5f;
                    }
                    else
                    {
                        if (!player.isAttacking)
                            player.health -= 10f;
                        else player.health -= 5f;
                    }
                    LeftVibration = 0.2f;
                    RightVibration = 0.3f;
                }
            }
            if (skull.IsEvading)
            {

                if (Vector3.Distance(skull.body.Position, skull.MoveToPosition) >= 1f)
                {
                    skull.body.Position += Vector3.Normalize(skull.MoveToPosition - skull.body.Position) * skull.speed;
                    skull.body.EulerRotation += new Vector3(0f, 0f, skull.rotationSpeed);

                }
                else
                {
                    skull.IsEvading = false;
                    // The index stops at the last entry.
                    if (currentSkullIndex < lstSkullPosition.Count - 1)
                    {
                        currentSkullIndex++;
                    }
                }
            }

        }
        /// <summary>
        /// Gondola hazard in Scene2. It spawns on the rider's curve within 1000 points of its index
        /// and slides backward along the curve, one point per frame, toward the rider, swaying.
        /// Contact within 1 unit hits and throws it off.
        /// </summary>
        private void CheckGandola()
        {
            if (!gandola.isAttacking && !gandola.IsEvading && currentGandolaIndex <= lstGandolaPoints.Count - 1 && (Math.Abs(lstGandolaPoints[currentGandolaIndex] - gandolaCurve.CoasterParts[0].index) <= 1000))
            {
                gandola.isAttacking = true;
                gandola.currentPosIndex = lstGandolaPoints[currentGandolaIndex];
                gandola.hook.Position = gandolaCurve.CoasterParts[0].extendedTrackPoints[gandola.currentPosIndex];
                gandola.body.Position = gandolaCurve.CoasterParts[0].extendedTrackPoints[gandola.currentPosIndex];
                gandola.body.EulerRotation = Vector3.Zero;
                gandola.hook.EulerRotation = Vector3.Zero;
            }
            if (gandola.isAttacking)
            {
                gandola.hook.Position = gandolaCurve.CoasterParts[0].extendedTrackPoints[gandola.currentPosIndex];
                gandola.body.Position = gandola.hook.Position - new Vector3(0, 1.5f, 0);
                // currentPosIndex counts down every frame with no lower bound check.
                gandola.currentPosIndex -= 1;
                // The body sways between Z -0.1 and 0.1 rad in steps of 0.008 (25 frames per
                // swing).
                if (tilt)
                {
                    gandola.body.EulerRotation += new Vector3(0, 0, 0.008f);
                    if (gandola.body.EulerRotation.Z >= 0.1f)
                    {
                        tilt = false;
                    }
                }
                else
                {
                    gandola.body.EulerRotation -= new Vector3(0f, 0f, 0.008f);
                    if (gandola.body.EulerRotation.Z <= -0.1f)
                    {
                        tilt = true;
                    }
                }
                if (Vector3.Distance(gandola.hook.Position, RollerCoaster.CurrentPosition) <= 1f)
                {
                    player.isHitwithObject = true;
                    gandola.isAttacking = false;
                    gandola.IsEvading = true;
                    hookOffset = 0f;
                    // Knocked 15 units below the rider's point. A LanvaVik punch also throws it 15
                    // units along +X.
                    gandola.MoveToPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.index] - new Vector3(0f, 15f, 0f);
                    if (player.HasLanvaVik)
                    {
                        if (!player.isAttacking)
                            player.health -= 5f;
                        else gandola.MoveToPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.index] - new Vector3(-15f, 15f, 0f);
                    }
                    else
                    {
                        if (!player.isAttacking)
                            player.health -= 10f;
                        else player.health -= 5f;
                    }
                    LeftVibration = 0.2f;
                    RightVibration = 0.3f;
                    // Picks one of the numbered treefall sounds at random.
                    gameAudio.SoundName = "treefall" + RandomVarClass.GetRandomInt(1, 4);
                    gameAudio.PlaySound();
                    if (currentGandolaIndex < lstGandolaPoints.Count - 1)
                    {
                        currentGandolaIndex++;
                    }
                }
            }
            if (gandola.IsEvading)
            {
                if (Vector3.Distance(gandola.body.Position, gandola.MoveToPosition) >= 1f)
                {
                    gandola.body.Position += Vector3.Normalize(gandola.MoveToPosition - gandola.body.Position) * 0.2f;
                    // While falling, the hook drifts an extra 0.1 per frame along X, so the two
                    // parts separate.
                    gandola.hook.Position = gandola.body.Position + new Vector3(hookOffset, 1.5f, 0);
                    hookOffset += 0.1f;
                    gandola.body.EulerRotation += new Vector3(0, 0, -0.07f);
                    gandola.hook.EulerRotation += new Vector3(0, 0, -0.09f);
                }
                else
                {
                    gandola.IsEvading = false;
                }
            }
        }

        /// <summary>
        /// Snow clumps on the gondola rope. Within 800 points of the next rope index, every idle
        /// clump is placed at that index on the current curve. Contact within 1 unit breaks it.
        /// </summary>
        private void CheckSnowOnRope()
        {
            if (currentSnowOnRopeIndex <= lstSnowRopes.Count - 1 && (Math.Abs(lstSnowRopes[currentSnowOnRopeIndex] - gandolaCurve.CoasterParts[0].index) <= 800))
            {
                foreach (SnowOnRope snowOnRope in lstSnowOnRopes)
                {
                    if (!snowOnRope.isAttacking)
                    {
                        snowOnRope.isAttacking = true;
                        snowOnRope.body.Visible = true;
                        if (RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count > 0)
                        {
                            snowOnRope.body.Position = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[lstSnowRopes[currentSnowOnRopeIndex]];
                            // The clump's roll follows the rope direction toward the next track
                            // point, so the index must not be the curve's last point.
                            snowOnRope.body.EulerRotation = new Vector3(0, 0, Util.AngleTo(snowOnRope.body.Position, RollerCoaster.CurrentCoasterPart.extendedTrackPoints[lstSnowRopes[currentSnowOnRopeIndex] + 1]).X);
                        }

                    }
                }
            }
            foreach (SnowOnRope snowOnRope in lstSnowOnRopes)
            {
                if (snowOnRope.isAttacking)
                {
                    if (Vector3.Distance(snowOnRope.body.Position, RollerCoaster.CurrentPosition) <= 1)
                    {
                        // LanvaVik gives a larger burst (5 particles against 2).
                        if (player.HasLanvaVik)
                        {
                            numOfParticles = 5;
                        }
                        else
                        {
                            numOfParticles = 2;
                        }
                        snowOnRope.body.Visible = false;
                        snowOnRope.isAttacking = false;
                        for (int i = 0; i < numOfParticles; i++)
                        {
                            snowOnRopeBlast.AddParticle(snowOnRope.body.Position, Vector3.Zero);
                        }
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        gameAudio.SoundName = "iceBreak" + RandomVarClass.GetRandomInt(1, 4);
                        gameAudio.PlaySound();
                        if (player.HasLanvaVik)
                        {
                            if (!player.isAttacking)
                                player.health -= 5f;
                        }
                        else
                        {
                            if (!player.isAttacking)
                                player.health -= 10f;
                            else player.health -= 5f;
                        }

                        // Advances once per hit clump. With two clumps at the same index, one rope
                        // index can advance the counter twice.
                        currentSnowOnRopeIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Ice stalactite in Scene1. It spawns 6 units up once the player is within 2 X of the next
        /// position, drops 0.1 per frame to Y = 4, then hits. The last position never spawns.
        /// </summary>
        private void CheckIceStallen()
        {
            if (!iceStallen.isAttacking && currentIceStallenIndex != lstIceStallensPosition.Count - 1 && (lstIceStallensPosition[currentIceStallenIndex] - player.Position.X <= 2))
            {
                iceStallen.isAttacking = true;
                iceStallen.body.Position = new Vector3(lstIceStallensPosition[currentIceStallenIndex], 6f, 0f);
                iceStallen.body.Visible = true;
            }
            if (iceStallen.isAttacking)
            {
                if (iceStallen.body.Position.Y >= 4f)
                {
                    iceStallen.body.Position -= new Vector3(0, 0.1f, 0);
                }
                else
                {
                    int numParticles = 5;
                    player.isHitwithObject = true;
                    LeftVibration = 0.2f;
                    RightVibration = 0.3f;
                    if (player.HasLanvaVik)
                    {
                        if (!player.isAttacking)
                            player.health -= 5f;
                        else numParticles = 5;
                    }
                    else
                    {
                        if (!player.isAttacking)
                            player.health -= 10f;
                        else player.health -= 5f;
                    }
                    iceStallen.isAttacking = false;
                    iceStallen.body.Visible = false;

                    currentIceStallenIndex++;
                    for (int i = 0; i < numParticles; i++)
                        IceStallenBlastParticle.AddParticle(iceStallen.body.Position + new Vector3(RandomVarClass.GetRandomInt(-2, 2), 0f, 0f), Vector3.Zero);

                }
            }
        }

        /// <summary>
        /// Skiing snowball in Scene3. It spawns 20 units above the track point within 300 points
        /// ahead, flies at 1–2 units per frame toward the player's chest, and hits when within 1
        /// unit.
        /// </summary>
        private void CheckSkingSnowBall()
        {
            if ((lstSkingSnow.Count != 0 && skingSnowBallIndex != lstSkingSnow.Count) && (lstSkingSnow[skingSnowBallIndex] - RollerCoaster.CurrentCoasterPart.index <= 300))
            {
                if (!skingSnowBall.isAttacking && skingSnowBallIndex < lstSkingSnow.Count)
                {
                    skingSnowBall.isAttacking = true;
                    skingSnowBall.body.Visible = true;
                    skingSnowBall.body.Position = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[lstSkingSnow[skingSnowBallIndex]] + new Vector3(0f, 20f, 0f);
                    skingSnowBall.rotationSpeed = RandomVarClass.GetRandomInt(10, 20) * 0.01f;
                    skingSnowBall.speed = RandomVarClass.GetRandomInt(10, 20) * 0.1f;
                }
                else
                {
                    skingSnowBall.MoveToPosition = player.Position + new Vector3(0f, 2f, 0f);
                    if (Vector3.Distance(skingSnowBall.body.Position, skingSnowBall.MoveToPosition) >= 1f)
                    {
                        skingSnowBall.body.Position -= Vector3.Normalize(skingSnowBall.body.Position - skingSnowBall.MoveToPosition) * skingSnowBall.speed;
                        skingSnowBall.body.EulerRotation += new Vector3(0f, 0f, skingSnowBall.rotationSpeed);
                    }
                    else
                    {
                        skingSnowBall.body.Visible = false;
                        skingSnowBall.isAttacking = false;
                        int numberofparticles = 10;
                        // Needs the avatar description to be loaded. It picks the impact sound by
                        // avatar body type.
                        if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Male)
                        {
                            gameAudio.SoundName = "kick3";
                            gameAudio.PlaySound();
                        }
                        else
                        {
                            gameAudio.SoundName = "womenblasts_Snow";
                            gameAudio.PlaySound();
                        }
                        player.isHitwithObject = true;
                        // With LanvaVik, a punch costs nothing and doubles the burst to 20
                        // particles.
                        if (player.HasLanvaVik)
                        {
                            if (!player.isAttacking)
                                player.health -= 5f;
                            else numberofparticles = 20;
                        }
                        else
                        {
                            if (!player.isAttacking)
                                player.health -= 10f;
                            else player.health -= 5f;
                        }
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        for (int i = 0; i < numberofparticles; i++)
                        {
                            sketSnowBlastParticle.AddParticle(skingSnowBall.body.Position, Vector3.Zero);
                        }
                        skingSnowBallIndex++;

                    }
                }
            }
        }
        /// <summary>
        /// Steady snowball on the current coaster part. It appears 2 units above its track point
        /// within 200 points ahead, settles down at 0.1 per frame, and breaks when the chair comes
        /// within 1 unit. Each part keeps its own index.
        /// </summary>
        private void CheckSteadySnowBall()
        {
            if ((RollerCoaster.CurrentCoasterPart.lstSteadySnowBall.Count != 0 && RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex != RollerCoaster.CurrentCoasterPart.lstSteadySnowBall.Count) && (RollerCoaster.CurrentCoasterPart.lstSteadySnowBall[RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex] - RollerCoaster.CurrentCoasterPart.index <= 200))
            {
                if (!steadySnowBall.isActive)
                {
                    steadySnowBall.isActive = true;
                    steadySnowBall.ball.Visible = true;
                    steadySnowBall.firstPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.lstSteadySnowBall[RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex]] + new Vector3(0, .3f, 0);
                    steadySnowBall.ball.Position = steadySnowBall.firstPosition + new Vector3(0, 2f, 0);
                }
                else
                {
                    // Stops settling within 0.2 units, so it does not jitter around its rest
                    // point.
                    if (Vector3.Distance(steadySnowBall.ball.Position, steadySnowBall.firstPosition) >= 0.2f)
                    {
                        steadySnowBall.ball.Position -= Vector3.Normalize(steadySnowBall.ball.Position - steadySnowBall.firstPosition) * 0.1f;
                    }
                    if (Vector3.Distance(chair.Position, steadySnowBall.ball.Position) <= 1f)
                    {
                        steadySnowBall.ball.Visible = false;
                        steadySnowBall.isActive = false;
                        if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Male)
                        {
                            gameAudio.SoundName = "kick3";
                            gameAudio.PlaySound();
                        }
                        else
                        {
                            gameAudio.SoundName = "womenblasts_Snow";
                            gameAudio.PlaySound();
                        }
                        player.isHitwithObject = true;
                        if (player.HasLanvaVik)
                        {
                            if (!player.isAttacking)
                                player.health -= 2f;
                        }
                        else
                        {
                            if (!player.isAttacking)
                                player.health -= 10f;
                            else player.health -= 2f;
                        }
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        // Twenty bursts placed 2 units from the chair toward the ball, at the
                        // ball's height.
                        for (int i = 0; i < 20; i++)
                        {
                            heading = Vector3.Normalize(steadySnowBall.ball.Position - chair.Position) * 2f;
                            Vector3 Position = chair.Position + heading;
                            Position = new Vector3(Position.X, steadySnowBall.ball.Position.Y, Position.Z);
                            snowBlastParticle3.AddParticle(Position, Vector3.Zero);
                            snowBlastParticle1.AddParticle(Position, Vector3.Zero);
                        }
                        RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex++;

                    }
                }
            }
        }

        /// <summary>
        /// Skiing tree in Scene3. It appears at its track point within 600 points ahead and is hit
        /// when the player comes within 1 unit. A LanvaVik punch knocks it flat; otherwise it bends
        /// back and springs up.
        /// </summary>
        private void CheckSkingTree()
        {
            if (lstSkingTree.Count != 0 && CurrentSkingTreeIndex <= lstSkingTree.Count - 1 && (lstSkingTree[CurrentSkingTreeIndex] - RollerCoaster.CurrentCoasterPart.index <= 600))
            {
                if (!tree.isActive && !tree.isHited)
                {
                    tree.body.EulerRotation = Vector3.Zero;
                    tree.isActive = true;
                    tree.body.Visible = true;
                    tree.body.Position = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[lstSkingTree[CurrentSkingTreeIndex]];
                }
            }
            if (tree.isActive && !tree.isHited)
            {
                if (Vector3.Distance(tree.body.Position, player.Position) <= 1)
                {
                    tree.isHited = true;
                    if (player.isAttacking)
                    {
                        tree.isAttacked = true;
                    }

                    {
                        int numofpart = 10;
                        if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Male)
                        {
                            gameAudio.SoundName = "kick3";
                            gameAudio.PlaySound();
                        }
                        else
                        {
                            gameAudio.SoundName = "womenblasts_Snow";
                            gameAudio.PlaySound();
                        }
                        player.isHitwithObject = true;
                        if (player.HasLanvaVik)
                        {
                            if (!player.isAttacking)
                                player.health -= 5f;
                            else numofpart = 20;
                        }
                        else
                        {
                            if (!player.isAttacking)
                                player.health -= 10f;
                            else player.health -= 5f;
                        }
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        for (int i = 0; i < numofpart; i++)
                        {
                            sketSnowBlastParticle.AddParticle(tree.body.Position, Vector3.Zero);
                        }
                        CurrentSkingTreeIndex++;
                    }
                }
            }
            if (tree.isHited)
            {
                // Knocked flat: rotates to -1.5 rad at 0.05 per frame, then is free for the next
                // index.
                if (player.HasLanvaVik && tree.isAttacked)
                {
                    tree.body.EulerRotation -= new Vector3(0f, 0f, 0.05f);
                    if (tree.body.EulerRotation.Z <= -1.5f)
                    {
                        tree.isHited = false;
                        tree.isActive = false;
                        tree.isAttacked = false;
                    }
                }
                else
                {
                    // Not knocked flat: bends to -0.5 rad and back to 0 (10 frames each way)
                    // before being freed.
                    if (!tree.restore)
                    {
                        tree.body.EulerRotation -= new Vector3(0f, 0f, 0.05f);
                        if (tree.body.EulerRotation.Z <= -.5f)
                        {
                            tree.restore = true;
                        }
                    }
                    else
                    {
                        tree.body.EulerRotation += new Vector3(0f, 0f, 0.05f);
                        if (tree.body.EulerRotation.Z >= 0f)
                        {
                            tree.restore = false;
                            tree.isHited = false;
                            tree.isActive = false;
                        }
                    }
                }
            }
        }
        #endregion
        private float leftVibration, rightVibration;

        /// <summary>
        /// Clears every hazard counter for a new ride. It must run before a ride so the lists are
        /// read from their start.
        /// </summary>
        private void ResetParams()
        {
            CurrentSnowBallIndex = 0;
            currentJunctionPoint = 0;
            currentGandolaIndex = 0;
            currentIceStallenIndex = 0;
            currentSkullIndex = 0;
            currentSnowOnRopeIndex = 0;
            CurrentSkingTreeIndex = 0;
            rollerCoaster.CoasterParts[0].currentSteadySnowBallIndex = 0;
            rollerCoaster.CoasterParts[1].currentSteadySnowBallIndex = 0;
            rollerCoaster.CoasterParts[2].currentSteadySnowBallIndex = 0;
            rollerCoaster.CoasterParts[3].currentSteadySnowBallIndex = 0;
        }

        /// <summary>
        /// Scene1 runs on its own state machine. Start shows the troll and claims level slot 1,
        /// then Run handles play until the player passes X = 540.
        /// </summary>
        private void UpDateScene1()
        {
            switch (Scene1.State)
            {
                case Scene.SceneState.Start:
                    caveTroll.body.Visible = true;
                    level1[1] = Scene1.Screen;
                    Scene1.State = Scene.SceneState.Run;
                    break;
                case Scene.SceneState.Run:
                    UpdateVibration();
                    if (player.Position.X > 540)
                    {
                        gameState = GamePlayState.Transition;
                        NextScreen = mainScene;
                    }
                    player.UpDate();
                    caveTroll.UpDate();
                    CheckPlayerWar();
                    CheckSkull();
                    CheckIceStallen();
                    break;
                case Scene.SceneState.Exit:
                    break;
                case Scene.SceneState.Reset:
                    break;
            }
        }
        int numOfParticles;
        /// <summary>
        /// Rolling snowball on the main curve. It spawns at its index once within 800 points and
        /// rolls back one point per frame toward the chair. It breaks on the chair, or on the
        /// steady snowball if that lies in its path.
        /// </summary>
        private void CheckSnowBallHit()
        {
            if (player.HasLanvaVik)
            {
                numOfParticles = 30;
            }
            else
            {
                numOfParticles = 5;
            }
            // Only one rolling ball at a time. The next index is taken only after the current one
            // is resolved.
            if (!snowBall.isActive && CurrentSnowBallIndex < lstSnowPoints.Count)
            {
                if (lstSnowPoints[CurrentSnowBallIndex] - rollerCoaster.CoasterParts[0].index <= 800)
                {
                    snowBall.isActive = true;
                    snowBall.ball.Visible = true;
                    snowBall.currentPosIndex = lstSnowPoints[CurrentSnowBallIndex];
                    if (!helpWindow.DisplayHelpWindow && snowBallCountforHelpWindow < 1)
                    {
                        helpWindow.SetParameters("Press (A) to Punch", helpWindowPosition, Color.White, Color.White);
                        helpWindow.DisplayHelpWindow = true;
                        snowBallCountforHelpWindow++;
                    }
                }
                if (helpWindow.DisplayHelpWindow && checkMessageTime.CheckTimeCounter(2))
                {
                    helpWindow.DisplayHelpWindow = false;
                }
            }
            else
            {
                if (snowBall.isActive)
                {
                    snowBall.ball.Position = rollerCoaster.CoasterParts[0].extendedTrackPoints[snowBall.currentPosIndex] + new Vector3(0f, 0.5f, 0);
                    snowBall.ball.EulerRotation -= new Vector3(0.05f, 0, 0);
                    // Stops at index 0 so it cannot run off the start of the list.
                    if (snowBall.currentPosIndex > 0)
                        snowBall.currentPosIndex--;
                    if (Vector3.Distance(chair.Position, snowBall.ball.Position) <= 1)
                    {
                        snowBall.ball.Visible = false;
                        snowBall.isActive = false;
                        if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Male)
                        {
                            gameAudio.SoundName = "kick3";
                            gameAudio.PlaySound();
                        }
                        else
                        {
                            gameAudio.SoundName = "womenblasts_Snow";
                            gameAudio.PlaySound();
                        }
                        player.isHitwithObject = true;
                        if (player.HasLanvaVik)
                        {
                            if (!player.isAttacking)
                                player.health -= 2f;
                        }
                        else
                        {
                            if (!player.isAttacking)
                                player.health -= 10f;
                            else player.health -= 2f;
                        }
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        for (int i = 0; i < numOfParticles; i++)
                        {
                            heading = Vector3.Normalize(snowBall.ball.Position - chair.Position) * 2f;
                            Vector3 Position = chair.Position + heading;
                            Position = new Vector3(Position.X, snowBall.ball.Position.Y, Position.Z);
                            snowBlastParticle3.AddParticle(Position, Vector3.Zero);
                            snowBlastParticle1.AddParticle(Position, Vector3.Zero);
                        }
                        CurrentSnowBallIndex++;

                    }
                    // A rolling ball that reaches the steady ball is destroyed without hurting the
                    // player.
                    if (Vector3.Distance(steadySnowBall.ball.Position, snowBall.ball.Position) <= 1)
                    {
                        snowBall.isActive = false;
                        snowBall.ball.Visible = false;
                        for (int i = 0; i < 3; i++)
                        {
                            Vector3 Position = steadySnowBall.ball.Position;
                            snowBlastParticle3.AddParticle(Position, Vector3.Zero);
                            snowBlastParticle1.AddParticle(Position, Vector3.Zero);
                        }
                        CurrentSnowBallIndex++;
                    }
                }

            }

        }
        /// <summary>
        /// Scene2 frame. The hook rides the gondola curve. The camera stops following for the last
        /// 1250 points, and the scene fades out 500 points before the end.
        /// </summary>
        private void UpdateScene2()
        {
            UpdateVibration();
            gandolaCurve.Update();
            hook.Position = RollerCoaster.CurrentPosition;
            hook.EulerRotation = RollerCoaster.CurrentRotation;
            // The avatar stops updating once health is gone, so its death pose holds.
            if (player.health > 0)
                player.UpDate();
            CheckEagle();
            CheckGandola();
            CheckSnowOnRope();
            if (gandolaCurve.CoasterParts[0].index <= gandolaCurve.CoasterParts[0].extendedTrackPoints.Count - 1250)
            {
                camera.Position = RollerCoaster.CurrentCameraPosition;
                camera.LookAt = RollerCoaster.CurrentCameraLookAt;
                gandolaBackground.EulerRotation += new Vector3(0f, .001f, 0f);
            }
            if (gandolaCurve.CoasterParts[0].index >= gandolaCurve.CoasterParts[0].extendedTrackPoints.Count - 500)
            {
                gameState = GamePlayState.Transition;
                NextScreen = mainScene;
            }
        }
        /// <summary>
        /// Scene3 frame. The board follows the skiing curve. The camera trails the player at a
        /// fixed Z of 50, and the scene ends 500 points before the curve's end.
        /// </summary>
        private void UpdateScene3()
        {
            UpdateVibration();
            snowBoardCurve.Update();
            skateBoard.Position = RollerCoaster.CurrentPosition;
            player.UpDate();
            camera.Position = player.Position - new Vector3(5f, -12f, 0);
            camera.Position = new Vector3(camera.Position.X, camera.Position.Y, 50f);
            camera.LookAt = player.Position + new Vector3(10f, 2f, 0f);
            CheckIceSculpture();
            CheckSkingSnowBall();
            CheckSkingTree();
            if (snowBoardCurve.CoasterParts[0].index >= snowBoardCurve.CoasterParts[0].extendedTrackPoints.Count - 500)
            {
                gameState = GamePlayState.Transition;
                NextScreen = mainScene;
            }
        }
        /// <summary>
        /// Ice sculptures in Scene3. Only one launches per index, guarded by lockIceSculpture. It
        /// is released once the hit sculpture has tipped past -1.57 rad. A sculpture 20 X behind
        /// the board is retired.
        /// </summary>
        private void CheckIceSculpture()
        {
            if (IceScluptureindex < lstIceSculPtureIndex.Count && lstIceSculPtureIndex[IceScluptureindex] - snowBoardCurve.CoasterParts[0].index <= 400)
            {
                foreach (IceSculpture iceSculpture in lstIceSculptures)
                {
                    if (!iceSculpture.isActive && !lockIceSculpture)
                    {
                        iceSculpture.isActive = true;
                        iceSculpture.body.Visible = true;
                        lockIceSculpture = true;
                        iceSculpture.body.Position = snowBoardCurve.CoasterParts[0].extendedTrackPoints[lstIceSculPtureIndex[IceScluptureindex]];
                        iceSculpture.body.EulerRotation = Vector3.Zero;
                        IceScluptureindex++;
                    }
                }
            }
            foreach (IceSculpture iceSculpture in lstIceSculptures)
            {
                if (iceSculpture.isActive && !iceSculpture.isHited)
                {
                    if (Vector3.Distance(skateBoard.Position, iceSculpture.body.Position) <= 1)
                    {
                        gameAudio.SoundName = "iceBreak" + RandomVarClass.GetRandomInt(1, 4);
                        gameAudio.PlaySound();
                        iceSculpture.isHited = true;
                        player.isHitwithObject = true;
                        if (player.HasLanvaVik)
                        {
                            // A LanvaVik punch shatters the sculpture. Without a punch it only
                            // tips over.
                            if (!player.isAttacking)
                                player.health -= 5f;
                            else
                            {
                                iceSculpture.body.Visible = false;
                                for (int i = 0; i < 20; i++)
                                {
                                    iceSculptureBlastParticle.AddParticle(iceSculpture.body.Position + new Vector3(0f, 1f, 0f), Vector3.Zero);
                                }
                            }
                        }
                        else
                        {
                            if (!player.isAttacking)
                                player.health -= 10f;
                            else player.health -= 5f;
                        }
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                    }
                }
                if (iceSculpture.isHited)
                {
                    if (iceSculpture.body.EulerRotation.Z >= -1.57f)
                    {
                        iceSculpture.body.EulerRotation -= new Vector3(0f, 0f, 0.1f);
                    }
                    else
                    {
                        iceSculpture.isHited = false;
                        lockIceSculpture = false;
                    }
                }
                if (iceSculpture.isActive && (skateBoard.Position.X - iceSculpture.body.Position.X >= 20))
                {
                    iceSculpture.isActive = false;
                }
            }
        }
        Texture2D buttonTexture_A, buttonTexture_B, buttonTexture_X, buttonTexture_Y;

        float leftVibrationLimit = 0.1f, rightVibrationLimit = 0.1f;
        float vibrationTime = 0.3f;

        bool lockEagle;
        Effect eagleEffect, skateFenceEffect, finishLineEffect;
        /// <summary>
        /// Puts the main ride back to its start: rumble settings, counters, coaster index 0 at
        /// speed 1, trunks restored and re-randomised, all timers cleared. CurrentSnowBallIndex is
        /// set to 1 after ResetParams zeroes it, so the first snow point is skipped.
        /// </summary>
        private void ResetMainScene()
        {
            LeftVibration = 0;
            RightVibration = 0;
            vibrationTime = 0.3f;
            leftVibrationLimit = 0.1f;
            rightVibrationLimit = 0.1f;
            helpWindow.Visible = true;
            ResetParams();
            Engine.GamePadDevice.SetVibration(0, 0);
            RollerCoaster.CurrentCoasterPart = rollerCoaster.CoasterParts[0];
            rollerCoaster.CoasterParts[0].index = 0;
            RollerCoaster.CurrentCoasterPart.speed = 1;
            snowBallCountforHelpWindow = 0;
            CurrentSnowBallIndex = 1;
            currentJunctionPoint = 0;
            pressXActive = false;
            player.AssignParent(mainScene.Screen);
            // The intro uses the idle pose. A reset after the offer shows the avatar celebrating.
            if (gameState == GamePlayState.IntroScreen)
            {
                player.PlayerAvatar.CurrentAnimationType = AnimationType.Idle;
            }
            else
            {
                player.PlayerAvatar.CurrentAnimationType = AnimationType.Celebrate;
            }
            player.UpDate();
            // Shared objects (skybox, mountains, fps counter) are moved back under the main
            // screen, since side scenes take them over.
            skybox.AssignParent(mainScene.Screen);
            mountain.AssignParent(mainScene.Screen);
            for (int i = 0; i < 3; i++)
            {
                sideMountains[i].AssignParent(mainScene.Screen);
            }
            fps.AssignParents(mainScene.Screen);
            // Camera offsets for riding in the chair, slightly above and behind the seat.
            RollerCoaster.camOffset = new Vector3(0f, 0.7f, 1.4f);
            RollerCoaster.camLookOffset = new Vector3(0f, 0.4f, -3f);
            player.Reset();
            mainScene.Reset();
            foreach (TreeTrunk tree in lstTrunks)
            {
                tree.Trunk.Position = tree.firstPosition;
                tree.Trunk.EulerRotation = tree.firstEulerRotation;
                tree.Trunk.Visible = true;
                tree.isActive = false;
                tree.isHited = false;
                tree.isFixed = RandomVarClass.GetRandomInt(0, 11) < 7 ? false : true;
            }
            snowBall.isActive = false;
            highestReached = false;
            transitionAlpha = 0.0f;
            steadySnowBall.isActive = false;
            checkMessageTime.Reset();
            checkPaticleTime.Reset();
            checkVibrationTime.Reset();
            checkDeathTime.Reset();
            player.PlayerAvatar.loop = true;
        }
        /// <summary>
        /// Scene1 is a side-scroller. The player starts at X = -30 facing +X, and the camera
        /// returns to its saved side view.
        /// </summary>
        private void ResetScene1()
        {
            LeftVibration = 0;
            RightVibration = 0;
            vibrationTime = 0.05f;
            leftVibrationLimit = 0f;
            rightVibrationLimit = 0f;
            Engine.GamePadDevice.SetVibration(0, 0);
            camera.Position = oldCameraPos;
            camera.LookAt = oldCameraLookAt;
            player.AssignParent(Scene1.Screen);
            fps.AssignParents(Scene1.Screen);
            skybox.AssignParent(Scene1.Screen);
            player.Reset();
            player.Position = new Vector3(-30, 0, 0);
            player.rotation = new Vector3(0, -1.57f, 0);
            mainScene.Reset();
            caveTroll.Reset();
        }
        /// <summary>
        /// Scene2 moves the current curve to the gondola path at index 20 and runs one update, so
        /// the hook, player and camera start in place before the first frame.
        /// </summary>
        private void ResetScene2()
        {
            LeftVibration = 0;
            RightVibration = 0;
            vibrationTime = 0.05f;
            leftVibrationLimit = 0f;
            rightVibrationLimit = 0f;
            Engine.GamePadDevice.SetVibration(0, 0);
            RollerCoaster.camOffset = new Vector3(20f, 1f, -11f);
            RollerCoaster.camLookOffset = new Vector3(0f, 0f, -10f);
            RollerCoaster.CurrentCoasterPart = gandolaCurve.CoasterParts[0];
            RollerCoaster.CurrentCoasterPart.index = 20;
            player.AssignParent(Scene2.Screen);
            player.Reset();
            mainScene.Reset();
            camera.Position = oldCameraPos;
            camera.LookAt = oldCameraLookAt;
            fps.AssignParents(Scene2.Screen);
            player.PlayerAvatar.CurrentAnimationType = AnimationType.Run;
            gandolaCurve.Update();
            hook.Position = RollerCoaster.CurrentPosition;
            hook.EulerRotation = RollerCoaster.CurrentRotation;
            hook.Visible = false;
            player.UpDate();
            camera.Position = RollerCoaster.CurrentCameraPosition;
            camera.LookAt = RollerCoaster.CurrentCameraLookAt;
            skingSnowBallIndex = 0;
        }
        /// <summary>
        /// Scene3 moves the current curve to the skiing path at index 250 with speed varying from 2
        /// to 3. The sculpture list is rewound, and both sculptures wait at the first index.
        /// </summary>
        private void ResetScene3()
        {
            LeftVibration = 0;
            RightVibration = 0;
            vibrationTime = 0.05f;
            leftVibrationLimit = 0f;
            rightVibrationLimit = 0f;
            Engine.GamePadDevice.SetVibration(0, 0);

            RollerCoaster.camOffset = new Vector3(30f, 10f, -10f);
            RollerCoaster.camLookOffset = new Vector3(0f, 0f, -11f);
            RollerCoaster.CurrentCoasterPart = snowBoardCurve.CoasterParts[0];
            RollerCoaster.CurrentCoasterPart.index = 250;
            RollerCoaster.CurrentCoasterPart.minSpeed = 2;
            RollerCoaster.CurrentCoasterPart.maxSpeed = 3;
            RollerCoaster.CurrentCoasterPart.speedVariation = true;
            IceScluptureindex = 0;
            skingSnowBallIndex = 0;
            lockIceSculpture = false;
            foreach (IceSculpture iceSculpture in lstIceSculptures)
            {
                iceSculpture.isActive = false;
                iceSculpture.isHited = false;
                // This needs lstIceSculPtureIndex to be non-empty, since IceScluptureindex is 0
                // here.
                iceSculpture.body.Position = snowBoardCurve.CoasterParts[0].extendedTrackPoints[lstIceSculPtureIndex[IceScluptureindex]];
                iceSculpture.body.EulerRotation = new Vector3(0, 0.8f, 1.75f);
            }
            player.AssignParent(Scene3.Screen);
            player.PlayerAvatar.CurrentAnimationType = AnimationType.Jump;
            player.Reset();
            mainScene.Reset();
            fps.AssignParents(Scene3.Screen);
            snowBoardCurve.Update();
            skateBoard.Position = RollerCoaster.CurrentPosition - new Vector3(0, 0.1f, 0);
            player.UpDate();
            camera.Position = player.Position - new Vector3(5f, -12f, 0);
            camera.Position = new Vector3(camera.Position.X, camera.Position.Y, 50f);
            camera.LookAt = player.Position + new Vector3(10f, 2f, 0f);

        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // While the loader runs, only the 2D loading screen is drawn, because the engine's
            // scene objects may be incomplete.
            if (!isLoadingContent)
                Engine.Draw(gameTime, ComponentOfType.ThirdPass);

            base.Draw(gameTime);
            Engine.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            if (isLoadingContent)
            {
                Engine.SpriteBatch.Draw(backGroundTexture, rectangle, Color.White);
                Engine.SpriteBatch.DrawString(menuFont, threadMessage, loadingTextPos, Color.Black);
                // The spinner turns 5 * 0.01 = 0.05 rad per frame about its centre (128, 128).
                Engine.SpriteBatch.Draw(loadingTex, new Vector2(725, 340), null, Color.WhiteSmoke, RotationAngle * 0.01f,
                                                  new Vector2(128, 128), 0.3f, SpriteEffects.None, 0);

                RotationAngle += 5;
            }
            if (level1[1].Visible)
            {
                if (level1[1] == introScreen)
                {
                    if (gameState == GamePlayState.AskForLanvaVik)
                    {
                        Engine.SpriteBatch.Draw(lanvavikBackgroundTex, new Vector2(), rectangle, Color.White, 0f, Vector2.Zero, 1, SpriteEffects.None, 1);
                        Engine.SpriteBatch.Draw(girlAskTexture, new Vector2(600, 100), rectangle, Color.Bisque, 0, Vector2.Zero, girlMessageScale, SpriteEffects.None, 1);
                        Engine.SpriteBatch.Draw(btnTexture, new Vector2(310, 300), rectangle, Color.Azure, 0, Vector2.Zero, answerButtonsScale, SpriteEffects.None, 1);
                        // After the buttons finish growing, the "Dare to Refuse" line pulses.
                        // scale runs up from below 1 to 2 and drops back to 0.5, and the text
                        // shows only while scale is between 1 and 2.
                        if (answerButtonsScale >= 1)
                        {
                            if (scale < 1.0f)
                            {
                                scale += 0.01f;
                            }
                            else
                            {
                                scale += 0.01f;
                                if (scale < 2f)
                                {
                                    Engine.SpriteBatch.DrawString(menuFont, "Dare to Refuse the Offer", new Vector2(330, 400), Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                                }
                                else scale = 0.5f;
                            }
                        }
                    }
                    if (gameState == GamePlayState.IntroScreen)
                    {
                        // The title alternates red and yellow every 20 frames (textColorTimer
                        // climbs by 0.05 to 1).
                        textColorTimer += 0.05f;
                        if (textColorTimer >= 1)
                        {
                            if (textColor == Color.Red)
                                textColor = Color.Yellow;
                            else textColor = Color.Red;
                            textColorTimer = 0.0f;
                        }
                        // The arrow slides right 30 pixels and jumps back.
                        if (MoveInX >= 30)
                        {
                            MoveInX = 0;
                        }
                        else
                            MoveInX++;
                        Engine.SpriteBatch.Draw(introBackgroundTex, new Vector2(), rectangle, Color.AliceBlue);
                        Engine.SpriteBatch.Draw(introTextTexture, new Vector2(687, 41), rectangle, textColor, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                        Engine.SpriteBatch.Draw(ArrowTexture, new Vector2(850 + MoveInX, 400), rectangle, Color.Green, 0, Vector2.Zero, .5f, SpriteEffects.None, 1);
                        Engine.SpriteBatch.DrawString(screenFont, message, new Vector2(440, 180), Color.White);
                    }
                }
                
                if (gameState == GamePlayState.End)
                {
                    textColorTimer += 0.05f;
                    if (textColorTimer >= 1)
                    {
                        if (textColor == Color.Red)
                            textColor = Color.Yellow;
                        else textColor = Color.Red;
                        textColorTimer = 0.0f;
                    }
                        Engine.SpriteBatch.Draw(introBackgroundTex, new Vector2(), rectangle, Color.AliceBlue);
                        Engine.SpriteBatch.Draw(introTextTexture, new Vector2(687, 41), rectangle, textColor, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                        Engine.SpriteBatch.DrawString(screenFont, message, new Vector2(440, 180), Color.White);
                        Engine.SpriteBatch.Draw(messageBoxTexture, new Vector2(200, 200), rectangle, Color.Black, 0f, Vector2.Zero, scale, SpriteEffects.None, 1);
                        Engine.SpriteBatch.DrawString(screenFont, message, new Vector2(200, 200), Color.Black);
                        buttonTexRect.X = 780;
                        buttonTexRect.Y = 620;
                        buttonTexRect.Width = 40;
                        buttonTexRect.Height = 40;
                        Engine.SpriteBatch.Draw(buttonTexture_A, buttonTexRect, Color.White);
                        Engine.SpriteBatch.DrawString(menuFont, "Continue", new Vector2(850, 620), Color.DarkGray);
                }
                if (loaded && player.PlayerAvatar.avatarDescription != null)
                {
                    player.PlayerAvatar.Draw();
                }
                // The fade overlay is drawn after the avatar so the avatar fades with the scene.
                if (isDrawTrasitionTexture)
                    Engine.SpriteBatch.Draw(transitionTexture, new Vector2(), rectangle, bgcolor, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

                if (loaded && player.PlayerAvatar.avatarDescription != null)
                {
                    if (CurrentScene == Scene2 && player.health > 0)
                    {
                        // In Scene2 the hook is attached to the avatar's hand (bone 42) while it
                        // is alive.
                        player.PlayerAvatar.DrawProp(hook, 42);
                    }
                    if ((gameState == GamePlayState.End) && (player.health > 0f))
                        player.PlayerAvatar.DrawProp(lanvavikObject, 49);
                }
                if (CurrentScene != null)
                {
                    if (CurrentScene != Scene4 && gameState != GamePlayState.Transition && gameState != GamePlayState.IntroScreen && gameState != GamePlayState.AskForLanvaVik && gameState != GamePlayState.End)
                    {
                        player.Draw();
                    }
                    if (CurrentScene == Scene1 && gameState != GamePlayState.Transition && gameState != GamePlayState.IntroScreen && gameState != GamePlayState.AskForLanvaVik)
                    {
                        caveTroll.Draw();
                    }
                }
            }
            if (helpWindow != null && ValdaLor.Engine.StateOfGame == StateOfGame.Game && helpWindow.parent.Visible)
            {
                helpWindow.Draw();
            }
            if (levelManager.levelManagerState == LevelManagerState.MenuState)
                levelManager.MenuSystem.Draw();
            if(LevelManager.confirmExit)
            {
                levelManager.Draw();
            }
            Engine.SpriteBatch.End();
            // SpriteBatch was started with SaveStateMode.None, so the 3D render states it changed
            // are restored by hand for the next frame's models.
            Engine.GraphicsDevice.RenderState.PointSpriteEnable = false;
            Engine.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            Engine.GraphicsDevice.RenderState.DepthBufferEnable = true;
            Engine.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            Engine.GraphicsDevice.RenderState.AlphaTestEnable = false;
            Engine.GraphicsDevice.SamplerStates[0].AddressU =TextureAddressMode.Wrap;
            Engine.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
        }
        int CurrentSkingTreeIndex = 0;
        Rectangle rectangle, buttonTexRect, lanvaVikRectangle,buttonsDisplayRect ;
        int MoveInX = 0;
        CheckTime checkMessageTime, checkPaticleTime, checkVibrationTime,checkDeathTime;
        string message = String.Empty;
        /// <summary>
        /// Side-view camera used when entering Scenes 1 and 2.
        /// </summary>
        Vector3 oldCameraPos = new Vector3(-24,2,18), oldCameraLookAt = new Vector3(-24, 1, 0);
        #region User_Defined_Fields and Events and Structs
        float hookOffset;
        float rotOffset;
        float particleTime;
        float mainCurveDetails;
        float girlMessageScale;
        float answerButtonsScale;
        Vector3 heading;
        bool tilt;
        bool lockIceSculpture;
        int IceScluptureindex;
        Enemy caveTroll;
        GameScreen introScreen;
        GameObject mountain;
        GameObject[] sideMountains = new GameObject[3];
        FrameRateCounter fps;
        Vector2 loadingTextPos;
        Texture2D loadingTex;
        GameObject coasterStation, caveEnd, caveFinish, gandolaBackground, gandolaFinishBoard;
        Skull skull;
        IceStallen iceStallen;
        Gandola gandola;
        SkingSnowBall skingSnowBall;
        SnowBall snowBall;
        SnowBall steadySnowBall;
        Tree tree;
        float transitionAlpha = 0f;
        bool highestReached;
        bool pressXActive;
        bool pressXDecisionTaken;
        int currentJunctionPoint;
        bool loaded;
        int snowBallCountforHelpWindow, treeCountforHelpWindow;
        int CurrentSnowBallIndex;
        bool isTransition;
        Color bgcolor, textColor;
        bool isDrawTrasitionTexture;
        float textColorTimer = 1f;
        float scale = 0.15f;
        float RotationAngle;
        bool highestScaleReached;
        #endregion
        ParticleSystem monsterHitParticle;
        List<SnowOnRope> lstSnowOnRopes = new List<SnowOnRope>();
        List<int> lstSnowRopes = new List<int>();
        #region USER DEFINED GAME OBJECTS
        GameObject hook, rope;
        #endregion
        #region SOUND AND PARTICLES
        ParticleSystem iceSculptureBlastParticle, sketSnowBlastParticle;
        ParticleSystem snowBlastParticle1, snowBlastParticle2, snowBlastParticle3, eagleFeather, TrunkBlast, TrunkBlast1,IceStallenBlastParticle,
            endBoardBlast,snowOnRopeBlast;
        List<Texture2D> eagleFeatherText = new List<Texture2D>();
        Sound gameAudio;
        #endregion
        Effect multiLights, bumpMap;
        List<int> lstSkingSnow = new List<int>();
        List<int> lstSkingTree = new List<int>();
        HelpWindow helpWindow;
        Thread loadingContentThread;
        string threadMessage = String.Empty;
        bool isLoadingContent;

        /// <summary>
        /// Shared state for homing hazards. isAttacking means flying at the player, IsEvading means
        /// flying away after contact. Both false means free for the next launch.
        /// </summary>
        private class Eagle
        {
            internal GameObject body;
            internal Vector3 MoveToPosition;
            internal bool isAttacking;
            internal bool IsEvading;
            internal float speed = 0.2f;
        }
        /// <summary>
        /// firstPosition is the steady ball's resting point. currentPosIndex is the rolling ball's
        /// place on the main curve.
        /// </summary>
        private class SnowBall
        {
            internal GameObject ball;
            internal int firstPosIndex;
            internal int currentPosIndex;
            internal Vector3 firstPosition;
            internal bool isActive;
            internal float speed = 1f;
        }
        /// <summary>
        /// firstPosition and firstEulerRotation are saved so ResetMainScene can stand each trunk
        /// back up.
        /// </summary>
        private class TreeTrunk
        {
            internal GameObject Trunk;
            internal GameObject root;
            internal bool isActive;
            internal bool isHited;
            internal bool isFixed;
            internal int firstPositionIndex;
            internal Vector3 firstEulerRotation;
            internal Vector3 moveOutPosition;
            internal Vector3 firstPosition;
            internal float speed = 0.005f;
        }
        private class IceSculpture
        {
            internal GameObject body;
            internal bool isActive;
            internal bool isHited;
            internal bool isAttacked;
            internal int firstPositionIndex;
        }
        private class Skull : Eagle
        {
            internal float rotationSpeed;
        }
        private class IceStallen : Eagle
        {
        }
        /// <summary>
        /// Gondola keeps the hook and body as separate objects so they can fly apart after a hit.
        /// </summary>
        private class Gandola
        {
            internal GameObject hook;
            internal GameObject body;
            internal Vector3 MoveToPosition;
            internal int currentPosIndex;
            internal bool isAttacking;
            internal bool IsEvading;
            internal float speed = 0.2f;
        }
        private class SnowOnRope : Eagle
        {
        }
        private class SkingSnowBall : Skull
        {
        }
        private class Tree : IceSculpture
        {
            internal bool restore;
        }
        #endregion
    }
}
