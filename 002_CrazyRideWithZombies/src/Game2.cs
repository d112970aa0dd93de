#region Using Statements

using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;
using ValdaLor;
using SgMotion;

#endregion

namespace CrazyRideWithZombies
{
    public class Game2 : Microsoft.Xna.Framework.Game
    {

        #region Variables Declaration

        /// <summary>
        /// Per-frame step for several movements: the avatar walk on the intro and end screens, a
        /// rock settling onto the track, hit trunks and zombies flying off, and the chair sinking
        /// after death. ResetMainScene also uses it as the resting vibration level. Example: the
        /// intro walk from X = -9 to X = 7 takes 16 / 0.1 = 160 frames.
        /// </summary>
        float worldScale = 0.1f;
        /// <summary>
        /// Also passed to the editor as its MoveScale, used as the bounding-box size of the
        /// mountain objects, and assigned as player.health when the player goes back to the menu.
        /// </summary>
        float moveScale = 100; //scaling factor - 100 assigned so positions and impulse/force scale better

        string userPreferencesFile = "UserPreferences.xml";

        // store the current user preferences
        LightingSystemPreferences preferences;

        /// <summary>
        /// Unloaded in UnloadContent together with sceneInterface.
        /// </summary>
        LightingSystemManager lightingSystemManager;
        /// <summary>
        /// Dynamic and static objects, the light rig and the avatar are all submitted to this
        /// interface; Update calls its Update each frame, and Draw wraps its RenderManager.Render
        /// in Begin/EndFrameRendering.
        /// </summary>
        SceneInterface sceneInterface;
        LightingSystemEditor editor;

        /// <summary>
        /// Its static DisplayComplete flag gates both Update, which leaves SunburnScreen only after
        /// it turns true, and Draw, which draws only the components until then.
        /// </summary>
        SplashScreenGameComponent splashScreenGameComponent;
        
        /// <summary>
        /// Carries the camera view, projection and environment into each SunBurn frame; Draw begins
        /// and ends it around the scene interface's frame.
        /// </summary>
        SceneState sceneState;
        /// <summary>
        /// Loaded from content at the end of LoadMainScene; ResetMainScene turns its fog on only
        /// for the Fog theme.
        /// </summary>
        SceneEnvironment environment;

        /// <summary>
        /// Null until the first ride starts from the intro screen, then mainScene. NextScreen is
        /// the scene ShowTransition switches to at the peak of a fade, and mainScene, with index 0,
        /// is the only scene built in this class.
        /// </summary>
        Scene CurrentScene;
        Scene NextScreen;
        Scene mainScene;

        /// <summary>
        /// Drives the switch in Update: SunburnScreen, FlashScreen and Menu at start-up, then
        /// IntroScreen, Run, Transition and End for each ride. LoadContent sets SunburnScreen;
        /// InitializeAssets, the loader block, ShowTransition, UpDateScene and the back-to-menu
        /// block also assign it.
        /// </summary>
        GamePlayState gameState;

        /// <summary>
        /// Stays None until the theme screen is active; CheckGameInfo then casts the selected item
        /// index to this enum, so the menu order Day, Night, Fog must match the enum values 0, 1,
        /// 2. ResetMainScene and CheckSteadySnowBall read it to set fog and light levels.
        /// </summary>
        EnvironmentTheme gameEnvironmentTheme = EnvironmentTheme.None;

        GraphicsDeviceManager graphics;

        GraphicsDevice device;

        BasicEffect basicEffect;

        Texture2D road;
        Texture2D junctext;

        GameObject skateBoard;
        GameObject skateField;
        GameObject skateFence;
        GameObject endPlatform;
        GameObject scateBoard;
        GameObject scateFieldBackground;
        GameObject skateFieldAd;
        GameObject oldspiceObject;

        private Chair chair;
        SunburnObject aim;

        /// <summary>
        /// Boundary corners handed to every GameObject's SetBoundaryPoints: a cube 20000 units
        /// across, centred on the origin.
        /// </summary>
        Vector3 minPos = new Vector3(-10000, -10000, -10000);
        Vector3 maxPos = new Vector3(10000, 10000, 10000);

        Camera camera;

        SpriteFont menuFont;
        SpriteFont screenFont;
        SpriteFont fpsFont;
        SpriteFont helpWindowFont;
        SpriteFont howToPlayFont;

        FontManager fntMgr;

        KeyboardDevice keyboardDevice;
        GamepadDevice gamePadDevice;

        /// <summary>
        /// The instance's Update advances the coaster; the ride state itself is read through
        /// RollerCoaster's static members such as CurrentCoasterPart, CurrentPosition and
        /// CurrentCameraPosition.
        /// </summary>
        RollerCoaster rollerCoaster;

        LevelManager levelManager;
        /// <summary>
        /// Slot 1 of this level holds either the intro screen or the current scene's screen; its
        /// Initialized flag and that screen's visibility start the loader in Update.
        /// </summary>
        Level level1;

        Texture2D backGroundTexture;
        Texture2D transitionTexture;
        Texture2D oldSpiceTex;
        Texture2D introBackgroundTex;
        Texture2D oldspiceBackgroundTex;
        Texture2D girlAskTexture;
        Texture2D btnTexture;
        Texture2D introTextTexture;
        Texture2D messageBoxTexture;
        Texture2D ArrowTexture;
        Texture2D controlBackground;
        Texture2D nightEffectTex;

        Player player;

        /// <summary>
        /// Filled once in LoadMainScene, one TreeTrunk per entry of lstTrunkPoints; CheckTrunkHit
        /// walks it each Run frame and ResetMainScene restores every entry.
        /// </summary>
        List<TreeTrunk> lstTrunks = new List<TreeTrunk>();

        /// <summary>
        /// Snowball trigger points in curve units. LoadMainScene multiplies each entry in place by
        /// CurrentCoasterPart.Details (20), turning them into extendedTrackPoints indices: 96
        /// becomes 1920. Because the scaling is in place, LoadMainScene must run only once.
        /// CheckSnowBallHit reads them in ascending order through CurrentSnowBallIndex.
        /// </summary>
        List<int> lstSnowPoints = new List<int>()
        { 96, 141, 292, 357, 489, 698, 789, 830, 968, 1012, 1128, 1212, 1255, 1330, 1397, 1520, 1598
        , 1661, 1790, 1820, 1997, 2175, 2245, 2319, 2382, 2470, 2551, 2758, 2848, 2961 };

        /// <summary>
        /// Zombie trigger points, used directly as extendedTrackPoints indices without scaling.
        /// CheckZombieHit takes them in order, and LoadMainScene keeps rocks at least 300 indices
        /// away from each.
        /// </summary>
        List<int> lstZombiePoints = new List<int>() { 2240, 4957, 7980, 12460, 18000, 19890, 26708, 29990, 31025, 33091, 37000, 41000, 45000, 52000, 56000 };

        /// <summary>
        /// Track-gap start indices, unscaled and ascending. Entry i pairs with
        /// lstTrackBreakingEndPoints[i] and with lstBrokenTracks[i], so all three must keep the
        /// same length, 11 here, the count InitializeAssets loads.
        /// </summary>
        List<int> lstTrackBreakingStartPoints = new List<int>() { 16380, 22720, 29200, 31260, 33420, 34960, 37160, 39200, 45060, 48700, 52020 };

        /// <summary>
        /// End of each gap: a chair strictly between start and end that is not jumping dies.
        /// Example: gap 0 spans 16380 to 16660.
        /// </summary>
        List<int> lstTrackBreakingEndPoints = new List<int>() { 16660, 23000, 29480, 31540, 33510, 35240, 37440, 39480, 45340, 49000, 52300 };

        /// <summary>
        /// Trunk root positions. lstTrunkRotation (degrees about Y) and lstTrunkIndex (curve units,
        /// scaled by Details into the index at which the trunk starts falling) run parallel to this
        /// list, so all three need the same length, ten here.
        /// </summary>
        List<Vector3> lstTrunkPoints = new List<Vector3>() { new Vector3(-13.341f, 25.531f, -15.661f), new Vector3(17.31f, 24f, 11f), new Vector3(-12.45f, 24.6f, 6.5f), new Vector3(13.5f, 23.96f, -15.7f), new Vector3(14.04f, 17.07f, -21.2f),
        new Vector3(-1.4f, 11.125f, 25.56f), new Vector3(-19.74f, 13.573f, -19.44f), new Vector3(-9.9f,-0.2f, 37.82f), new Vector3(-25.278f, 2.172f, 26.88f), new Vector3(38.75f, -7.8f, -5.3f) };

        List<float> lstTrunkRotation = new List<float>() { -60f, 0f, 0f, 0, 30f, -45f, 0f, -90f, 0f, 0f };

        List<int> lstTrunkIndex = new List<int>() { 578, 445, 529, 388, 641, 1163, 942, 2187, 1693, 2649 };

        bool isTransition = false;

        ParticleSystem monsterHitParticle;

        Sound gameAudio;

        Microsoft.Xna.Framework.Graphics.Effect multiLights;
        Microsoft.Xna.Framework.Graphics.Effect bumpMap;

        HelpWindow helpWindow;
        /// <summary>
        /// Non-null only while InitializeAssets runs on it; threadMessage is the text Draw shows
        /// meanwhile, and isLoadingContent switches Draw to the loading screen.
        /// </summary>
        Thread loadingContentThread;
        string threadMessage = string.Empty;
        bool isLoadingContent = false;

        /// <summary>
        /// One device per PlayerIndex. SelectGamePadDevice points Engine.GamePadDevice at whichever
        /// of these last showed input, so vibration and button checks follow the controller in use.
        /// </summary>
        GamepadDevice gamePadDevice1, gamePadDevice2, gamePadDevice3, gamePadDevice4;

        /// <summary>
        /// Backing fields for the vibration properties; Game2_VibrationChanged sends both to the
        /// current pad.
        /// </summary>
        private float leftVibration, rightVibration;

        /// <summary>
        /// Subscribed in LoadContent. The property setters only test it for a subscriber and then
        /// call Game2_VibrationChanged themselves, so before LoadContent an assignment changes only
        /// the field and never reaches the pad.
        /// </summary>
        private event EventHandler VibrationChanged;

        /// <summary>
        /// Left motor strength. Every set pushes both motor values to Engine.GamePadDevice, even
        /// when the value is unchanged.
        /// </summary>
        public float LeftVibration
        {
            get { return leftVibration; }
            set
            {
                leftVibration = value;
                if (VibrationChanged != null)
                {
                    Game2_VibrationChanged(null, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Right motor strength, with the same push-on-set behaviour as LeftVibration.
        /// </summary>
        public float RightVibration
        {
            get { return rightVibration; }
            set
            {
                rightVibration = value;
                if (VibrationChanged != null)
                {
                    Game2_VibrationChanged(null, EventArgs.Empty);
                }
            }
        }
        
        /// <summary>
        /// UpdateVibration lowers each motor by 0.02 every vibrationTime until it reaches its
        /// limit. ResetMainScene restores 0.1, 0.1 and 0.3 for a ride; ResetVibrationConditions
        /// sets all three to 0 when a ride ends, so the motors settle at zero.
        /// </summary>
        private float leftVibrationLimit = 0.1f, rightVibrationLimit = 0.1f, vibrationTime = 0.3f;

        /// <summary>
        /// Interval timers polled with CheckTimeCounter: the message timer closes the help window,
        /// the vibration timer paces the decay, and the death timer delays the fade after the
        /// player dies. All four are reset together when a ride starts and when returning to the
        /// menu.
        /// </summary>
        CheckTime checkMessageTime, checkPaticleTime, checkVibrationTime, checkDeathTime;

        GameScreen introScreen;

        /// <summary>
        /// One rock object reused for every entry of CurrentCoasterPart.lstSteadySnowBall;
        /// CheckSteadySnowBall moves it to the current entry each time it activates.
        /// </summary>
        SnowBall steadySnowBall;

        Texture2D messagebox1;
        Texture2D messagebox2;

        /// <summary>
        /// Filled on the loader thread by InitializeAssets; entry i is the piece that drops away
        /// before gap i.
        /// </summary>
        List<SunburnObject> lstBrokenTracks = new List<SunburnObject>();

        SgMotion.SkinnedModel animationModel;
        AnimationGO ago;

        Microsoft.Xna.Framework.Graphics.Effect eagleEffect;

        Microsoft.Xna.Framework.Graphics.Effect skateFenceEffect;

        Microsoft.Xna.Framework.Graphics.Effect finishLineEffect;

        CheckTime checkFlashScreenTime;
        VideoPlayer videoPlayer;
        Video myLogoVideo;

        ParticleSystem snowBlastParticle1;
        ParticleSystem snowBlastParticle2;
        ParticleSystem snowBlastParticle3;
        ParticleSystem TrunkBlast;
        ParticleSystem TrunkBlast1;
        ParticleSystem rockInCaveBlast;
        ParticleSystem zombieBlood;

        GameObject hook;
        GameObject rope;

        Texture2D oldSpiceWindowTex;

        List<Texture2D> eagleFeatherText = new List<Texture2D>();

        /// <summary>
        /// pausedForGuide records a pause not started by the user; pausedForConnectionLost marks a
        /// pause caused by a lost controller, so CheckControllerConnected can end it on
        /// reconnection.
        /// </summary>
        bool pausedForGuide, pausedForConnectionLost;

        int j = 1;

        GameObject mountain;
        GameObject mountainBase;
        GameObject[] sideMountains = new GameObject[3];

        FrameRateCounter fps;
        Vector2 loadingTextPos;
        Texture2D loadingTex;

        GameObject coasterStation;

        GameObject caveEnd;
        GameObject caveFinish;

        GameObject gandolaBackground;
        GameObject gandolaFinishBoard;

        Texture2D buttonTexture_A;
        Texture2D buttonTexture_B;
        Texture2D buttonTexture_X;
        Texture2D buttonTexture_Y;

        Matrix inverseWorld;
        /// <summary>
        /// Light rig loaded in LoadMainScene. The first five lights of group 0 are dimmed for the
        /// Night theme and stepped inside caves; their loaded intensities are kept in lIntensity0
        /// to lIntensity4.
        /// </summary>
        LightRig rig;

        GamePadState gamePadState;

        /// <summary>
        /// MediaPlayer.GameHasControl as seen on the previous frame; Update restarts the music on
        /// the frame this goes from false to true.
        /// </summary>
        bool gameHasControl = false;

        Matrix rotationMatrix;
        Vector3 aimHeading;
        bool isCameraShaking = true;
        CheckTime shakeCameraTime;

        /// <summary>
        /// Intensities of rig lights 0 to 4 as loaded, used to restore them after Night dimming or
        /// cave stepping.
        /// </summary>
        float lIntensity0, lIntensity1, lIntensity2, lIntensity3, lIntensity4;

        Vector3 heading;

        Vector3 offset = Vector3.Zero;
        Vector3 oldCameraPos = new Vector3(-24f, 2f, 18f);
        Vector3 oldCameraLookAt = new Vector3(-24f, 1f, 0f);

        /// <summary>
        /// The SunBurn avatar currently submitted to the AvatarManager. AddAvatar replaces it;
        /// Update copies the player's bone transforms and world into it every active frame.
        /// </summary>
        Avatar avatarObject;

        /// <summary>
        /// Direction of the transition fade: false while transitionAlpha rises, true while it
        /// falls. ShowTransition changes scenes only while it is true.
        /// </summary>
        bool highestReached;

        string message = string.Empty;

        #endregion

        #region Game Methods

        /// <summary>
        /// Creates the graphics device manager and registers the gamer services and splash-screen
        /// components, then the SunBurn manager, scene state, scene interface and editor. The
        /// preferences are only filled in here; sceneInterface.ApplyPreferences applies them at the
        /// end of LoadMainScene, after the content exists.
        /// </summary>
        public Game2()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));

            ////////////
            //SunBurn//
            ///////////

            splashScreenGameComponent = new SplashScreenGameComponent(this, graphics);
            Components.Add(splashScreenGameComponent);

            // Create the lighting system manager.
            lightingSystemManager = new LightingSystemManager(Services);

            // Create the scene state which holds shared rendering information.
            sceneState = new SceneState();

            // Create the scene interface.
            sceneInterface = new SceneInterface(graphics);
            sceneInterface.CreateDefaultManagers(false, true, false);

            // Create the editor and make it a manager of the scene interface.
            editor = new LightingSystemEditor(Services, graphics, this);
            sceneInterface.AddManager(editor);

            // Set the editor and the lightingsystem to run at a different scale.
            editor.MoveScale = moveScale;

            // Lowest detail for effects, shadows, post-processing and textures, with trilinear
            // sampling and 4x anisotropy.
            preferences = new LightingSystemPreferences();
            preferences.EffectDetail = DetailPreference.Low;
            preferences.MaxAnisotropy = 4;
            preferences.PostProcessingDetail = DetailPreference.Low;
            preferences.ShadowDetail = DetailPreference.Low;
            preferences.ShadowQuality = 1.0f;
            preferences.TextureQuality = DetailPreference.Low;
            preferences.TextureSampling = SamplingPreference.Trilinear;
        }
        
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // base.Initialize initializes the registered components and then calls LoadContent, so
            // all of this class's loading happens inside this call.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {

            // Order matters: LoadEngine creates the camera, fonts and Engine services;
            // LoadLevelManager creates level1 and the background textures; LoadMenu needs both.
            LoadEngine();
            LoadLevelManager();
            LoadMenu();
           

            // Pad one becomes the active device, replacing the one LoadEngine registered; pads two
            // to four wait for SelectGamePadDevice to pick them.
            gamePadDevice1 = new GamepadDevice(PlayerIndex.One);
            Engine.GamePadDevice = gamePadDevice1;
            gamePadDevice2 = new GamepadDevice(PlayerIndex.Two);
            gamePadDevice3 = new GamepadDevice(PlayerIndex.Three);
            gamePadDevice4 = new GamepadDevice(PlayerIndex.Four);

            // Uses the viewport width for both coordinates; on a viewport 1280 wide, integer
            // division gives (426, 320).
            loadingTextPos = new Vector2(Engine.GraphicsDevice.Viewport.Width / 3, Engine.GraphicsDevice.Viewport.Width / 4);
            loadingTex = Engine.Content.Load<Texture2D>("Content/loading8");
            // Full-viewport rectangle used as the destination for full-screen sprites and the logo
            // video frame.
            rectangle = new Rectangle(0, 0, Engine.GraphicsDevice.Viewport.Width, Engine.GraphicsDevice.Viewport.Height);

            checkMessageTime = new CheckTime();
            checkVibrationTime = new CheckTime();
            checkPaticleTime = new CheckTime();
            checkDeathTime = new CheckTime();

            buttonTexture_A = Engine.Content.Load<Texture2D>("Content/Buttons/A");
            buttonTexture_B = Engine.Content.Load<Texture2D>("Content/Buttons/B");
            buttonTexture_X = Engine.Content.Load<Texture2D>("Content/Buttons/X");
            buttonTexture_Y = Engine.Content.Load<Texture2D>("Content/Buttons/Y");

            // Without this subscription the vibration setters never reach the pad.
            VibrationChanged += new EventHandler(Game2_VibrationChanged);

            // Builds the whole ride scene; it needs the camera, fonts, level1 and gamepad device
            // set up above.
            LoadMainScene();

            videoPlayer = new VideoPlayer();
            myLogoVideo = Engine.Content.Load<Video>("Content/LogoVideo/Comp 2");

            checkFlashScreenTime = new CheckTime();
            shakeCameraTime = new CheckTime();

            // The state machine starts by waiting for the SunBurn splash screen.
            gameState = GamePlayState.SunburnScreen;

        }

        /// <summary>
        /// Wraps a model in a new dynamic SceneObject placed at the given world matrix and submits
        /// it. The new object is written back through the ref parameter, so the owning
        /// SunburnObject keeps it and UpdateWorld can move it later. Objects submitted with
        /// SubmitStaticSceneObject are not kept and are never moved by this class.
        /// </summary>
        void SubmitSceneObject(Model model, ref Matrix world, ref SceneObject sceneObject)
        {
            sceneObject = new SceneObject(model);
            sceneObject.ObjectType = ObjectType.Dynamic;
            sceneObject.World = world;
            sceneInterface.ObjectManager.Submit(sceneObject);
        }

        /// <summary>
        /// Builds everything the ride needs in one pass: particle systems, help window, chair,
        /// track, mountains, coaster curve and rock positions, zombie and stand, snowballs, trunks,
        /// boards, player, audio, light rig, environment and preferences. It runs once from
        /// LoadContent; because lstSnowPoints is scaled in place here, a second run would scale it
        /// again.
        /// </summary>
        void LoadMainScene()
        {

            introBackgroundTex = Engine.Content.Load<Texture2D>("Content/Textures/intro_screen_v003");
            introTextTexture = Engine.Content.Load<Texture2D>("Content/Textures/crazy_ride");
            ArrowTexture = Engine.Content.Load<Texture2D>("Content/Textures/right_arrow");
            nightEffectTex = Engine.Content.Load<Texture2D>("Content/Textures/night_effect1");
            Model oldspiceModel = Engine.Content.Load<Model>("Content/Models/oldspice");
            oldspiceObject = new GameObject(ref oldspiceModel, Vector3.Zero, BoundingBoxTypes.None);

            #region Coaster Creataion
            
            //creating gameScreen
            mainScene = new Scene(new GameScreen("MainScreen"));
            // mainScene gets index 0; ShowTransition changes the music only for scene indices 1 to
            // 3.
            mainScene.index = 0;
            // The particle systems are created once here and drawn every frame in Draw while the
            // level screen is visible; the hit checks only add particles to them.
            snowBlastParticle1 = new ParticleSystem("Particles/SnowBlastSettings1"); snowBlastParticle1.IsDisposable = false;
            snowBlastParticle2 = new ParticleSystem("Particles/SnowBlastSettings2"); snowBlastParticle2.IsDisposable = false;
            snowBlastParticle3 = new ParticleSystem("Particles/SnowBlastSettingsT2"); snowBlastParticle3.IsDisposable = false;
            // Blood reuses the first snow-blast settings with both colour bounds forced to maroon.
            zombieBlood = new ParticleSystem("Particles/SnowBlastSettings1"); zombieBlood.IsDisposable = false;
            zombieBlood.MinColor = Color.Maroon;
            zombieBlood.MaxColor = Color.Maroon;
            TrunkBlast = new ParticleSystem("Particles/TrunkBlast1"); TrunkBlast.IsDisposable = false;
            TrunkBlast1 = new ParticleSystem("Particles/TrunkBlast2"); TrunkBlast1.IsDisposable = false;
            rockInCaveBlast = new ParticleSystem("Particles/RockInCaveBlast"); rockInCaveBlast.IsDisposable = false;
            messagebox1 = Engine.Content.Load<Texture2D>("Content/Textures/messagebox1");
            // helpWindowFont comes from LoadEngine, which must therefore run first; the hit checks
            // later show this window with empty text and messagebox1 as its background.
            helpWindow = new HelpWindow("Content/Textures/messagebox1", ref helpWindowFont);
            helpWindow.Name = "SmallTrophyHelpWindow";
            helpWindow.TextYOffset = 45;
            helpWindow.TextXOffset = 50;
            // Anchored at the left of the title-safe area, 250 pixels above its bottom edge, 500
            // by 130 pixels.
            helpWindow.WindowSize = new Rectangle(Engine.SafeArea.X, Engine.SafeArea.Bottom - 250, 500, 130);
            helpWindow.IsDisposable = false;
            helpWindow.Dynamic = true;
            helpWindow.Speed = 30f;
            fps = new FrameRateCounter(mainScene.Screen); //creating fps counter
            fps.IsDisposable = false;
            Model chairModel = Engine.Content.Load<Model>("Content/Models/chair_v001");
            chair = new Chair();
            chair.body = new GameObject(ref chairModel, new Vector3(0f, 0f, 0f),
                    BoundingBoxTypes.Sphere, mainScene.Screen);
            chair.body.SetBoundaryPoints(minPos, maxPos);
            chair.body.ComponentType = ComponentType.Dynamic;
            chair.body.IsDisposable = false;
            // inverseWorld makes later UpdateWorld calls compose rotations in Z, X, Y order, while
            // the initial World below uses Y, X, Z.
            chair.inverseWorld = true;
            // Initial world: rotations about Y, X and Z, then scale, then translation; the same
            // composition is used for every object in this method.
            chair.World = Matrix.CreateRotationY(chair.body.EulerRotation.Y) *
                                              Matrix.CreateRotationX(chair.body.EulerRotation.X) *
                                              Matrix.CreateRotationZ(chair.body.EulerRotation.Z) *
                                              Matrix.CreateScale(chair.body.Scale) *
                                              Matrix.CreateTranslation(chair.body.Position);
            SubmitSceneObject(chair.body.Model, ref chair.World, ref chair.sceneObject);
            //creating rollerCoaster object, which manages all the class
            rollerCoaster = new RollerCoaster();

            // Needs the camera created by LoadEngine.
            inverseWorld = Matrix.Invert(camera.World);
            Vector3 position = Vector3.Zero;
            Model trackModel = Engine.Content.Load<Model>("Content/Tracks/final_track_v002");
            GameObject Track = new GameObject(ref trackModel, position, BoundingBoxTypes.Sphere, mainScene.Screen);
            Track.SetBoundaryPoints(minPos, maxPos);
            Track.ComponentType = ComponentType.Dynamic;
            Track.BoundingBoxSize = new Vector3(200, 200, 200);
            Track.CheckFrustrum = false;
            Track.IsDisposable = false;
            // The track goes to SunBurn as a static, shadow-casting object with its world built
            // from scale and position only; the local GameObject is not stored, so the track is
            // never moved afterwards.
            Matrix worldTrack = Matrix.CreateScale(Track.Scale) * Matrix.CreateTranslation(Track.Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(Track.Model, worldTrack, ObjectVisibility.RenderedAndCastShadows);

            Texture2D mainBaseTexture = Engine.Content.Load<Texture2D>("Content/Mountains/mainmount");
            // The loop runs once, with i = 1, loading only mountain1_v001 into the mountain field.
            for (int i = 1; i < 2; i++)
            {
                Model mountainModel = Engine.Content.Load<Model>("Content/Mountains/mountain" + i + "_v001");
            mountain = new GameObject(ref mountainModel, Vector3.Zero,
                                                BoundingBoxTypes.OrientedBoundingBox, mainScene.Screen);
            mountain.SetBoundaryPoints(minPos, maxPos);
            mountain.ComponentType = ComponentType.Dynamic;
            mountain.IsDisposable = false;
            mountain.BoundingBoxSize = new Vector3(moveScale, moveScale, moveScale);
            Matrix mountainWorld=Matrix.CreateScale(mountain.Scale)*Matrix.CreateTranslation(mountain.Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(mountain.Model,mountainWorld,ObjectVisibility.RenderedAndCastShadows);
            }

            Model mountainBaseModel = Engine.Content.Load<Model>("Content/Mountains/ground_base_v001");
                        mountainBase = new GameObject(ref mountainBaseModel, Vector3.Zero,
                                                BoundingBoxTypes.OrientedBoundingBox, mainScene.Screen);
            mountainBase.SetBoundaryPoints(minPos, maxPos);
            mountainBase.ComponentType = ComponentType.Dynamic;
            mountainBase.IsDisposable = false;
            mountainBase.BoundingBoxSize = new Vector3(moveScale, moveScale, moveScale);
            Matrix mountainBaseWorld = Matrix.CreateScale(mountainBase.Scale) * Matrix.CreateTranslation(mountainBase.Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(mountainBase.Model, mountainBaseWorld, ObjectVisibility.RenderedAndCastShadows);

             // Three side mountains, sub_mountain1_v003 to sub_mountain3_v003, all at the origin
             // and submitted as static objects; ResetMainScene reparents them to the main screen
             // before each ride.
             for (int i = 0; i < 3; i++)
            {
                Model mountainModel = Engine.Content.Load<Model>("Content/Mountains/sub_mountain" + (i + 1) + "_v003");
            sideMountains[i] = new GameObject(ref mountainModel, Vector3.Zero,
                                                BoundingBoxTypes.OrientedBoundingBox, mainScene.Screen);
            sideMountains[i].SetBoundaryPoints(minPos, maxPos);
            sideMountains[i].ComponentType = ComponentType.Dynamic;
            sideMountains[i].IsDisposable = false;
            sideMountains[i].BoundingBoxSize = new Vector3(moveScale, moveScale, moveScale);
            Matrix sidemountainWorld = Matrix.CreateScale(sideMountains[i].Scale) * Matrix.CreateTranslation(sideMountains[i].Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(sideMountains[i].Model, sidemountainWorld, ObjectVisibility.RenderedAndCastShadows);
            }
            Model skyModel = Engine.Content.Load<Model>("Content/SkyBox/skycube");
            Microsoft.Xna.Framework.Graphics.Effect skyEffect = Engine.Content.Load<Microsoft.Xna.Framework.Graphics.Effect>("Content/SkyBox/Skybox");
            TextureCube skyboxTexture = Engine.Content.Load<TextureCube>("Content/SkyBox/sky_box_v003");

             // The coaster curve is read from the XML file and owned by the static
             // RollerCoaster.CurrentCoasterPart, which every later track lookup uses.
             RollerCoaster.CurrentCoasterPart = new CoasterPart("Content/Tracks1/MasterCurve.xml", mainScene.Screen);
             curveDetails = RollerCoaster.CurrentCoasterPart.Details;
            // Details is set before SetUP and before the snow and trunk lists are scaled, because
            // both use it as a multiplier. curveDetails keeps the value the curve file gave.
            RollerCoaster.CurrentCoasterPart.Details = 20; // this can be changed if desired.
            // ResetMainScene sets speed to 1 before every ride, so this value holds only until
            // then.
            RollerCoaster.CurrentCoasterPart.speed = 5;
            RollerCoaster.CurrentCoasterPart.scene = mainScene;
            RollerCoaster.CurrentCoasterPart.Name = "Main Coaster";
            RollerCoaster.CurrentCoasterPart.SetUP();

            // index is the ride's progress counter into extendedTrackPoints; coasterPartIndex 0
            // selects the first-part branches in CheckSteadySnowBall and in the end-of-ride
            // switch.
            RollerCoaster.CurrentCoasterPart.index = 0;
            RollerCoaster.CurrentCoasterPart.coasterPartIndex = 0;
            RollerCoaster.CurrentCoasterPart.lstSteadySnowBall = new List<int>();
            // Rocks are placed from index 3000 onward at random gaps of 400 to 600 indices, until
            // the position reaches 1000 indices from the end. The test comes before the step, so
            // the last rock can land up to 600 further on, still about 400 or more indices before
            // the end.
            int steadySnowBallPos = 3000;
            int rockSpacing = 0;
            while (steadySnowBallPos < RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count - 1000)
            {
                rockSpacing = RandomVarClass.GetRandomInt(400, 600);
                steadySnowBallPos += rockSpacing;
                // A rock within 300 indices of any zombie point is dropped, but the position still
                // advances. Example: a step to 4800 lies 157 from the zombie at 4957, so no rock
                // is placed there and the next gap is measured from 4800.
                bool nearZombie = lstZombiePoints.Exists(delegate(int zombiePoint)
                    {
                        return Math.Abs(zombiePoint - steadySnowBallPos) < 300;
                    });
                if (!nearZombie)
                {
                    RollerCoaster.CurrentCoasterPart.lstSteadySnowBall.Add(steadySnowBallPos);
                }
            }

            // The zombie's AnimationSceneObject is submitted directly rather than through
            // SubmitSceneObject, and is also stored as its sceneObject, so visibility set through
            // either field reaches the same object.
            zombie = new Zombie();
            animationModel = Engine.Content.Load<SkinnedModel>("Content/ZombieModel/cartoon_zombie_upsidedown_v006");
            zombie.body = new AnimationGO(animationModel);
            zombie.body.IsDisposable = false;
            // firstPosition is captured before the position is zeroed; CheckZombieHit overwrites
            // it with a track point when the zombie activates.
            zombie.firstPosition = zombie.body.position;
            zombie.body.position = new Vector3(0f, 0f, 0f);
            zombie.body.scale = new Vector3(.25f);
            // Scale 0.25 and a quarter-turn about Y; CheckZombieHit later replaces the rotation so
            // the zombie faces along the track.
            zombie.body.Rotation = new Vector3(0f, -1.57f, 0f);
            zombie.inverseWorld = true;
            zombie.sceneObject = zombie.body.AnimationSceneObject;
            zombie.World = Matrix.CreateRotationY(zombie.body.Rotation.Y) *
                                              Matrix.CreateRotationX(zombie.body.Rotation.X) *
                                              Matrix.CreateRotationZ(zombie.body.Rotation.Z) *
                                              Matrix.CreateScale(zombie.body.scale) *
                                              Matrix.CreateTranslation(zombie.body.position);
            zombie.body.AnimationSceneObject.World = zombie.World;
            sceneInterface.ObjectManager.Submit(zombie.body.AnimationSceneObject);
            //zombieStand
            zombieStand = new SunburnObject();
            // The stand is a plain SunburnObject scaled to 0.8; CheckZombieHit moves it to each
            // zombie's track point and turns it toward the next point.
            Model standModel = Engine.Content.Load<Model>("Content/ZombieModel/stand");
            zombieStand.body = new GameObject(ref standModel, Vector3.Zero, BoundingBoxTypes.Sphere);
            zombieStand.body.SetBoundaryPoints(minPos, maxPos);
            zombieStand.body.ComponentType = ComponentType.Dynamic;
            zombieStand.body.IsDisposable=false;
            zombieStand.body.Scale=new Vector3(0.8f);
            zombieStand.World = Matrix.CreateRotationY(zombieStand.body.EulerRotation.Y) *
                                              Matrix.CreateRotationX(zombieStand.body.EulerRotation.X) *
                                              Matrix.CreateRotationZ(zombieStand.body.EulerRotation.Z) *
                                              Matrix.CreateScale(zombieStand.body.Scale) *
                                              Matrix.CreateTranslation(zombieStand.body.Position);
            SubmitSceneObject(zombieStand.body.Model, ref zombieStand.World, ref zombieStand.sceneObject);

            //snowBalls code
            Texture2D snowTexture = Engine.Content.Load<Texture2D>("Content/snow balls/snow2");
            // The rolling snowball is one object reused for every snow point; it starts half a
            // unit up and stays inactive until CheckSnowBallHit places it.
            snowBall = new SnowBall();
            Model ballModel = Engine.Content.Load<Model>("Content/snow balls/snowball");
            snowBall.body = new GameObject(ref ballModel, Vector3.Zero,
                    BoundingBoxTypes.None, mainScene.Screen);
            snowBall.body.SetBoundaryPoints(minPos, maxPos);
            snowBall.body.IsDisposable = false;
            snowBall.firstPosition = snowBall.body.Position;
            snowBall.body.ComponentType = ComponentType.Dynamic;
            snowBall.body.Position += new Vector3(0, .5f, 0f);
            snowBall.inverseWorld = true;
            snowBall.World = Matrix.CreateRotationY(snowBall.body.EulerRotation.Y) *
                                              Matrix.CreateRotationX(snowBall.body.EulerRotation.X) *
                                              Matrix.CreateRotationZ(snowBall.body.EulerRotation.Z) *
                                              Matrix.CreateScale(snowBall.body.Scale) *
                                              Matrix.CreateTranslation(snowBall.body.Position);
            SubmitSceneObject(snowBall.body.Model, ref snowBall.World, ref snowBall.sceneObject);
            for (int i = 0; i < lstSnowPoints.Count; i++)
            {
                lstSnowPoints[i] = lstSnowPoints[i] * RollerCoaster.CurrentCoasterPart.Details;
            }
            // The rock starts hidden at scale 0.2 and is shown only when CheckSteadySnowBall
            // activates it.
            steadySnowBall = new SnowBall();
            Model steadyBallModel = Engine.Content.Load<Model>("Content/snow balls/rock_ball_v002");
            steadySnowBall.body = new GameObject(ref steadyBallModel, Vector3.Zero,
                    BoundingBoxTypes.None, mainScene.Screen);
            steadySnowBall.body.SetBoundaryPoints(minPos, maxPos);
            steadySnowBall.body.IsDisposable = false;
            steadySnowBall.firstPosition = steadySnowBall.body.Position;
            steadySnowBall.body.ComponentType = ComponentType.Dynamic;
            steadySnowBall.body.Scale = new Vector3(0.2f);
            steadySnowBall.body.Position += new Vector3(0, .5f, 0f);
            steadySnowBall.body.Visible = false;
            steadySnowBall.World = Matrix.CreateRotationY(steadySnowBall.body.EulerRotation.Y) *
                                              Matrix.CreateRotationX(steadySnowBall.body.EulerRotation.X) *
                                              Matrix.CreateRotationZ(steadySnowBall.body.EulerRotation.Z) *
                                              Matrix.CreateScale(steadySnowBall.body.Scale) *
                                              Matrix.CreateTranslation(steadySnowBall.body.Position);
            SubmitSceneObject(steadySnowBall.body.Model, ref steadySnowBall.World, ref steadySnowBall.sceneObject);
            
            TreeTrunk treeTrunk;

            // Each trunk is two objects: the falling body, raised 0.7 above the point, and a root
            // stump at the point itself, both turned by the same Y angle and scaled to 1.5. Only
            // the body is moved later; the root stays where it is.
            for (int i = 0; i < lstTrunkPoints.Count; i++)
            {
                treeTrunk = new TreeTrunk();
                Model trunkModel = Engine.Content.Load<Model>("Content/TreeTrunk/trunk_v005");
                Vector3 trunkPosition = lstTrunkPoints[i] + new Vector3(0f, .7f, 0f);
                treeTrunk.body = new GameObject(ref trunkModel, trunkPosition,
                        BoundingBoxTypes.None, mainScene.Screen);
                treeTrunk.firstPosition = trunkPosition;
                treeTrunk.body.SetBoundaryPoints(minPos, maxPos);
                treeTrunk.body.IsDisposable = false;
                treeTrunk.body.ComponentType = ComponentType.Dynamic;
                treeTrunk.body.Scale = new Vector3(1f);

                Model roottrunkModel = Engine.Content.Load<Model>("Content/TreeTrunk/trunk_rootv005");
                treeTrunk.rootObject = new SunburnObject();
                treeTrunk.rootObject.body = new GameObject(ref roottrunkModel, trunkPosition, BoundingBoxTypes.None, mainScene.Screen);
                treeTrunk.rootObject.body.Position = lstTrunkPoints[i];
                treeTrunk.rootObject.body.SetBoundaryPoints(minPos, maxPos);
                treeTrunk.rootObject.body.IsDisposable = false;

                // firstEulerRotation keeps the standing pose, so ResetMainScene can stand the
                // trunk up again.
                treeTrunk.body.EulerRotation = treeTrunk.firstEulerRotation = new Vector3(0f, MathHelper.ToRadians(lstTrunkRotation[i]), 0f);
                treeTrunk.rootObject.body.EulerRotation = new Vector3(0f, MathHelper.ToRadians(lstTrunkRotation[i]), 0f);
                treeTrunk.body.Scale = new Vector3(1.5f);
                treeTrunk.rootObject.body.Scale = new Vector3(1.5f);
                
                
                treeTrunk.World = Matrix.CreateRotationY(treeTrunk.body.EulerRotation.Y) *
                                              Matrix.CreateRotationX(treeTrunk.body.EulerRotation.X) *
                                              Matrix.CreateRotationZ(treeTrunk.body.EulerRotation.Z) *
                                              Matrix.CreateScale(treeTrunk.body.Scale) *
                                              Matrix.CreateTranslation(treeTrunk.body.Position);
                SubmitSceneObject(treeTrunk.body.Model, ref treeTrunk.World, ref treeTrunk.sceneObject);

                treeTrunk.rootObject.World = Matrix.CreateRotationY(treeTrunk.rootObject.body.EulerRotation.Y) *
                                              Matrix.CreateRotationX(treeTrunk.rootObject.body.EulerRotation.X) *
                                              Matrix.CreateRotationZ(treeTrunk.rootObject.body.EulerRotation.Z) *
                                              Matrix.CreateScale(treeTrunk.rootObject.body.Scale) *
                                              Matrix.CreateTranslation(treeTrunk.rootObject.body.Position);
                SubmitSceneObject(treeTrunk.rootObject.body.Model, ref treeTrunk.rootObject.World, ref treeTrunk.rootObject.sceneObject);
                // Random draws below 7 leave the trunk free to fall; the others fix it, and
                // CheckTrunkHit leaves fixed trunks alone. ResetMainScene redraws this for every
                // ride.
                treeTrunk.isFixed = RandomVarClass.GetRandomInt(0, 11) < 7 ? false : true;
                // Track index at which the fall begins. Example: 578 × 20 = 11560, and
                // CheckTrunkHit activates the trunk once the coaster is within 300 indices of it.
                treeTrunk.firstPositionIndex = lstTrunkIndex[i] * RollerCoaster.CurrentCoasterPart.Details;
                lstTrunks.Add(treeTrunk);
            }

            // The intro screen goes into slot 1 of level1; Update starts loading when that slot's
            // screen becomes visible, and ShowTransition swaps other scene screens into the same
            // slot.
            introScreen = new GameScreen("IntroScreen");
            level1[1] = introScreen;

            #endregion

            #region Models

            // The start board and the station are static scene objects; only their GameObjects
            // stay in scope.
            Model boardModel = Engine.Content.Load<Model>("Content/Models/StartEndBoard/startboard");
            GameObject startBoard = new GameObject(ref boardModel, new Vector3(4.6f, 41.91f, -12.75f),
                                                BoundingBoxTypes.Sphere, mainScene.Screen);
            startBoard.SetBoundaryPoints(minPos, maxPos);
            startBoard.IsDisposable = false;
            startBoard.ComponentType = ComponentType.Dynamic;
            startBoard.EulerRotation = new Vector3(0f, 1.57f, 0f);
            Matrix boardWorld = Matrix.CreateRotationY(startBoard.EulerRotation.Y) *
                        Matrix.CreateRotationX(startBoard.EulerRotation.X) *
                        Matrix.CreateRotationZ(startBoard.EulerRotation.Z) *
                        Matrix.CreateScale(startBoard.Scale) *
                        Matrix.CreateTranslation(startBoard.Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(startBoard.Model, boardWorld, ObjectVisibility.RenderedAndCastShadows);

            //Station Code
            Model stationModel = Engine.Content.Load<Model>("Content/Models/StartEndBoard/coaster_station");
            coasterStation = new GameObject(ref stationModel, Vector3.Zero,
                                                BoundingBoxTypes.Sphere, mainScene.Screen);
            coasterStation.SetBoundaryPoints(minPos, maxPos);
            coasterStation.ComponentType = ComponentType.Dynamic;
            coasterStation.IsDisposable = false;

            Matrix coasterStationWorld = Matrix.CreateRotationY(coasterStation.EulerRotation.Y) *
                                              Matrix.CreateRotationX(coasterStation.EulerRotation.X) *
                                              Matrix.CreateRotationZ(coasterStation.EulerRotation.Z) *
                                              Matrix.CreateScale(coasterStation.Scale) *
                                              Matrix.CreateTranslation(coasterStation.Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(coasterStation.Model, coasterStationWorld, ObjectVisibility.RenderedAndCastShadows);

            #endregion

            // With the Speed of 0.05 set here, the jump in UpDateMainScene rises and falls by 0.01
            // × 0.05 × 20 = 0.01 height units per frame.
            player = new Player(this, Vector3.Zero, 0f, Engine.BackgroundScreen);
            player.Speed = 0.05f;
            player.scene = mainScene;

            #region Audio

            // gameAudio is also made Engine.GameSound, so calls through either name act on the
            // same Sound object.
            gameAudio = new Sound("GameAudio", mainScene.Screen);
            gameAudio.Name = "GameAudio";
            gameAudio.BackGroundSound = "BackgroundMusic/rcBG2";
            gameAudio.PlayBackgroundInLoop = true;
            gameAudio.PlaySimultaniously = true;
            gameAudio.IsDisposable = false;
            Engine.GameSound = gameAudio;
            #endregion

            // The main screen stays hidden until a ride needs it; InitializeAssets hides it again
            // after loading.
            mainScene.Screen.Visible = false;
          
            #region Lighting

            // Indices 0 to 4 assume that group 0 of the rig holds at least five lights.
            rig = Content.Load<LightRig>("light_rig");
            sceneInterface.LightManager.Submit(rig);

            lIntensity0 = rig.LightGroups[0].Lights[0].Intensity;
            lIntensity1 = rig.LightGroups[0].Lights[1].Intensity;
            lIntensity2 = rig.LightGroups[0].Lights[2].Intensity;
            lIntensity3 = rig.LightGroups[0].Lights[3].Intensity;
            lIntensity4 = rig.LightGroups[0].Lights[4].Intensity;

            //create env from file
            environment = Content.Load<SceneEnvironment>("scene_environment");

            #endregion

            #region Preferences

            //apply preferences
            sceneInterface.ApplyPreferences(preferences);

            #endregion
        }

        /// <summary>
        /// Pushes the stored left and right levels to whichever pad Engine.GamePadDevice currently
        /// is; sender and arguments are ignored.
        /// </summary>
        private void Game2_VibrationChanged(object sender, EventArgs e)
        {
            Engine.GamePadDevice.SetVibration(leftVibration, rightVibration);
        }

        /// <summary>
        /// When checkVibrationTime reports that vibrationTime has passed, each motor drops by 0.02
        /// toward its limit, or is set to the limit once at or below it. Example: after a hit sets
        /// 0.2 and 0.3 with limits of 0.1, the left motor reaches its limit in about five steps and
        /// the right in about ten. Each step goes through the property setters, so the pad is
        /// updated every time.
        /// </summary>
        private void UpdateVibration()
        {
            if (checkVibrationTime.CheckTimeCounter(vibrationTime))
            {
                if (LeftVibration > leftVibrationLimit)
                {
                    LeftVibration -= 0.02f;
                }
                else
                {
                    LeftVibration = leftVibrationLimit;
                }
                if (RightVibration > rightVibrationLimit)
                {
                    RightVibration -= 0.02f;
                }
                else
                {
                    RightVibration = rightVibrationLimit;
                }
            }
        }
        #endregion

        #region Initialize Methods
        /// <summary>
        /// Sets up the engine with the graphics manager, creates the camera and the keyboard and
        /// gamepad devices and registers them as engine services, loads five fonts, builds the
        /// FontManager from the menu font, then creates the basic effect and loads the transition
        /// texture. The camera and helpWindowFont it creates are used later by LoadMainScene.
        /// </summary>
        private void LoadEngine()         
        {
            //initialize engine
           Engine.SetupEngine(graphics);
            //initialize camera
           camera = new Camera(new Vector3(-20, 40, 40), new Vector3(0, 0f, 0f));
           Engine.Services.AddService(typeof(Camera), camera);
            //initialize keyboard device
           keyboardDevice = new KeyboardDevice();
           Engine.Services.AddService(typeof(KeyboardDevice), keyboardDevice);
            //initialize gamepad device
           gamePadDevice = new GamepadDevice(PlayerIndex.One);
           Engine.Services.AddService(typeof(GamepadDevice), gamePadDevice);
           Engine.GamePadDevice = gamePadDevice;
            //loading different fonts
           menuFont = Engine.Content.Load<SpriteFont>("Content/Fonts/MenuFont");
           screenFont = Engine.Content.Load<SpriteFont>("Content/Fonts/ScreenFont");
           fpsFont = Engine.Content.Load<SpriteFont>("Content/Fonts/FPSFont");
           helpWindowFont = Engine.Content.Load<SpriteFont>("Content/Fonts/helpWindowFont");
           howToPlayFont = Engine.Content.Load<SpriteFont>("Content/Fonts/HowToPlay");
           //initialize fontmanager
           fntMgr = new FontManager(ref menuFont);
           Engine.Services.AddService(typeof(FontManager), fntMgr);
           fntMgr.Add("ScreenFont", ref screenFont);
            fntMgr.Add("FPSFont", ref fpsFont);

            //load effects

            device = graphics.GraphicsDevice;
            // Uses the device of the graphics manager, which exists once LoadContent runs.
            basicEffect = new BasicEffect(device, null);
            transitionTexture = Engine.Content.Load<Texture2D>("Content/Textures/Transition");
        }
              

        /// <summary>
        /// Creates the level manager, a global integer score starting at 0, and level1 numbered 1
        /// at the origin, then loads the menu and controller-help backgrounds that LoadMenu uses.
        /// </summary>
        private void LoadLevelManager()
        {
            levelManager = new LevelManager(this);
            GlobalVariablePool.Add<int>("score", 0);
            level1 = new Level("level1", 1, Vector3.Zero);
            levelManager.AddLevel(level1);
            backGroundTexture = Engine.Content.Load<Texture2D>("Content/Textures/background");
            controlBackground = Engine.Content.Load<Texture2D>("Content/Buttons/ControllerHelp");
        }

        /// <summary>
        /// Builds twelve menu screens whose positions are used as fixed indices: 0 main menu, 2
        /// options, 3 credits, 4 and 9 the two how-to-play pages, 5 controls, 6 pause, 7 settings,
        /// 10 the title screen and 11 the theme choice. Update and CheckGameInfo also address
        /// screens 0, 10 and 11 by index, so a new screen must be appended at the end.
        /// </summary>
        private void LoadMenu()
        {
            //create menu system
            levelManager.AddMenuSystem(ref backGroundTexture);
            //creating menu screens
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Main Menu", true, true, "Select", Color.MediumBlue, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Play Game", true, true, "Select", Color.MediumBlue, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Options", true, true, "Continue", Color.MediumBlue, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Credits", false, true, "Continue", Color.MediumBlue, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "How To Play", true, true, "Next", Color.MediumBlue, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "", false, true, "Continue", Color.MediumBlue, controlBackground, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "", true, false, "Continue", Color.MediumBlue, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "", false, true, "Continue", Color.MediumBlue, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "", false, false, "", Color.MediumBlue, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "How To Play", false, true, "", Color.MediumBlue, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Crazy Ride With Zombies", false, false, "", Color.MediumBlue, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Theme", true, true, "Select", Color.MediumBlue, backGroundTexture, false);
            
            
            // Only the first ten screens are styled, and among them only the non-static pages;
            // screens 10 and 11 keep what AddMenuScreen gave them.
            for (int i = 0; i < 10; i++)
            {
                if (!levelManager.MenuSystem.MenuScreens[i].isStaticPage)
                {
                    levelManager.MenuSystem.MenuScreens[i].BaseColor = Color.White;
                    levelManager.MenuSystem.MenuScreens[i].SelectedColor = Color.MediumBlue;
                    levelManager.MenuSystem.MenuScreens[i].verticalOffsetValue = 40;
                    levelManager.MenuSystem.MenuScreens[i].verticalPosition = 200;
                    levelManager.MenuSystem.MenuScreens[i].horizontalPosition = 130;
                    levelManager.MenuSystem.MenuScreens[i].horiZontalOffsetValue = 1000;
                }
            }
            //setting credits page
            levelManager.MenuSystem.MenuScreens[3].BodyText = "Designed by:" + Environment.NewLine +
                                                              "  Arvind Rao" + Environment.NewLine +
                                                              "Developed by:" + Environment.NewLine +
                                                              "  Mohan Iyer" + Environment.NewLine +
                                                              "  Kiran Desai" + Environment.NewLine +
                                                              "Artwork by:" + Environment.NewLine +
                                                              "  Rohit Sen";
            //setting How to play page-1
            levelManager.MenuSystem.MenuScreens[4].BaseColor = Color.White;
            levelManager.MenuSystem.MenuScreens[4].SelectedColor = Color.MediumBlue;
            levelManager.MenuSystem.MenuScreens[4].BodyText = "Crazy Ride with Zombies is not like your normal" +Environment.NewLine +
                                                              "roller-coaster ride. "+Environment.NewLine + Environment.NewLine +
                                                              "In this uncontrollable ride, you will meet most"+Environment.NewLine+
                                                              "challenging hurdles. You may get troubled little"+Environment.NewLine+
                                                              "or may get fatal.";
            // The two how-to-play pages chain from screen 4 to screen 9.
            levelManager.MenuSystem.MenuScreens[4].NextScreen = levelManager.MenuSystem.MenuScreens[9];
            //setting How to play page-2
            levelManager.MenuSystem.MenuScreens[9].BaseColor = Color.White;
            levelManager.MenuSystem.MenuScreens[9].SelectedColor = new Color(170, 187, 255, 0);//powder blue
            levelManager.MenuSystem.MenuScreens[9].BodyText = "Expect the unexpected and only vigilance can" + Environment.NewLine +
                                                              "save you in finishing the ride safely."+Environment.NewLine+Environment.NewLine+
                                                              "Do you have guts to take this ride? Ride safe!"+Environment.NewLine+
                                                              " Ha Ha!.......";
            // The title screen leads to the main menu, whose Play Game item, added next, opens the
            // theme screen (11) rather than screen 1.
            levelManager.MenuSystem.MenuScreens[10].NextScreen = levelManager.MenuSystem.MenuScreens[0];
            
            //Main Menu items
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Play Game", levelManager.MenuSystem.MenuScreens[11]);
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Options", levelManager.MenuSystem.MenuScreens[2]);
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Credits", levelManager.MenuSystem.MenuScreens[3]);
            levelManager.MenuSystem.MenuScreens[2].AddMenuItem("How to Play", levelManager.MenuSystem.MenuScreens[4]);
            levelManager.MenuSystem.MenuScreens[2].AddMenuItem("Controls", levelManager.MenuSystem.MenuScreens[5]);
            levelManager.MenuSystem.MenuScreens[2].AddMenuItem("Settings", levelManager.MenuSystem.MenuScreens[7]);

            //PauseScreen menu items
            levelManager.MenuSystem.MenuScreens[6].AddMenuItem("Resume", null, MenuState.Resume, StateOfGame.paused);
            // Resume, just above, has no target and uses MenuState.Resume; Options keeps
            // StateOfGame.paused, and Back To Menu returns to screen 0 with StateOfGame.Menu.
            levelManager.MenuSystem.MenuScreens[6].AddMenuItem("Options", levelManager.MenuSystem.MenuScreens[2], MenuState.None, StateOfGame.paused);
            levelManager.MenuSystem.MenuScreens[6].AddMenuItem("Back To Menu", levelManager.MenuSystem.MenuScreens[0], MenuState.Menuscreen, StateOfGame.Menu);
           
            //settings Items
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("BackGround Music", levelManager.MenuSystem.MenuScreens[7], MenuState.Backgroundmusic);
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("BackGround Volume", levelManager.MenuSystem.MenuScreens[7], MenuState.Backgroundvolume);
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("AudioEffect Sound", levelManager.MenuSystem.MenuScreens[7], MenuState.AudioEffectmusic);
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("AudioEffect Volume", levelManager.MenuSystem.MenuScreens[7], MenuState.AudioEffectvolume);
            // Each settings item gets a combo list: ON and OFF for the two on/off items, a single
            // volume-bar entry for the two volume items. itemList indices follow the AddMenuItem
            // order above.
            levelManager.MenuSystem.MenuScreens[7].itemList[0].AddComboItems();
            levelManager.MenuSystem.MenuScreens[7].itemList[0].ComboItem.AddMenuItem("ON", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[0].ComboItem.AddMenuItem("OFF", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[1].AddComboItems();
            levelManager.MenuSystem.MenuScreens[7].itemList[1].ComboItem.AddMenuItem("<||||>", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[2].AddComboItems();
            levelManager.MenuSystem.MenuScreens[7].itemList[2].ComboItem.AddMenuItem("ON", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[2].ComboItem.AddMenuItem("OFF", levelManager.MenuSystem.MenuScreens[7]);
            levelManager.MenuSystem.MenuScreens[7].itemList[3].AddComboItems();
            levelManager.MenuSystem.MenuScreens[7].itemList[3].ComboItem.AddMenuItem("<||||>", levelManager.MenuSystem.MenuScreens[7]);
    
            //Theme Menu items
            levelManager.MenuSystem.MenuScreens[11].AddMenuItem("Day", null, MenuState.ThemeConfirm, StateOfGame.Loading);
            // The items must stay in Day, Night, Fog order, because CheckGameInfo casts the
            // selected index to EnvironmentTheme and the trial check in Update disables items 1
            // and 2 by index. Each carries StateOfGame.Loading.
            levelManager.MenuSystem.MenuScreens[11].AddMenuItem("Night", null, MenuState.ThemeConfirm, StateOfGame.Loading);
            levelManager.MenuSystem.MenuScreens[11].AddMenuItem("Fog", null, MenuState.ThemeConfirm, StateOfGame.Loading);

            // Setting menu screen states
            levelManager.MenuSystem.ActiveScreen = levelManager.MenuSystem.MenuScreens[10];
            // The title screen, made active just above, is also the start screen; screen 6 is the
            // pause screen.
            levelManager.MenuSystem.PauseScreen = levelManager.MenuSystem.MenuScreens[6];
            levelManager.MenuSystem.StartScreen = levelManager.MenuSystem.MenuScreens[10];
            levelManager.MenuSystem.SelectionSound = "selection";
            //creating the active screen
            levelManager.MenuSystem.ActiveScreen.WakeUp();
        }

        /// <summary>
        /// Releases SunBurn content and drops the avatar and environment references.
        /// </summary>
        protected override void UnloadContent()
        {
            sceneInterface.Unload();
            lightingSystemManager.Unload();
            avatarObject = null;
            environment = null;
        }
        #endregion

        #region Update and Draw

        
        /// <summary>
        /// While the engine is paused, Update skips Engine.Update, so the current pad is updated
        /// here to keep reading input; the controller check runs only during gameplay.
        /// </summary>
        public void CheckPauseConditions()
        {
            if (Engine.IsPaused && Engine.GamePadDevice != null)
            {
                Engine.GamePadDevice.Update();
            }

            if (Engine.StateOfGame == StateOfGame.Gameplay)
            {
                CheckControllerConnected();
            }

        }
        /// <summary>
        /// A disconnected current pad pauses the game on every such frame and marks the pause as
        /// connection-lost; once the pad reports connected again, a pause with that mark is ended.
        /// A pause started by the user never carries the mark, so reconnection does not end it.
        /// </summary>
        void CheckControllerConnected()
        {

            // Check to see if a paused game has become
            // unpaused due to signing in
            if (Engine.GamePadDevice != null &&
                !Engine.GamePadDevice.IsConnected)
            {
                // Some controllers won't trigger the guide
                // notification, so we can check for
                // another condition which forces us to pause.
                BeginPause(/*bUserInitiated =*/false);
                pausedForConnectionLost = true;
            }
            else if (Engine.IsPaused &&
                     pausedForConnectionLost)
            {
                EndPause();
                pausedForConnectionLost = false;
            }
        }

        /// <summary>
        /// True when the state shows any pressed face, shoulder, stick, Start or Back button, any
        /// pressed d-pad direction, either stick off-centre or either trigger above zero.
        /// SelectGamePadDevice uses it to find the pad being held.
        /// </summary>
        bool IsControllerActive(GamePadState gamePadState)
        {
            return
                ((gamePadState.IsConnected && gamePadState.Buttons.A == ButtonState.Pressed) ||
                (gamePadState.Buttons.B == ButtonState.Pressed) ||
                (gamePadState.Buttons.X == ButtonState.Pressed) ||
                (gamePadState.Buttons.Y == ButtonState.Pressed) ||
                (gamePadState.Buttons.Start == ButtonState.Pressed) ||
                (gamePadState.Buttons.Back == ButtonState.Pressed) ||
                (gamePadState.DPad.Down == ButtonState.Pressed) ||
                (gamePadState.DPad.Up == ButtonState.Pressed) ||
                (gamePadState.DPad.Left == ButtonState.Pressed) ||
                (gamePadState.DPad.Right == ButtonState.Pressed) ||
                (gamePadState.ThumbSticks.Left != Vector2.Zero) ||
                (gamePadState.ThumbSticks.Right != Vector2.Zero) ||
                (gamePadState.Triggers.Left > 0.0f) ||
                (gamePadState.Triggers.Right > 0.0f) ||
                (gamePadState.Buttons.RightShoulder == ButtonState.Pressed) ||
                (gamePadState.Buttons.LeftShoulder == ButtonState.Pressed) ||
                (gamePadState.Buttons.RightStick == ButtonState.Pressed) ||
                (gamePadState.Buttons.LeftStick == ButtonState.Pressed));
        }


        /// <summary>
        /// Pauses media playback and the engine; a pause not started by the user is recorded in
        /// pausedForGuide.
        /// </summary>
        public void BeginPause(bool UserInitiated)
        {
            MediaPlayer.Pause();
            Engine.IsPaused = true;
            pausedForGuide = !UserInitiated;
        }

        /// <summary>
        /// Resumes media, clears the guide flag and unpauses the engine; CheckControllerConnected
        /// calls it when a lost pad returns.
        /// </summary>
        public void EndPause()
        {
            MediaPlayer.Resume();
            pausedForGuide = false;
            Engine.IsPaused = false;
        }


        /// <summary>
        /// Polls all four player indices every frame unless the engine has locked the device.
        /// Guitar-type controllers are skipped; when several pads show input in one frame, the
        /// highest index wins because later matches overwrite earlier ones.
        /// </summary>
        private void SelectGamePadDevice()
        {
            if (!Engine.LockGamePaddevice)
            {
                for (int i = 0; i < 4; i++)
                {
                    gamePadState = GamePad.GetState((PlayerIndex)i);
                    if (IsControllerActive(gamePadState) &&
                        GamePad.GetCapabilities((PlayerIndex)i).GamePadType != GamePadType.Guitar &&
                        GamePad.GetCapabilities((PlayerIndex)i).GamePadType != GamePadType.AlternateGuitar)
                    {
                        switch (i)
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
        }
        /// <summary>
        /// Called when the message box closes; EndShowMessageBox gives the chosen button index, or
        /// null when dismissed, and only index 1 exits the game.
        /// </summary>
        private void promptCallBack(IAsyncResult result)
        {
            int? choseButton = Guide.EndShowMessageBox(result);
            if (choseButton == 1)
            {
                Exit();
            }
        }

        /// <summary>
        /// Set once the trial-mode menu changes are made, cleared when they are undone.
        /// </summary>
        bool executeOnce;
        /// <summary>
        /// Limits the marketplace prompt to one showing; it is never cleared in this class.
        /// </summary>
        bool trailOnce;
        bool flashScreenDisplayed;
        SnowBall snowBall;
        Zombie zombie;
        SunburnObject zombieStand;
        float scale1, scale2;
        float rotOffset;
        /// <summary>
        /// Jump progress: jumpIndex counts up one per frame from the coaster index at the jump's
        /// start to endJumpIndex, 100 more.
        /// </summary>
        int jumpIndex, endJumpIndex;
        /// <summary>
        /// Set by InitializeAssets on the loader thread; the loader block in Update reads it so it
        /// starts the thread only once and sets up the avatar afterwards.
        /// </summary>
        bool loaded;
        Vector2 helpWindowPosition = new Vector2(2, 260);
        float curveDetails;
        int startPoint;
        bool pressXActive, pressXDecisionTaken;
        int currentJunctionPoint;
        /// <summary>
        /// Yincr scales the jump's per-frame rise and fall, totalHeight is the current height above
        /// the track, and Ydecr is how far below the track the chair is put when it ends up in a
        /// gap.
        /// </summary>
        float Yincr = 0.01f, totalHeight, Ydecr = 0.25f;
        bool chairJumpFalling;
        /// <summary>
        /// Makes the falling-track sound play once per gap; cleared when the break index moves on.
        /// </summary>
        bool soundPlaying=false;
        /// <summary>
        /// Each frame: theme bookkeeping while the menu shows and the exit check, active-pad
        /// selection and pause checks, then, only while the window is active and the engine is not
        /// paused, trial handling, music control, the fade and loader blocks, the gameState switch,
        /// avatar sync, back-to-menu handling and Engine.Update. When inactive or paused it only
        /// pauses sound and vibration. base.Update and the scene interface update run in both
        /// cases.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            #region Level and Menu management
            if (levelManager.levelManagerState == LevelManagerState.Menu)
            {
                CheckGameInfo();

            }
            


            if (Engine.TriggerState == TriggerStates.ExitGame)
           {
               Exit();
           }
            #endregion
            SelectGamePadDevice();
            CheckPauseConditions();
            if (this.IsActive && !Engine.IsPaused)
            {
                #region Guide and Trial check
                // In trial mode, once the coaster passes index 30000 the marketplace is offered
                // once; if that call throws, a message box is shown instead.
                if (!Guide.IsVisible && Guide.IsTrialMode && RollerCoaster.CurrentCoasterPart.index>30000 && !trailOnce)
                {
                    try
                    {
                        Guide.ShowMarketplace(Engine.GamePadDevice.PlayerIndex);
                        trailOnce = true;
                    }
                    catch
                    {
                        Guide.BeginShowMessageBox(Engine.GamePadDevice.PlayerIndex, "XNA Creators Club Membership Required",
                            "If you want to purchase this game, login with a valid CC profile.", new string[] { "Ok" }, 0, MessageBoxIcon.None, new AsyncCallback(promptCallBack), null);
                    }
                }
   
                // In trial mode the title screen is reactivated once, an Unlock FullGame item is
                // appended to the main menu as its fourth item, and the Night and Fog themes
                // become unselectable. When trial mode ends, that fourth item is removed,
                // selection returns to the first item and both themes are enabled again.
                if (Guide.IsTrialMode && !executeOnce)
                {
                    levelManager.MenuSystem.ActiveScreen = levelManager.MenuSystem.MenuScreens[10];
                    levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Unlock FullGame", levelManager.MenuSystem.MenuScreens[0], MenuState.marketPlace);
                    executeOnce = true;
                    levelManager.MenuSystem.MenuScreens[11].itemList[1].isSelectable = false;
                    levelManager.MenuSystem.MenuScreens[11].itemList[2].isSelectable = false; 
                }
                if (!Guide.IsTrialMode && levelManager.MenuSystem.MenuScreens[0].itemList.Count > 3)
                {
                    levelManager.MenuSystem.MenuScreens[0].itemList.RemoveAt(3);
                    levelManager.MenuSystem.MenuScreens[0].selectedItem = 0;
                    executeOnce = false;
                    levelManager.MenuSystem.MenuScreens[11].itemList[1].isSelectable = true;
                    levelManager.MenuSystem.MenuScreens[11].itemList[2].isSelectable = true;
                }
                #endregion
                #region BackGround music Starting in the case of Main Screen
                // Outside trial mode, background music that the media player reports as paused is
                // started again with Play.
                if (!Guide.IsTrialMode)
                {
                    if (MediaPlayer.State == MediaState.Paused)
                    {
                        MediaPlayer.Play(Engine.GameSound.mBackgroundMusic);
                    }
                }            
                #endregion
                #region BackGround Music Starting
                // Music restarts only on the frame when control of MediaPlayer comes back to the
                // game, for example after the user's own music stops. The assignment after
                // the block then copies the current state, so a later loss of control re-arms this.
                if ((Engine.GameSound != null)
                   && !gameHasControl
                   && MediaPlayer.GameHasControl)
                {
                    MediaPlayer.Play(Engine.GameSound.mBackgroundMusic);
                    gameHasControl = true;
                }
                gameHasControl = MediaPlayer.GameHasControl;
                #endregion

                #region CurrentScreen and Engine Height and Width according to Safe Area for the level 1
                if (Engine.StateOfGame == StateOfGame.Gameplay)
                {
                    //working and draw textures according to safe area property
                    if (CurrentScene == null || gameState == GamePlayState.Transition)
                    {
                        // Fade: alpha rises by 0.01 per frame from 0 to 1.5, about 150 frames,
                        // then falls by 0.01 back to 0, after which the state returns to Run.
                        // Color clamps alpha at 1, so the overlay is fully opaque from about frame
                        // 100 of the rise. On the peak frame ShowTransition runs right after this
                        // block and, at a ride's end, resets the fade and moves to End, so the
                        // falling half is not used then.
                        if (gameState == GamePlayState.Transition)
                        {
                            isDrawTrasitionTexture = true;
                            if (!highestReached)
                            {
                                transitionAlpha += 0.01f;

                                bgcolor = new Color(new Vector4(1f, 1f, 1f, transitionAlpha));

                                if (transitionAlpha >= 1.5f)
                                {
                                    highestReached = true;
                                }
                            }
                            else
                            {
                                transitionAlpha -= 0.01f;
                                bgcolor = new Color(new Vector4(1f, 1f, 1f, transitionAlpha));
                                if (transitionAlpha <= 0f)
                                {
                                    highestReached = false;
                                    isTransition = false;
                                    gameState = GamePlayState.Run;
                                }
                            }
                        }
                    }
                    else
                    {
                        isDrawTrasitionTexture = false;
                    }
                    //---------------------------------------------------------------------------------------------------------------------------
                    if (level1.Initialized && level1[1].Visible)
                    {
                        // Runs while level1 is flagged Initialized and the screen in slot 1 is
                        // visible, and starts the loader only when no thread is running and
                        // loading has not finished.
                        if (loadingContentThread == null && !loaded)
                        {
                            // isLoadingContent is raised before the thread starts. Engine.Update is
                            // skipped and the loading screen is drawn until InitializeAssets
                            // returns.
                            isLoadingContent = true;
                            Game2 Game = this;
                            // The thread hooks Exiting so closing the game aborts it, runs
                            // InitializeAssets, then clears isLoadingContent and its own
                            // reference. Because InitializeAssets sets loaded, this block never
                            // starts a second thread.
                            loadingContentThread = new Thread(() =>
                            {
                                loadingContentThread.SetProcessorAffinity(5);
                                Game.Exiting += delegate
                                {
                                    if (loadingContentThread != null)
                                    {
                                        loadingContentThread.Abort();
                                    }
                                };
                                InitializeAssets();
                                isLoadingContent = false;
                                loadingContentThread = null;
                            });
                            threadMessage = "Loading ....";
                           
                            
                            loadingContentThread.Priority = ThreadPriority.Highest;
                            loadingContentThread.Start();
                        }

                        // After loading: the avatar is marked as the user's own when a gamer is
                        // signed in on the active pad, bound to that pad, submitted to SunBurn if
                        // no avatar object exists yet, and set idle. Clearing level1.Initialized
                        // makes this whole block run once.
                        if (loaded)
                        {
                            if (Engine.StateOfGame == StateOfGame.Gameplay)
                            {

                                if (Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] != null)
                                {
                                    player.PlayerAvatar.IsUserAvatar = true;
                                }
                                else
                                {
                                    player.PlayerAvatar.IsUserAvatar = false;
                                }
                                player.PlayerAvatar.PlayerIndex = Engine.GamePadDevice.PlayerIndex;
                                player.PlayerAvatar.Update();

                                if (player != null && player.PlayerAvatar!=null && avatarObject == null)
                                    AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);

                                player.PlayerAvatar.CurrentAnimationType = AnimationType.standingUpIdle;
                                player.UpdatePlayerAvatarWorld();
                            }
                            // Replaces the Run state that InitializeAssets set, so the intro
                            // screen comes first.
                            gameState = GamePlayState.IntroScreen;

                             SetParametersForAvatarDraw();

                             
                            level1.Initialized = false;
                            // The avatar starts on the left of the intro screen. The walk ends at
                            // X = 7 (in the IntroScreen case), which is 160 steps of 0.1.
                            player.Position = new Vector3(-9f, -7f, 0f);

                        }
                    }
                }
                else if (Engine.StateOfGame == StateOfGame.paused)
                {
                    // While paused from the menu, the pad is silenced on every frame.
                    Engine.GamePadDevice.SetVibration(0f, 0f);
                }
                #endregion

                switch (gameState)
                {

                    #region SunburnScreen
                    case GamePlayState.SunburnScreen:
                        // Waits for the SunBurn splash, then starts the logo video; menu updates
                        // stay blocked until the video ends.
                        if (SplashScreenGameComponent.DisplayComplete)
                        {
                            gameState = GamePlayState.FlashScreen;
                            videoPlayer.Play(myLogoVideo);
                        }
                        levelManager.blockMenuUpdate = true;
                        break;
                    #endregion
                    #region FlashScreen
                    case GamePlayState.FlashScreen:
                        // After checkFlashScreenTime passes 12, the video is stopped and the menu
                        // unblocked; the state then stays Menu until a ride is loaded.
                        if (checkFlashScreenTime.CheckTimeCounter(12))
                        {
                            flashScreenDisplayed = true;
                            videoPlayer.IsLooped = false;
                            videoPlayer.Stop();
                        }
                        if (flashScreenDisplayed)
                        {
                            gameState = GamePlayState.Menu;
                            levelManager.blockMenuUpdate = false;
                        }
                        break;
                    #endregion
                    #region End
                    case GamePlayState.End:
                        // The avatar, put at X = 7 by ShowTransition, walks left 0.1 per frame
                        // until X drops below -9, about 160 frames, then lies dead or dances
                        // depending on health, turned a further 1.57 radians.
                        if (player.Position.X >= -9f)
                        {
                            player.Position.X -= worldScale;
                            player.PlayerAvatar.CurrentAnimationType = AnimationType.walkingForward;
                            rotOffset = 0f;
                        }
                        else
                        {
                            if (player.health <= 0f)
                            {
                                player.PlayerAvatar.CurrentAnimationType = AnimationType.downLyingDeadForward;
                            }
                            else
                            {
                                player.PlayerAvatar.CurrentAnimationType = AnimationType.standingUpVictoryDance;
                            }
                            rotOffset = 1.57f;
                            // endScreenInputDelay grows from 0.15 by 0.01 per frame. Continue is
                            // accepted only once it reaches 0.2, about 5 frames after the walk
                            // ends, so a held button does not skip the screen at once.
                            if (endScreenInputDelay >= 0.2f)
                            {
                                if (Engine.TriggerState == TriggerStates.SelectMenu)
                                {

                                    // Continue marks the level threshold, parks the state machine
                                    // in None and restarts the rcBG2 background track.
                                    level1.LevelThresholdReached = true;
                                    gameState = GamePlayState.None;
                                    Engine.GameSound.StopBackground();
                                    Engine.GameSound.BackGroundSound = "BackgroundMusic/rcBG2";
                                    Engine.GameSound.Play(Music.BackGround);
                                }
                            }
                            else
                            {
                                endScreenInputDelay += 0.01f;
                            }
                        }
                        // Walking uses a 1.57-radian turn about Y and standing uses 1.57 + 1.57;
                        // scale 4 matches the avatar size on the intro screen.
                        player.PlayerAvatar.world = Matrix.CreateRotationX(0.0f)
                                                                      * Matrix.CreateRotationY(1.57f + rotOffset)
                                                                      * Matrix.CreateRotationZ(0.0f)
                                                                      * Matrix.CreateScale(4f)
                                                                      * Matrix.CreateTranslation(player.Position);
                        player.PlayerAvatar.Update();
                        break;
                    #endregion
                    #region IntroScreen
                    case GamePlayState.IntroScreen:
                        // R on the keyboard starts the ride at once; walking right to X = 7 does
                        // the same through the identical steps further down.
                        if (keyboardDevice.WasKeyReleased(Keys.R))
                        {

                            gameState = GamePlayState.Run;

                            if (MediaPlayer.State == MediaState.Playing)
                            {
                                MediaPlayer.Resume();
                            }
                            else
                            {
                                Engine.GameSound.Play(Music.BackGround);
                            }

                            // ResetMainScene runs before CurrentScene is set and before
                            // rollerCoaster.Update, so the chair and camera take the pose of the
                            // reset index.
                            ResetMainScene();

                            CurrentScene = mainScene;

                            rollerCoaster.Update();
                            if (player.health > 0f)
                            {


                                chair.body.Position = RollerCoaster.CurrentPosition;

                                chair.body.EulerRotation = RollerCoaster.CurrentRotation;
                                camera.Position = RollerCoaster.CurrentCameraPosition;
                                camera.LookAt = RollerCoaster.CurrentCameraLookAt;
                            }
                            // Lets each help message show once again on the new ride.
                            snowBallCountforHelpWindow = 0;
                            treeCountforHelpWindow = 0;
                        }
                        // Re-submits the avatar when none exists or its renderer has been
                        // disposed.
                        if (player != null && player.PlayerAvatar != null && (avatarObject == null || avatarObject.Renderer.IsDisposed))
                            AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
                        player.PlayerAvatar.world = Matrix.CreateRotationX(0.0f)
                                                                      * Matrix.CreateRotationY(-1f)
                                                                      * Matrix.CreateRotationZ(0.0f)
                                                                      * Matrix.CreateScale(4f)
                                                                      * Matrix.CreateTranslation(player.Position);
                        // Holding right moves the avatar 0.1 per frame; from -9 it reaches 7 after
                        // 160 frames and the ride starts.
                        if (Engine.GamePadDevice.IsButtonDown(Buttons.DPadRight) || Engine.GamePadDevice.IsButtonDown(Buttons.LeftThumbstickRight))
                        {
                            player.Position.X += worldScale;
                            player.PlayerAvatar.CurrentAnimationType = AnimationType.walkingForward;
                            if (player.Position.X >= 7f)
                            {

                                gameState = GamePlayState.Run;

                                if (MediaPlayer.State == MediaState.Playing)
                                {
                                    MediaPlayer.Resume();
                                }
                                else
                                {
                                    Engine.GameSound.Play(Music.BackGround);
                                }
                                ResetMainScene();

                                CurrentScene = mainScene;

                                rollerCoaster.Update();
                                if (player.health > 0f)
                                {

                                    chair.body.Position = RollerCoaster.CurrentPosition;

                                    chair.body.EulerRotation = RollerCoaster.CurrentRotation;
                                    camera.Position = RollerCoaster.CurrentCameraPosition;
                                    camera.LookAt = RollerCoaster.CurrentCameraLookAt;
                                }
                                snowBallCountforHelpWindow = 0;
                                treeCountforHelpWindow = 0;
                            }
                        }
                        else
                        {
                            // Not pushing right keeps the avatar in a carrying pose; the distance
                            // walked so far is kept.
                            player.PlayerAvatar.CurrentAnimationType = AnimationType.heavyCarrying;
                        }
                        player.PlayerAvatar.Update();
                        break;
                    #endregion
                    #region Run
                    case GamePlayState.Run:
                        // The ride freezes while the level manager shows a menu, such as the pause
                        // screen.
                        if (levelManager.levelManagerState != LevelManagerState.Menu)
                        {
                            UpDateScene();
                        }
                        break;
                    #endregion
                    #region Transistion

                    case GamePlayState.Transition:
                        ShowTransition();
                        break;
                    #endregion
                    #region Scripting
                    case GamePlayState.Scripting:

                        break;
                    #endregion

                }

                // Copies the player's bone transforms and world into the SunBurn avatar after the
                // state logic, so it renders the pose computed this frame.
                if (avatarObject != null && player != null && player.PlayerAvatar!=null)
                {
                    avatarObject.SkinBones = player.PlayerAvatar.currentBoneTransforms;
                    avatarObject.World = player.PlayerAvatar.world;
                }
                // Back to menu: hides the current scene, puts the intro screen back into slot 1
                // hidden, and resets camera, scene, progress index, player parent, help window,
                // vibration, health, music and the four timers. The static flag is cleared here,
                // so this runs once per request.
                if (LevelManager.IsBacktoMenuCalled)
                {
                    if (CurrentScene != null)
                        CurrentScene.Screen.Visible = false;
                    level1[1] = introScreen;
                    introScreen.Visible = false;

                    LevelManager.IsBacktoMenuCalled = false;
                    camera.Position = new Vector3(0, 0, 30);
                    camera.LookAt = new Vector3(0, 0, 0);
                    CurrentScene = mainScene;
                    gameState = GamePlayState.Menu;
                    RollerCoaster.CurrentCoasterPart.index = 0;
                    player.AssignParent(mainScene.Screen);
                    player.scene = mainScene;
                    helpWindow.Visible = false;
                    helpWindow.Reset();
                    LeftVibration = 0f;
                    RightVibration = 0f;
                    //		initial Health of player acording to model
                    player.health = moveScale;
                    if (player != null && player.PlayerAvatar!=null && avatarObject==null)
                        AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
                    Engine.GameSound.StopBackground();
                    Engine.GameSound.BackGroundSound = "BackgroundMusic/rcBG2";
                    Engine.GameSound.Play(Music.BackGround);
                    snowBallCountforHelpWindow = 0;
                    treeCountforHelpWindow = 0;
                    Engine.GamePadDevice.SetVibration(0f, 0f);
                    Engine.GameSound.StopSound();
                    checkMessageTime.Reset();
                    checkPaticleTime.Reset();
                    checkVibrationTime.Reset();
                    checkDeathTime.Reset();
                }
                if (!isLoadingContent)
                    Engine.Update(gameTime);

            }
            else
            {
                PauseSound_Vibration();
            }
            // These two run whether or not the game is active or paused.
            base.Update(gameTime);
            sceneInterface.Update(gameTime);
        }

        /// <summary>
        /// Called once, when loading completes and the state has just become IntroScreen: puts the
        /// camera 20 units back looking at the origin, and replaces the idle animation set just
        /// before with dance1.
        /// </summary>
        private void SetParametersForAvatarDraw()
        {
            camera.Position = new Vector3(0f, 0f, 20f);
            camera.LookAt = Vector3.Zero;
            // The avatar is placed at (-9, -7, 0) in front of a camera 20 units back, the same
            // start position that Update gives the avatar once loading is done.
            if (gameState == GamePlayState.IntroScreen)
                player.PlayerAvatar.world = Matrix.CreateRotationX(0.0f)
                                                          * Matrix.CreateRotationY(-1.57f)
                                                          * Matrix.CreateRotationZ(0.0f)
                                                          * Matrix.CreateScale(4f)
                                                          * Matrix.CreateTranslation(camera.LookAt - new Vector3(9f, 7f, 0f));

            player.PlayerAvatar.CurrentAnimationType = AnimationType.dance1;
            player.PlayerAvatar.Update();
        }

        /// <summary>
        /// Runs on every inactive or paused frame. Media and sound effects are paused only while
        /// media is playing, and the pad's vibration is paused once, guarded by its vibrationPaused
        /// flag.
        /// </summary>
        private void PauseSound_Vibration()
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                MediaPlayer.Pause();
                gameAudio.PauseSound();
            }
            if (!Engine.GamePadDevice.vibrationPaused)
                Engine.GamePadDevice.PauseVibration();
        }

        /// <summary>
        /// Example: choosing Night gives selectedItem 1, which differs from the current theme, so
        /// the theme becomes EnvironmentTheme.Night. Only the theme screen is watched; leaving it
        /// keeps the last value.
        /// </summary>
        private void CheckGameInfo()
        {
            if (levelManager.MenuSystem.ActiveScreen == levelManager.MenuSystem.MenuScreens[11])
            {
                if ((int)gameEnvironmentTheme != levelManager.MenuSystem.MenuScreens[11].selectedItem)
                {
                    gameEnvironmentTheme = (EnvironmentTheme)levelManager.MenuSystem.MenuScreens[11].selectedItem;
                }
            }
        }

        /// <summary>
        /// Runs on the loader thread. Loads mesh_1 to mesh_11, one broken-track piece per gap,
        /// submits each as a dynamic object and appends it to lstBrokenTracks, then hides the main
        /// screen and sets loaded as its final step.
        /// </summary>
        void InitializeAssets()
        {
            #region break track Initilization
            for (int i = 0; i < 11; i++)
            {
                SunburnObject brokenTrack = new SunburnObject();
                Model model = Engine.Content.Load<Model>("Content/Tracks/mesh_" + (i + 1));
                brokenTrack.body = new GameObject(ref model, Vector3.Zero, BoundingBoxTypes.None, mainScene.Screen);
                brokenTrack.body.SetBoundaryPoints(minPos, maxPos);
                brokenTrack.body.IsDisposable = false;
                brokenTrack.body.ComponentType = ComponentType.Dynamic;
                brokenTrack.inverseWorld = true;
                brokenTrack.World = Matrix.CreateRotationY(brokenTrack.body.EulerRotation.Y) *
                                                  Matrix.CreateRotationX(brokenTrack.body.EulerRotation.X) *
                                                  Matrix.CreateRotationZ(brokenTrack.body.EulerRotation.Z) *
                                                  Matrix.CreateScale(brokenTrack.body.Scale) *
                                                  Matrix.CreateTranslation(brokenTrack.body.Position);
                SubmitSceneObject(brokenTrack.body.Model, ref brokenTrack.World, ref brokenTrack.sceneObject);
                lstBrokenTracks.Add(brokenTrack);
            }
            #endregion
            mainScene.Screen.Visible = false;
            gameState = GamePlayState.Run;
            loaded = true;
        }

        /// <summary>
        /// Acts only at the peak of the fade. A different NextScreen is swapped into level1 slot 1,
        /// gets music by its index and is reset. When NextScreen is mainScene the ride is over: the
        /// progress index and avatar animations are reset, the avatar stands at X = 7, the camera
        /// moves 20 back, the input delay and vibration are reset, and End begins with a whistle if
        /// the player survived or silence otherwise.
        /// </summary>
        void ShowTransition()
        {
            if (highestReached)     // don't render until walk out of teleporter
            {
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
                    gameAudio.Play(Music.BackGround);
                    ResetScene();
                }
      
                if (NextScreen == mainScene)
                {
                    level1[1].Visible = false;

                    RollerCoaster.CurrentCoasterPart.index = 0;
                    if (player != null && player.PlayerAvatar != null)
                    {
                        player.PlayerAvatar.ResetAnimations();
                    }
                    ResetScene();
                    player.Position = new Vector3(7f, -7f, 0f);

                    player.PlayerAvatar.world = Matrix.CreateRotationX(0.0f)
                                                                  * Matrix.CreateRotationY(1.57f)
                                                                  * Matrix.CreateRotationZ(0.0f)
                                                                  * Matrix.CreateScale(4f)
                                                                  * Matrix.CreateTranslation(player.Position);

                    camera.Position = new Vector3(0f, 0f, 20f);
                    camera.LookAt = Vector3.Zero;

                    gameState = GamePlayState.End;
                    endScreenInputDelay = 0.15f;
                    ResetVibrationConditions();
                    if (player.health > 0f)
                    {
                        // GetRandomInt(1, 3) picks the numbered whistle track.
                        Engine.GameSound.BackGroundSound = "BackgroundMusic/whistle" + RandomVarClass.GetRandomInt(1, 3);
                        Engine.GameSound.Play(Music.BackGround);
                    }
                    else
                    {
                        Engine.GameSound.StopBackground();
                    }
                }
            }
        }

        /// <summary>
        /// Only the main scene has a reset routine.
        /// </summary>
        void ResetScene()
        {

            if (CurrentScene == mainScene)
            {
                ResetMainScene();
            }
        }

        /// <summary>
        /// Runs the main scene, then handles death: the chair sinks 0.1 and pitches 0.1 radian per
        /// frame, the avatar hides when its death animation ends, and when checkDeathTime reports 2
        /// the fade to mainScene starts and the avatar is shown again.
        /// </summary>
        void UpDateScene()
        {

            if (CurrentScene == mainScene)
            {
                UpDateMainScene();
            }
            if (player.health <= 0f)
            {
                chair.body.Position -= new Vector3(0f, worldScale, 0f);
                chair.body.EulerRotation -= new Vector3(worldScale, 0f, 0f);
                chair.UpdateWorld();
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
        /// Overlay alpha for the fade, from 0 up to 1.5 and back.
        /// </summary>
        float transitionAlpha = 0;

        /// <summary>
        /// Arrow offset on the intro screen, counting 1 to 30 pixels and back to 0.
        /// </summary>
        int MoveInX = 0;
        
        /// <summary>
        /// One ride frame, in order: vibration decay, coaster advance, zombie check, the next
        /// broken piece dropping, jump, gap death, break-index advance, chair and camera follow,
        /// zombie world, player and avatar update, snowball, trunk and rock checks, help-window
        /// timeout, final slowdown and end detection. The checks after the coaster advance all
        /// compare the index it has just moved.
        /// </summary>
        void UpDateMainScene()
        {
            UpdateVibration();
            rollerCoaster.Update();
            #region Zombie Hit
            CheckZombieHit();
            #endregion
            #region Break track
            // The broken piece for the next gap drops 0.015 on each axis and rolls 0.005 radian
            // per frame while the index is between 300 and 100 before the gap start. Example: for
            // the gap at 16380 this runs for indices above 16080 up to 16280, and the sound plays
            // once.
            if (currentTrackBreakIndex >= 0 && currentTrackBreakIndex < lstTrackBreakingStartPoints.Count)
            {
                if (RollerCoaster.CurrentCoasterPart.index > lstTrackBreakingStartPoints[currentTrackBreakIndex] - 300
                    && RollerCoaster.CurrentCoasterPart.index <= lstTrackBreakingStartPoints[currentTrackBreakIndex] - 100)
                {
                    if (!soundPlaying)
                    {
                        gameAudio.SoundName = "treefall";
                        gameAudio.PlaySound();
                        soundPlaying = true;
                    }
                    lstBrokenTracks[currentTrackBreakIndex].body.Position -= new Vector3(0.015f, 0.015f, 0.015f);
                    lstBrokenTracks[currentTrackBreakIndex].body.EulerRotation += new Vector3(0.00f, 0.00f, 0.005f);
                    lstBrokenTracks[currentTrackBreakIndex].UpdateWorld();
                }
            }
            #endregion
            #region JumpRope
            // A jump lasts 100 track indices. jumpIndex counts frames from the jump index up
            // to endJumpIndex.
            if (( keyboardDevice.WasKeyReleased(Keys.J) || Engine.GamePadDevice.WasButtonPressed(Buttons.X)) && !chair.isJumping)
            {
                chair.isJumping = true;
                jumpIndex = RollerCoaster.CurrentCoasterPart.index;
                startPoint = RollerCoaster.CurrentCoasterPart.index;
                endJumpIndex = jumpIndex + 100;
            }
            // The chair rises 0.01 per frame for the first 51 steps, about 0.51 in all, then falls
            // 0.01 per frame; the jump ends when the height is back to 0.005 or jumpIndex reaches
            // endJumpIndex, about 101 frames in, and chairJumpFalling is set.
            if (chair.isJumping)
            {
                if (jumpIndex <= endJumpIndex - 50)
                {
                    totalHeight += Yincr * player.Speed * 20;
                }
                else if (jumpIndex > endJumpIndex - 50 && jumpIndex <= endJumpIndex)
                {
                    totalHeight -= Yincr * player.Speed * 20;
                    if (totalHeight <= .005f || jumpIndex >= endJumpIndex)
                    {
                        chair.isJumping = false;
                        totalHeight = 0;
                        chairJumpFalling = true;
                        // The break index has already moved past the gap the chair is over, so
                        // that gap is entry currentTrackBreakIndex - 1. Landing strictly inside it
                        // drops the chair 0.25 below the track and kills the player.
                        if (currentTrackBreakIndex > 0)
                        {
                            if (RollerCoaster.CurrentCoasterPart.index > lstTrackBreakingStartPoints[currentTrackBreakIndex - 1]
                                    && RollerCoaster.CurrentCoasterPart.index < lstTrackBreakingEndPoints[currentTrackBreakIndex - 1])
                            {
                                chair.body.Position = new Vector3(
                                                                        RollerCoaster.CurrentPosition.X,
                                                                        RollerCoaster.CurrentPosition.Y - Ydecr,
                                                                        RollerCoaster.CurrentPosition.Z);
                                player.health = 0f;
                            }
                        }
                    }
                }
                jumpIndex++;
                // While alive, the chair rides totalHeight above the current track point.
                if (player.health > 0)
                    chair.body.Position = new Vector3(
                                                            RollerCoaster.CurrentPosition.X,
                                                            RollerCoaster.CurrentPosition.Y + totalHeight,
                                                            RollerCoaster.CurrentPosition.Z);
            }
            else
            {
                chair.body.Position = RollerCoaster.CurrentPosition;
            }
            #endregion

            // Without a jump, being strictly inside the last gap passed is fatal. Example: at
            // index 16500 the break index is 1 and entry 0 spans 16380 to 16660, so the chair
            // drops and health becomes 0.
            if (currentTrackBreakIndex > 0 && !chair.isJumping)
            {
                if (RollerCoaster.CurrentCoasterPart.index > lstTrackBreakingStartPoints[currentTrackBreakIndex - 1]
                        && RollerCoaster.CurrentCoasterPart.index < lstTrackBreakingEndPoints[currentTrackBreakIndex - 1])
                {
                    chair.body.Position = new Vector3(
                                                            RollerCoaster.CurrentPosition.X,
                                                            RollerCoaster.CurrentPosition.Y - Ydecr,
                                                            RollerCoaster.CurrentPosition.Z);
                    player.health = 0f;
                }
            }
            // The break index moves on once the coaster reaches the next gap start, which also
            // re-arms the falling-track sound.
            if (currentTrackBreakIndex < lstTrackBreakingStartPoints.Count)
            {
                if (lstTrackBreakingStartPoints[currentTrackBreakIndex] - RollerCoaster.CurrentCoasterPart.index <= 0)
                {
                    ++currentTrackBreakIndex;
                    soundPlaying = false;
                }
            }

            // Only a living player's chair follows the track's rotation and carries the camera;
            // after death, UpDateScene moves the chair instead.
            if (player.health > 0f)
            {
                chair.body.EulerRotation = RollerCoaster.CurrentRotation;
                chair.UpdateWorld();
                
                camera.Position = RollerCoaster.CurrentCameraPosition;
                camera.LookAt = RollerCoaster.CurrentCameraLookAt;
            }
            // The zombie's world is rebuilt every frame in Y, X, Z rotation order, so moves made
            // by CheckZombieHit show up without a call to Zombie.UpdateWorld.
            zombie.body.AnimationSceneObject.World = Matrix.CreateRotationY(zombie.body.Rotation.Y) *
                                              Matrix.CreateRotationX(zombie.body.Rotation.X) *
                                              Matrix.CreateRotationZ(zombie.body.Rotation.Z) *
                                              Matrix.CreateScale(zombie.body.scale) *
                                              Matrix.CreateTranslation(zombie.body.position);

            player.UpDate();
            player.PlayerAvatar.Update();

            // On the ride the avatar is scaled 0.325 at the chair position; the intro and end
            // screens use scale 4.
            if (player.health > 0f)
                player.Position = chair.body.Position;

            player.PlayerAvatar.world = Matrix.CreateRotationX(player.rotation.X)
                                                              * Matrix.CreateRotationY(player.rotation.Y)
                                                              * Matrix.CreateRotationZ(player.rotation.Z)
                                                              * Matrix.CreateScale(0.325f)
                                                              * Matrix.CreateTranslation(player.Position);

            // Needs avatarObject, which the loader block in Update creates before any ride starts.
            avatarObject.World = player.PlayerAvatar.world;

            CheckSnowBallHit();
            CheckTrunkHit();
            CheckSteadySnowBall();
            // A taken junction removes the rock and clears the flag, so this happens once per
            // junction.
            if (RollerCoaster.junctionTaken)
            {
                steadySnowBall.isActive = false;
                RollerCoaster.junctionTaken = false;
            }

            #region message and vibaration
            // The help window closes when a diversion is taken or when checkMessageTime reports 4.
            if (helpWindow.DisplayHelpWindow && (RollerCoaster.takeDiversion || checkMessageTime.CheckTimeCounter(4f)))
            {
                helpWindow.DisplayHelpWindow = false;
            }

            #endregion
            // In the last 600 points of the first coaster part, speed drops to 1.
            if (RollerCoaster.CurrentCoasterPart.index >= RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count - 600)
            {
                if (RollerCoaster.CurrentCoasterPart.coasterPartIndex == 0)
                {
                    RollerCoaster.CurrentCoasterPart.speed = 1;
                }
            }
            #region Level check and Multi Coaster level Check
            // The ride ends once the index is within one speed step of the end; part 0 fades to
            // mainScene, which ShowTransition treats as the end screen.
            if (RollerCoaster.CurrentCoasterPart.index >= RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count - RollerCoaster.CurrentCoasterPart.speed)
            {
                gameState = GamePlayState.Transition;
                switch (RollerCoaster.CurrentCoasterPart.coasterPartIndex)
                {
                    case 0: NextScreen = mainScene;
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Handles one rock at a time. The current entry triggers once it is 200 or fewer indices
        /// ahead, including after it has been passed. On activation the rock appears 2 units above
        /// its track point and settles back by 0.1 per frame, about 20 frames. A chair within 1
        /// unit breaks it, hurts the player and moves on to the next rock. Light changes happen
        /// only on activation, once per rock.
        /// </summary>
        private void CheckSteadySnowBall()
        {
            #region enemies on the track or inside the coaster
            if (RollerCoaster.CurrentCoasterPart.lstSteadySnowBall.Count != 0
                    && RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex !=
                     RollerCoaster.CurrentCoasterPart.lstSteadySnowBall.Count
                            && RollerCoaster.CurrentCoasterPart.lstSteadySnowBall[RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex]
                    - RollerCoaster.CurrentCoasterPart.index <= 200)
            {
                if (!steadySnowBall.isActive)
                {
                    steadySnowBall.isActive = true;
                    steadySnowBall.body.Visible = true;
                    steadySnowBall.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
                    steadySnowBall.firstPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.lstSteadySnowBall[RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex]];
                    steadySnowBall.body.Position = steadySnowBall.firstPosition + new Vector3(0, 2, 0);
                    steadySnowBall.body.Scale = new Vector3(.2f);
                    switch (RollerCoaster.CurrentCoasterPart.coasterPartIndex)
                    {
                        case 0:
                            
                            #region coasterPart-1
                            // In these index ranges, which lie inside the cave, the rig lights are
                            // stepped by 0.02 each time a rock is placed, and the rock is made
                            // smaller and dropped with a dust burst. Outside them the saved
                            // intensities are restored, or Night's 0.2 for the first four.
                            if ((RollerCoaster.CurrentCoasterPart.index > 20570
                            && RollerCoaster.CurrentCoasterPart.index < 22662)
                            ||
                            (RollerCoaster.CurrentCoasterPart.index > 41300
                            && RollerCoaster.CurrentCoasterPart.index < 43456)
                            ||
                            (RollerCoaster.CurrentCoasterPart.index > 53107
                            && RollerCoaster.CurrentCoasterPart.index < 55048))
                            {
                                // Each cave range has a split point: rocks placed before it lower
                                // every light by 0.02, rocks after it raise them back by the same
                                // step. Example: in the range from 20570 to 22662 the split is
                                // 21616.
                                if (RollerCoaster.CurrentCoasterPart.index < 21616 || (RollerCoaster.CurrentCoasterPart.index > 41300 && RollerCoaster.CurrentCoasterPart.index < 42378) || (RollerCoaster.CurrentCoasterPart.index > 53107 && RollerCoaster.CurrentCoasterPart.index < 54077))
                                {
                                    rig.LightGroups[0].Lights[0].Intensity -= 0.02f;
                                    rig.LightGroups[0].Lights[1].Intensity -= 0.02f;
                                    rig.LightGroups[0].Lights[2].Intensity -= 0.02f;
                                    rig.LightGroups[0].Lights[3].Intensity -= 0.02f;
                                    rig.LightGroups[0].Lights[4].Intensity -= 0.02f;
                                }
                                else
                                {
                                    rig.LightGroups[0].Lights[0].Intensity += 0.02f;
                                    rig.LightGroups[0].Lights[1].Intensity += 0.02f;
                                    rig.LightGroups[0].Lights[2].Intensity += 0.02f;
                                    rig.LightGroups[0].Lights[3].Intensity += 0.02f;
                                    rig.LightGroups[0].Lights[4].Intensity += 0.02f;
                                }
                                // Cave rocks are smaller and rest 0.2 lower, so settling takes
                                // about 22 frames, and a burst of 15 dust particles marks the
                                // drop.
                                steadySnowBall.body.Scale = new Vector3(0.15f);
                                steadySnowBall.firstPosition.Y -= 0.2f;
                                for (int i = 0; i < 15; i++)
                                    rockInCaveBlast.AddParticle(steadySnowBall.firstPosition + new Vector3(0, 2, 0), Vector3.Zero);
                            }
                            else
                            {
                                rig.LightGroups[0].Lights[0].Intensity = gameEnvironmentTheme == EnvironmentTheme.Night ? 0.2f : lIntensity0;
                                rig.LightGroups[0].Lights[1].Intensity = gameEnvironmentTheme == EnvironmentTheme.Night ? 0.2f : lIntensity1;
                                rig.LightGroups[0].Lights[2].Intensity = gameEnvironmentTheme == EnvironmentTheme.Night ? 0.2f : lIntensity2;
                                rig.LightGroups[0].Lights[3].Intensity = gameEnvironmentTheme == EnvironmentTheme.Night ? 0.2f : lIntensity3;
                                rig.LightGroups[0].Lights[4].Intensity = lIntensity4;
                            }
                            #endregion
                            break;
                        // Cases 1 to 3 belong to other coaster parts, where past a fixed index
                        // only the rock size, resting height and dust burst change.
                        case 1:
                            
                                #region coasterPart-2
                                if (RollerCoaster.CurrentCoasterPart.index > 716)
                        {
                            steadySnowBall.body.Scale = new Vector3(0.15f);
                            steadySnowBall.firstPosition.Y -= 0.2f;
                            for (int i = 0; i < 15; i++)
                                rockInCaveBlast.AddParticle(steadySnowBall.firstPosition + new Vector3(0, 2, 0), Vector3.Zero);
                        }
                             #endregion
                            break;
                        case 2:
                            break;
                        case 3:
                            
                                #region coasterPart-4
                                if (RollerCoaster.CurrentCoasterPart.index > 3652)
                        {
                            steadySnowBall.body.Scale = new Vector3(0.15f);
                            steadySnowBall.firstPosition.Y -= 0.2f;
                            for (int i = 0; i < 15; i++)
                                rockInCaveBlast.AddParticle(steadySnowBall.firstPosition + new Vector3(0, 2, 0), Vector3.Zero);
                        }
                             #endregion
                            break;
                    }
                }
                else
                {
                    // Steps 0.1 toward the resting point until within 0.01 of it.
                    if (Vector3.Distance(steadySnowBall.body.Position, steadySnowBall.firstPosition) >= 0.01f)
                    {
                        steadySnowBall.body.Position -= Vector3.Normalize(steadySnowBall.body.Position - steadySnowBall.firstPosition) * worldScale;
                    }

                    // Contact within 1 unit: the rock is hidden and deactivated, 2 damage applies
                    // unless the player is attacking, the pad vibrates at 0.2 and 0.3, 20 rounds
                    // of particles spawn 2 units from the chair toward the rock at the rock's
                    // height, and the index moves to the next rock.
                    if (Vector3.Distance(chair.body.Position, steadySnowBall.body.Position) <= 1)
                    {
                        steadySnowBall.body.Visible = false;
                        steadySnowBall.isActive = false;
                        steadySnowBall.sceneObject.Visibility = ObjectVisibility.None;
                        if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Female)
                        {
                            gameAudio.SoundName = "kick3";
                            gameAudio.PlaySound();
                        }
                        else
                        {
                            gameAudio.SoundName = "kick3";
                            gameAudio.PlaySound();
                        }

                        player.isHitwithObject = true;
                        if (!player.isAttacking)
                            player.health -= 2f;
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        for (int i = 0; i < 20; i++)
                        {
                            heading = Vector3.Normalize(steadySnowBall.body.Position - chair.body.Position) * 2;
                            Vector3 particlePosition = chair.body.Position + heading;
                            particlePosition = new Vector3(particlePosition.X, steadySnowBall.body.Position.Y, particlePosition.Z);
                            snowBlastParticle3.AddParticle(particlePosition, Vector3.Zero);
                            snowBlastParticle1.AddParticle(particlePosition, Vector3.Zero);
                        }
                        RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex++;
                    }
                }
                // Applies the body's position and scale to the SunBurn object on every frame the
                // rock condition holds.
                steadySnowBall.UpdateWorld();
            }
            #endregion
        }


        /// <summary>
        /// Zeroes the per-ride indices and returns the zombie to inactive, unhit and present.
        /// ResetMainScene calls it and then sets CurrentSnowBallIndex to 1, so rides start from the
        /// second snow point.
        /// </summary>
        void ResetParams()
        {
            CurrentSnowBallIndex = 0;
            currentJunctionPoint = 0;
            currentZombieIndex = 0;
            currentTrackBreakIndex = 0;
            RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex = 0;
            zombie.isActive = false;
            zombie.isHited = false;
            zombie.isPresent = true;
            isHitWithZombie = false;
        }

        /// <summary>
        /// Each help message type appears at most once per ride; the counters are zeroed when a
        /// ride starts and when the player goes back to the menu.
        /// </summary>
        int snowBallCountforHelpWindow;
        int treeCountforHelpWindow;
        int zombieCountforHelpwindow;

        /// <summary>
        /// Prepares the main scene for a ride: broken pieces back at the origin pose, indices and
        /// speed reset, objects reparented to the main screen, camera offsets set, avatar idle,
        /// player and scene reset, every trunk stood up with a fresh fixed-or-free draw, snowball
        /// and rock deactivated, fade cleared, vibration limits 0.1 with interval 0.3, timers
        /// reset, and lights and fog set from the theme.
        /// </summary>
        private void ResetMainScene()
        {
            foreach (SunburnObject brokenTrack in lstBrokenTracks)
            {
                brokenTrack.body.Position = Vector3.Zero;
                brokenTrack.body.EulerRotation = Vector3.Zero;
                brokenTrack.UpdateWorld();
            }

            helpWindow.Visible = true;
            ResetParams();
            Engine.GamePadDevice.SetVibration(0f, 0f);
            RollerCoaster.CurrentCoasterPart.index = 0;
            RollerCoaster.CurrentCoasterPart.speed = 1;
            snowBallCountforHelpWindow = 0;
            CurrentSnowBallIndex = 1;
            currentJunctionPoint = 0;
            pressXActive = false;

            player.AssignParent(mainScene.Screen);
            mountain.AssignParent(mainScene.Screen);
            for (int i = 0; i < 3; i++)
            {
                sideMountains[i].AssignParent(mainScene.Screen);

            }
            fps.AssignParents(mainScene.Screen);
            // Riding camera offsets, set before the ride's first rollerCoaster.Update.
            RollerCoaster.camOffset = new Vector3(0f, .7f, 1.4f);
            RollerCoaster.camLookOffset = new Vector3(0f, .4f, -3f);
           
            // Expects avatarObject to exist; AddAvatar runs in the loader block and on the intro
            // screen before any ride starts.
            if (player != null && player.PlayerAvatar != null && avatarObject.Renderer.IsDisposed) AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
            player.PlayerAvatar.CurrentAnimationType = AnimationType.standingUpIdle;
            player.UpdatePlayerAvatarWorld();
            player.Reset();
            mainScene.Reset();
            foreach (TreeTrunk trunk in lstTrunks)
            {
                trunk.body.Position = trunk.firstPosition;
                trunk.body.EulerRotation = trunk.firstEulerRotation;
                trunk.body.Visible = true;
                trunk.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
                trunk.isActive = false;
                trunk.isHited = false;
                trunk.speed = 0.005f;
                trunk.isFixed = RandomVarClass.GetRandomInt(0, 11) < 7 ? false : true;
            }

            snowBall.isActive = false;
            highestReached = false;
            transitionAlpha = 0;

            steadySnowBall.isActive = false;

            // Restores the resting vibration after ResetVibrationConditions set it to 0 at the end
            // of the previous ride.
            leftVibrationLimit = worldScale;
            rightVibrationLimit = worldScale;
            vibrationTime = 0.3f;

            checkMessageTime.Reset();
            checkPaticleTime.Reset();
            checkVibrationTime.Reset();
            checkDeathTime.Reset();
            player.PlayerAvatar.loop = true;

            // Night dims only the first four rig lights to 0.2. The fifth keeps its level. Day and
            // Fog get the saved levels back after a Night ride.
            rig.LightGroups[0].Lights[0].Intensity = lIntensity0;
            rig.LightGroups[0].Lights[1].Intensity = lIntensity1;
            rig.LightGroups[0].Lights[2].Intensity = lIntensity2;
            rig.LightGroups[0].Lights[3].Intensity = lIntensity3;
            if (gameEnvironmentTheme == EnvironmentTheme.Fog)
            {
                environment.FogEnabled = true;
            }
            else if (gameEnvironmentTheme == EnvironmentTheme.Night)
            {
                rig.LightGroups[0].Lights[0].Intensity = 0.2f;
                rig.LightGroups[0].Lights[1].Intensity = 0.2f;
                rig.LightGroups[0].Lights[2].Intensity = 0.2f;
                rig.LightGroups[0].Lights[3].Intensity = 0.2f;
                environment.FogEnabled = false;
            }
            else
            {
                environment.FogEnabled = false;
            }
        }
        #region CheckTrunkHit

        /// <summary>
        /// Each trunk is in one of four states. Waiting (free, visible, neither active nor hit): it
        /// activates 300 indices before its index, with the fall sound and the ride's first trunk
        /// message. Active: it falls about Z by a step starting at 0.005 and growing 0.001 per
        /// frame until past -90 degrees, about 52 frames from upright, and a chair within 1 unit
        /// hits it. Hit: it flies toward a point 400 indices ahead, then hides. Fixed or hidden
        /// trunks only have their world reapplied.
        /// </summary>
        private void CheckTrunkHit()
        {
            for (int i = 0; i < lstTrunks.Count; i++)
            {
                if (!lstTrunks[i].isFixed && !lstTrunks[i].isActive && !lstTrunks[i].isHited && lstTrunks[i].body.Visible)
                { 
                  
                    if (lstTrunks[i].firstPositionIndex - RollerCoaster.CurrentCoasterPart.index <= 300)
                    {
                        lstTrunks[i].isActive = true;
                        gameAudio.SoundName = "treefall";
                        // Plays only when the current cue is an idle fall sound, so activating
                        // trunks do not restart it while it plays.
                        if (gameAudio.cue.Name == "treefall" && !gameAudio.cue.IsPlaying)
                        {
                            gameAudio.PlaySound();
                        }
                        if (!helpWindow.DisplayHelpWindow && treeCountforHelpWindow < 1)
                        {
                            helpWindow.TextureBackgound = messagebox1;
                            helpWindow.SetParameters("", helpWindowPosition, Color.White, Color.White);
                            helpWindow.DisplayHelpWindow = true;
                            treeCountforHelpWindow++;
                        }
                        if (helpWindow.DisplayHelpWindow && checkMessageTime.CheckTimeCounter(2f))
                        {
                            helpWindow.DisplayHelpWindow = false;
                        }
                    }
                }
                else if (lstTrunks[i].isActive && !lstTrunks[i].isHited)
                {
                    if (lstTrunks[i].body.EulerRotation.Z >= MathHelper.ToRadians(-90))
                    {
                        lstTrunks[i].body.EulerRotation -= new Vector3(0, 0, lstTrunks[i].speed);
                        lstTrunks[i].speed += 0.001f;
                    }

                    // Impact: 2 damage unless the player is attacking, vibration 0.2 and 0.3, and
                    // a fly-off point raised 3 and shifted sideways by a random -5 to 5.
                    if (Vector3.Distance(chair.body.Position, lstTrunks[i].body.Position) <= 1)
                    {
                        lstTrunks[i].isActive = false;
                        lstTrunks[i].isHited = true;
                        player.isHitwithObject = true;
                        if (!player.isAttacking) player.health -= 2;
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;

                        lstTrunks[i].moveOutPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.index + 400]
                                                        + new Vector3(RandomVarClass.GetRandomInt(-5,5),3f,0f);
                        // Ten rounds of bark particles are placed 2 units from the chair toward
                        // the trunk's track point, at the trunk's height.
                        for (int j = 0; j < 10; j++)
                        {
                            heading = Vector3.Normalize(RollerCoaster.CurrentCoasterPart.extendedTrackPoints[lstTrunks[i].firstPositionIndex] - chair.body.Position) * 2;
                            Vector3 particlePosition = chair.body.Position + heading;
                            particlePosition = new Vector3(particlePosition.X, lstTrunks[i].body.Position.Y, particlePosition.Z);
                            TrunkBlast.AddParticle(particlePosition, Vector3.Zero);
                            TrunkBlast1.AddParticle(particlePosition, Vector3.Zero);
                        }
                    }
                }
                else if (lstTrunks[i].isHited)
                {
                    // Moves 0.1 per frame while tumbling; once within 1 unit the trunk stays
                    // hidden for the rest of the ride.
                    if (Vector3.Distance(lstTrunks[i].body.Position, lstTrunks[i].moveOutPosition) >= 1f)
                    {
                        lstTrunks[i].body.Position += Vector3.Normalize(lstTrunks[i].moveOutPosition - lstTrunks[i].body.Position) * worldScale;
                        lstTrunks[i].body.EulerRotation += new Vector3(0.1f, 0, 0.05f);
                    }
                    else
                    {
                        lstTrunks[i].isActive = false;
                        lstTrunks[i].isHited = false;
                        lstTrunks[i].body.Visible = false;
                        lstTrunks[i].sceneObject.Visibility = ObjectVisibility.None;
                    }
                }

                lstTrunks[i].UpdateWorld();
            }
        }
        #endregion
        int numOfParticles;
        int CurrentSnowBallIndex;
        int currentTrackBreakIndex;
        /// <summary>
        /// The next snow point activates the ball once it is 800 or fewer indices ahead. The ball
        /// starts at that track point and rolls back one index per frame, half a unit up and
        /// spinning, stopping at index 0. A chair within 1 unit takes the hit (30 particle rounds,
        /// 2 damage unless attacking); a ball within 1 unit of the rock just bursts. Either ends
        /// this ball and moves to the next point. Example: rides start at entry 1, 141 × 20 = 2820,
        /// which activates at 2020.
        /// </summary>
        private void CheckSnowBallHit()
        {
            numOfParticles = 30;
            if (!snowBall.isActive && (CurrentSnowBallIndex < lstSnowPoints.Count))
            {
                if (lstSnowPoints[CurrentSnowBallIndex] - RollerCoaster.CurrentCoasterPart.index <= 800)
                {
                    snowBall.isActive = true;
                    snowBall.body.Visible = true;
                    snowBall.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
                    snowBall.currentPosIndex = lstSnowPoints[CurrentSnowBallIndex];
                    if (!helpWindow.DisplayHelpWindow && snowBallCountforHelpWindow < 1)
                    {
                        helpWindow.TextureBackgound = messagebox1;
                        helpWindow.SetParameters("", helpWindowPosition, Color.White, Color.White);
                        helpWindow.DisplayHelpWindow = true;
                        snowBallCountforHelpWindow++;
                    }
                }
                // The help-window timeout is checked only while no ball is rolling.
                if (helpWindow.DisplayHelpWindow && checkMessageTime.CheckTimeCounter(2f))
                {
                    helpWindow.DisplayHelpWindow = false;
                }
            }
            else if (snowBall.isActive)
            {
                snowBall.body.Position = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[snowBall.currentPosIndex] + new Vector3(0, .5f, 0);
                snowBall.body.EulerRotation -= new Vector3(0.05f, 0, 0);
                if(snowBall.currentPosIndex > 0)
                    snowBall.currentPosIndex--;
                if (Vector3.Distance(chair.body.Position, snowBall.body.Position) <= 1)
                {
                    snowBall.body.Visible = false;
                    snowBall.isActive = false;
                    snowBall.sceneObject.Visibility = ObjectVisibility.None;
                    if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Female)
                    {
                        gameAudio.SoundName = "kick3";
                        gameAudio.PlaySound();
                    }
                    else
                    {
                        gameAudio.SoundName = "kick3";
                        gameAudio.PlaySound();
                    }
                    player.isHitwithObject = true;
                    if (!player.isAttacking)
                        player.health -= 2f;
                    LeftVibration = 0.2f;
                    RightVibration = 0.3f;
                    for (int i = 0; i < numOfParticles; i++)
                    {
                        heading = Vector3.Normalize(snowBall.body.Position - chair.body.Position) * 2;
                        Vector3 particlePosition = chair.body.Position + heading;
                        particlePosition = new Vector3(particlePosition.X, snowBall.body.Position.Y, particlePosition.Z);
                        snowBlastParticle3.AddParticle(particlePosition, Vector3.Zero);
                        snowBlastParticle1.AddParticle(particlePosition, Vector3.Zero);
                    }
                    CurrentSnowBallIndex++;
                }
                if (Vector3.Distance(steadySnowBall.body.Position, snowBall.body.Position) <= 1)
                {
                    snowBall.isActive = false;
                    snowBall.body.Visible = false;
                    snowBall.sceneObject.Visibility = ObjectVisibility.None;
                    for (int i = 0; i < 3; i++)
                    {
                        Vector3 particlePosition = steadySnowBall.body.Position;
                        snowBlastParticle3.AddParticle(particlePosition, Vector3.Zero);
                        snowBlastParticle1.AddParticle(particlePosition, Vector3.Zero);
                    }
                    CurrentSnowBallIndex++;
                }
                snowBall.UpdateWorld();
            }
        }
        int currentZombieIndex = 0;
        bool isHitWithZombie;
        /// <summary>
        /// The next zombie point activates 1200 or fewer indices ahead: the stand goes on the track
        /// point facing the next point, and the zombie 1.15 above it, turned the opposite way and
        /// rolled 180 degrees. isPresent decides whether the zombie is shown. Reaching it kills a
        /// player who is not attacking, or knocks it toward a point 400 indices ahead. Each point
        /// is passed once, and the next zombie's presence is redrawn.
        /// </summary>
        private void CheckZombieHit()
        {
            numOfParticles = 30;
            if (!zombie.isActive && (currentZombieIndex < lstZombiePoints.Count))
            {
                if (lstZombiePoints[currentZombieIndex] - RollerCoaster.CurrentCoasterPart.index <= 1200)
                {
                    zombie.isActive = true;
                    zombie.body.Visible = true;
                    if (zombie.isPresent)
                    {
                        zombie.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
                        zombie.body.AnimationSceneObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
                    }
                    zombie.currentPosIndex = lstZombiePoints[currentZombieIndex];
                    zombieStand.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadows;                    
                    zombie.firstPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[zombie.currentPosIndex] + new Vector3(0, .65f, 0);
                    zombie.body.position = zombie.firstPosition + new Vector3(0, .5f, 0);
                    zombieStand.body.Position = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[zombie.currentPosIndex];
                    zombieStand.body.EulerRotation = new Vector3(0, Util.AngleTo(zombieStand.body.Position, RollerCoaster.CurrentCoasterPart.extendedTrackPoints[zombie.currentPosIndex + 1]).Y, 0);
                    zombie.body.Rotation = new Vector3(0, -Util.AngleTo(zombieStand.body.Position, RollerCoaster.CurrentCoasterPart.extendedTrackPoints[zombie.currentPosIndex + 1]).Y, MathHelper.ToRadians(180) );
                }

            }
            else if (zombie.isActive)
            {
                zombieStand.UpdateWorld();
                // Distance is measured to firstPosition, 0.65 above the track, not to the drawn
                // zombie 0.5 higher.
                if (Vector3.Distance(chair.body.Position, zombie.firstPosition) <= 1 && !zombie.isHited)
                {
                    if (zombie.isPresent)
                    {
                        if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Female)
                        {
                            gameAudio.SoundName = "kick3";
                            gameAudio.PlaySound();
                        }
                        else
                        {
                            gameAudio.SoundName = "kick3";
                            gameAudio.PlaySound();
                        }
                        player.isHitwithObject = true;
                        if (!player.isAttacking)
                        {
                            player.health = 0f;
                            // Set before the particle loop, so a fatal hit shows only snow
                            // particles and no blood.
                            isHitWithZombie = true;
                            zombie.isActive = false;
                            Engine.GameSound.SoundName = "laugh2";
                            Engine.GameSound.PlaySound();
                        }
                        else
                        {
                            zombie.isHited = true;
                            zombie.moveOutPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.index + 400]
                                                             + new Vector3(RandomVarClass.GetRandomInt(-5, 5), 0f, 0f);
                        }
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        for (int i = 0; i < numOfParticles; i++)
                        {
                            heading = Vector3.Normalize(zombie.body.position - chair.body.Position) * 2;
                            Vector3 particlePosition = chair.body.Position + heading;
                            particlePosition = new Vector3(particlePosition.X, zombie.body.position.Y, particlePosition.Z);
                            if (!isHitWithZombie)
                                zombieBlood.AddParticle(particlePosition, Vector3.Zero);
                            snowBlastParticle1.AddParticle(particlePosition, Vector3.Zero);
                        }
                    }
                    else
                    {
                        zombie.isActive = false;
                    }
                    currentZombieIndex++;
                    // Random values above 0.7 make the next zombie absent; an absent zombie is
                    // simply passed.
                    zombie.isPresent = RandomVarClass.GetRandomFloat() > 0.7f ? false : true;
                }
                if (zombie.isHited)
                {
                    // A knocked zombie moves 0.1 per frame, tumbling, until within 1 unit of its
                    // target, then is hidden.
                    if (Vector3.Distance(zombie.body.position, zombie.moveOutPosition) > 1)
                    {
                        zombie.body.position += Vector3.Normalize(zombie.moveOutPosition - zombie.body.position) * worldScale;
                        zombie.body.Rotation += new Vector3(0.1f, 0, 0.05f);
                    }
                    else
                    {
                        zombie.isActive = false;
                        zombie.isHited = false;
                        zombie.sceneObject.Visibility = ObjectVisibility.None;
                        zombie.body.AnimationSceneObject.Visibility = ObjectVisibility.None;
                    }
                }
            }
        }
        /// <summary>
        /// Zeroes limits, interval and both motors, so UpdateVibration holds them at 0; used when
        /// the ride ends.
        /// </summary>
        private void ResetVibrationConditions()
        {
            leftVibrationLimit = 0f;
            rightVibrationLimit = 0f;
            vibrationTime = 0f;
            LeftVibration = 0f;
            RightVibration = 0f;
            Engine.GamePadDevice.SetVibration(0f, 0f);
        }

        /// <summary>
        /// Removes any earlier avatar object from the AvatarManager before submitting the new one,
        /// so only one is in the scene.
        /// </summary>
        public void AddAvatar(AvatarRenderer avatarRenderer, AvatarDescription avatarDescription)
        {
            if (avatarObject != null)
                sceneInterface.AvatarManager.Remove(avatarObject);
            avatarObject = new Avatar(avatarRenderer, avatarDescription);
            avatarObject.ObjectVisibility = ObjectVisibility.RenderedAndCastShadows;
            sceneInterface.AvatarManager.Submit(avatarObject);
        }

        Rectangle rectangle;
        Rectangle buttonTexRect = Rectangle.Empty;
        Color bgcolor;
        Color textColor;
        bool isDrawTrasitionTexture;
        /// <summary>
        /// Starts at 1.0, so the first drawn frame switches the title colour at once.
        /// </summary>
        float textColorTimer = 1.0f;
        /// <summary>
        /// Input delay for the End screen; ShowTransition resets it to 0.15.
        /// </summary>
        float endScreenInputDelay = 0.15f;
        /// <summary>
        /// Loading spinner angle, grown by 5 per drawn frame and scaled by 0.01 into radians.
        /// </summary>
        float RotationAngle = 0;
        bool highestScaleReached;
        Rectangle oldSpiceRectangle = Rectangle.Empty;
        Rectangle buttonsDisplayRect = Rectangle.Empty;

        /// <summary>
        /// This is called when the game should draw itself
        /// </summary>
        /// <param name="gameTime">Provides snapshot of timing values</param>
        protected override void Draw(GameTime gameTime)
        {
           
            #region splashscreen timer
            // Until the splash finishes, only components are drawn. Afterwards SunBurn renders the
            // 3D scene when the level slot is visible during gameplay and an avatar exists; one
            // sprite batch then draws the video, menu, loading screen, intro or end screen, fade
            // overlay, exit prompt, player, night tint and help window; particles follow outside
            // the batch; and render states are reset before the components draw.
            if (!SplashScreenGameComponent.DisplayComplete)
            {
                base.Draw(gameTime);
            }
                #endregion
            else
            {
                #region Draw screen when Focus changes
                // With the window inactive, the back buffer is cleared to a flat colour and
                // components are drawn; the rest of Draw still runs.
                if (!this.IsActive)
                {
                    Engine.GraphicsDevice.Clear(Color.DarkSlateGray);
                    base.Draw(gameTime);
                }
                #endregion

                if (level1[1].Visible && Engine.StateOfGame == StateOfGame.Gameplay && player != null && player.PlayerAvatar != null && avatarObject != null)
                {
                    // Re-submits the avatar before rendering if its renderer has been disposed.
                    if (player != null && player.PlayerAvatar != null && avatarObject.Renderer.IsDisposed) AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
                    // SunBurn frame order: scene state begins, then the scene interface; render;
                    // then both end in reverse order.
                    sceneState.BeginFrameRendering(camera.ViewMatrix, camera.ProjectionMatrix, gameTime, environment);
                    sceneInterface.BeginFrameRendering(sceneState);

                    sceneInterface.RenderManager.Render();

                    sceneInterface.EndFrameRendering();
                    sceneState.EndFrameRendering();
                }
                Engine.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

             
                #region If-Else conditions for selecting various game drawing modes
                if (gameState == GamePlayState.FlashScreen)
                {
                    if (videoPlayer.State == MediaState.Playing)
                    {
                        Engine.SpriteBatch.Draw(videoPlayer.GetTexture(), rectangle, Color.White);
                    }
                }
                // The menu draws in the Menu state, and over the intro screen or the ride while
                // the level manager is in its menu state, as when paused.
                if (!isLoadingContent && ((gameState == GamePlayState.Menu && levelManager.levelManagerState == LevelManagerState.Menu)
                    || ((gameState == GamePlayState.Run || gameState == GamePlayState.IntroScreen) && levelManager.levelManagerState == LevelManagerState.Menu)))
                {
                    levelManager.MenuSystem.Draw();
                }
                #endregion
               
                if (isLoadingContent)
                {
                    Engine.SpriteBatch.Draw(backGroundTexture, rectangle, Color.White);
                    Engine.SpriteBatch.DrawString(menuFont, threadMessage, loadingTextPos, Color.Black);
                    // The spinner turns 0.05 radian per frame about its (128, 128) origin at 30%
                    // scale.
                    Engine.SpriteBatch.Draw(loadingTex, new Vector2(725, 340),
                               null, Color.WhiteSmoke, RotationAngle * 0.01f, new Vector2(128f, 128f),
                               0.3f, SpriteEffects.None, 0);
                    RotationAngle += 5;
                }
               
                #region Drawing intro and end screen
                if (level1[1].Visible)
                {
                    if (gameState == GamePlayState.IntroScreen)
                    {
                        #region Intro Screen
                        // The title colour alternates between red and yellow every 20 frames, 0.05
                        // per frame up to 1.0.
                        textColorTimer += 0.05f;

                        if (textColorTimer >= 1.0f)
                        {
                            if (textColor == Color.Red)
                                textColor = Color.Yellow;
                            else
                                textColor = Color.Red;
                            textColorTimer = 0.0f;
                        }

                        // The arrow slides 1 to 30 pixels right and then snaps back, a 31-frame
                        // cycle.
                        if (MoveInX < 30)
                        {
                            MoveInX++;
                        }
                        else
                        {
                            MoveInX = 0;
                        }
                           Engine.SpriteBatch.Draw(introBackgroundTex, Vector2.Zero, rectangle, Color.AliceBlue);
                           Engine.SpriteBatch.Draw(introTextTexture, new Vector2(687f, 41f), rectangle, textColor, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                           Engine.SpriteBatch.Draw(ArrowTexture, new Vector2(850 + MoveInX, 400f), rectangle, Color.Green, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
                           Engine.SpriteBatch.DrawString(screenFont, "", new Vector2(440f, 180f), Color.White);
                           player.PlayerAvatar.Draw();
                        #endregion
                    }
                    if (gameState == GamePlayState.End)
                    {
                        #region End screen
                        textColorTimer += 0.05f;

                        if (textColorTimer >= 1.0f)
                        {
                            if (textColor == Color.Red)
                                textColor = Color.Yellow;
                            else
                                textColor = Color.Red;
                            textColorTimer = 0.0f;
                        }

                        Engine.SpriteBatch.Draw(introBackgroundTex, Vector2.Zero, rectangle, Color.AliceBlue);
                        Engine.SpriteBatch.Draw(introTextTexture, new Vector2(687f, 41f), rectangle, textColor, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                        Engine.SpriteBatch.DrawString(screenFont, "", new Vector2(440f, 180f), Color.White);

                        // The A button icon sits beside the Continue label that the End state's
                        // select trigger answers.
                        buttonTexRect.X = 780;
                        buttonTexRect.Y = 620;
                        buttonTexRect.Width = 40;
                        buttonTexRect.Height = 40;
                        Engine.SpriteBatch.Draw(buttonTexture_A, buttonTexRect, Color.White);
                     
                        Engine.SpriteBatch.DrawString(menuFont, "Continue", new Vector2(850f, 620f), Color.DarkGray);
                        player.PlayerAvatar.Draw();
                        #endregion
                    }

                    // The prop loaded in LoadMainScene is attached to the avatar only on the End
                    // screen and only for a surviving player.
                    if (loaded && player.PlayerAvatar.avatarDescription != null)
                    {
                        if (gameState == GamePlayState.End && player.health > 0)
                            player.PlayerAvatar.DrawProp(oldspiceObject, 42, new Vector3(.02f, .08f, .04f));
                    }

                    // bgcolor carries the fade alpha set in Update.
                    if (isDrawTrasitionTexture)
                    {
                        Engine.SpriteBatch.Draw(transitionTexture, Vector2.Zero, rectangle, bgcolor, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                    }
                }
                #endregion

                if (LevelManager.confirmExit)
                {
                    levelManager.Draw();
                }
                if (CurrentScene != null)
                {
                    // The player is drawn only while riding and alive.
                    if (Engine.StateOfGame == StateOfGame.Gameplay && gameState == GamePlayState.Run)
                    {
                        if (player.health > 0f)
                            player.Draw();
                    }
                }

                if (level1[1].Visible && Engine.StateOfGame == StateOfGame.Gameplay && player != null && player.PlayerAvatar != null && avatarObject != null)
                {
                    // The Night theme darkens the whole screen with a texture during the ride and
                    // its fade.
                    if (gameEnvironmentTheme == EnvironmentTheme.Night && (gameState == GamePlayState.Run || gameState == GamePlayState.Transition))
                        Engine.SpriteBatch.Draw(nightEffectTex, rectangle, Color.White);
                }
              
               
                if (helpWindow != null
                    && Engine.StateOfGame == StateOfGame.Gameplay
                    && gameState == GamePlayState.Run
                    && helpWindow.parent.Visible)
                {
                    helpWindow.Draw();
                }
                Engine.SpriteBatch.End();
                
                #region Draw desc particles

                // Particle systems draw after SpriteBatch.End, outside the sprite batch.
                if (level1[1].Visible)
                {
                    snowBlastParticle3.Draw();
                    snowBlastParticle1.Draw();
                    snowBlastParticle2.Draw();
                    zombieBlood.Draw();
                    TrunkBlast.Draw();
                    TrunkBlast1.Draw();
                    rockInCaveBlast.Draw();
                }
                #endregion
                // Turns depth testing and writing back on and point sprites, blending and alpha
                // testing off, with wrap addressing on sampler 0, so the components and the next
                // frame start from these states.
                Engine.GraphicsDevice.RenderState.PointSpriteEnable = false;
                Engine.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
                Engine.GraphicsDevice.RenderState.DepthBufferEnable = true;
                Engine.GraphicsDevice.RenderState.AlphaBlendEnable = false;
                Engine.GraphicsDevice.RenderState.AlphaTestEnable = false;

                Engine.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                Engine.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

                base.Draw(gameTime);

            }
        }
        #endregion

        #region nested classes

        /// <summary>
        /// Pairs an engine GameObject with the SunBurn SceneObject that draws it. World is only the
        /// starting matrix handed to SubmitSceneObject; after that, UpdateWorld rebuilds
        /// sceneObject.World from the body, so callers must call it after moving the body.
        /// inverseWorld selects Z, X, Y rotation order instead of Y, X, Z.
        /// </summary>
        class SunburnObject
        {
            public GameObject body;

            public SceneObject sceneObject;

            public Matrix World;

            public bool inverseWorld;
            /// <summary>
            /// Needs sceneObject, which SubmitSceneObject sets when the object is built.
            /// </summary>
            public virtual void UpdateWorld()
            {
                if (inverseWorld)
                {
                    sceneObject.World =
                                  Matrix.CreateRotationZ(body.EulerRotation.Z) *
                                  Matrix.CreateRotationX(body.EulerRotation.X) *
                                  Matrix.CreateRotationY(body.EulerRotation.Y) *
                                  Matrix.CreateScale(body.Scale) *
                                  Matrix.CreateTranslation(body.Position);
                }
                else
                {
                    sceneObject.World =
                                  Matrix.CreateRotationY(body.EulerRotation.Y) *
                                  Matrix.CreateRotationX(body.EulerRotation.X) *
                                  Matrix.CreateRotationZ(body.EulerRotation.Z) *
                                  Matrix.CreateScale(body.Scale) *
                                  Matrix.CreateTranslation(body.Position);

                }
            }
        }

        /// <summary>
        /// UpDateMainScene uses isJumping to start and end the chair's jump.
        /// </summary>
        class Chair : SunburnObject
        {
            public bool isJumping;
            public bool jumpUp;
            public bool jumpEnabled;
            public bool fallDown;
            public bool landSafe;
        }

        /// <summary>
        /// Snowball or rock state: currentPosIndex is the ball's track index while rolling,
        /// firstPosition the rock's resting point, and isActive whether it is in play.
        /// </summary>
        class SnowBall : SunburnObject
        {
            public int firstPosIndex;
            public int currentPosIndex;
            public Vector3 firstPosition;
            public bool isActive;
            public float speed = 1f;
        }
        /// <summary>
        /// The new body field hides the base one with an animated model, so this override reads
        /// position, scale and Rotation from it and writes the animation object's world.
        /// </summary>
        class Zombie : SunburnObject
        {
            public new AnimationGO body;
            public int firstPosIndex;
            public int currentPosIndex;
            public Vector3 firstPosition;
            public Vector3 moveOutPosition;
            public bool isActive;
            public bool isHited;
           
            public bool isPresent = true;
            public float speed = 1f;
            public override void UpdateWorld()
            {
                if (inverseWorld)
                {
                    body.AnimationSceneObject.World =
                                  Matrix.CreateRotationZ(body.Rotation.Z) *
                                  Matrix.CreateRotationX(body.Rotation.X) *
                                  Matrix.CreateRotationY(body.Rotation.Y) *
                                  Matrix.CreateScale(body.scale) *
                                  Matrix.CreateTranslation(body.position);
                }
                else
                {
                    body.AnimationSceneObject.World =
                                  Matrix.CreateRotationY(body.Rotation.Y) *
                                  Matrix.CreateRotationX(body.Rotation.X) *
                                  Matrix.CreateRotationZ(body.Rotation.Z) *
                                  Matrix.CreateScale(body.scale) *
                                  Matrix.CreateTranslation(body.position);

                }
            }
        }
        /// <summary>
        /// Falling-trunk state: rootObject is the stump that stays put, firstPosition and
        /// firstEulerRotation restore the standing pose, firstPositionIndex is the trigger index,
        /// speed is the current fall step and moveOutPosition the fly-off target after a hit.
        /// </summary>
        class TreeTrunk : SunburnObject
        {
            public SunburnObject rootObject;
            
            public bool isActive;
            public bool isHited;
            public bool isFixed;
            public int firstPositionIndex;
            public float speed =0.005f;
            public Vector3 firstEulerRotation;
            public Vector3 moveOutPosition;
            public Vector3 firstPosition;
        }

        /// <summary>
        /// States roughly in the order a session uses them; None is set after the End screen's
        /// continue and has no case in Update.
        /// </summary>
        enum GamePlayState
        { None, SunburnScreen, FlashScreen, Menu, Run, Scripting, Transition, IntroScreen, End };

        /// <summary>
        /// Day, Night and Fog take values 0 to 2 to match the theme menu's item order; None, the
        /// start value, gets neither fog nor dimming.
        /// </summary>
        enum EnvironmentTheme
        { Day, Night, Fog, None };

        enum XbuttonState
        { None, Pressed }
        #endregion
    }
}
