/*
 * Runs a roller-coaster game on XNA with the SunBurn lighting system: the constructor builds the
 * SunBurn scene interface and editor, LoadContent loads the engine, the menus and the whole main
 * scene, and Update and Draw then run a state machine over GamePlayState. The state moves from the
 * splash and logo video through the start screen, profile storage check and menu to an intro walk,
 * the ride itself, a fade transition and an end screen with medals. During the ride,
 * RollerCoaster.CurrentCoasterPart.index is the shared measure of progress, and every hazard
 * (rolling snowballs, steady rocks, zombies, falling trunks, track breaks) is placed and triggered
 * by comparing its own track index with it. Hits lower player.health, set gamepad vibration and
 * spawn particles, and zero health ends the ride through the transition. The broken-track meshes
 * load on a worker thread, and while isLoadingContent is set both sceneInterface.Update and
 * Engine.Update are skipped and Draw shows a loading screen.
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
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using ValdaLor;
using System.Threading;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using SgMotion;
using System.Linq;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Input;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;
using GamerServicesDispatcher = SynapseGaming.LightingSystem.Core.GamerServicesDispatcher;

namespace CrazyRideWithZombies
{
    /// <summary>
    /// Holds all game and scene state as fields. The nested SunburnObject types pair an engine
    /// GameObject, which carries position, rotation and scale, with the SunBurn SceneObject that
    /// actually renders it.
    /// </summary>
    public class Game2 : Microsoft.Xna.Framework.Game
    {
        #region [ Scaling Factor Variables ]
        
        /// <summary>
        /// Used as the per-frame step for most scripted motion (trunks and zombies flying off, the
        /// dead chair sinking, the avatar walking on the intro and end screens) and as the ride's
        /// vibration floor set in ResetMainScene.
        /// </summary>
        const float worldScale = 0.1f;
        /// <summary>
        /// Passed to the SunBurn editor as its move scale and used as the bounding box size of the
        /// mountain objects.
        /// </summary>
        const float moveScale = 100;

        #endregion [ Scaling Factor Variables ]

        #region [ Sunburn Specific Variables ]

        const string userPreferencesFile = "UserPreferences.xml";

        //scene lighting themes
        enum EnvironmentTheme
        {
            /// <summary>
            /// Day, Night and Fog must stay in this order with values 0, 1 and 2, because
            /// CheckGameInfo casts the highlighted item index of the Theme menu screen, whose items
            /// are added as Day, Night, Fog, straight to this enum.
            /// </summary>
            Day,
            Night,
            Fog,
            /// <summary>
            /// None is the start value until a theme is highlighted; with None, ResetMainScene
            /// takes its day branch, Draw skips the skybox and the intro and end backgrounds, and
            /// UpdateScoreData changes no medal digit.
            /// </summary>
            None
        };
        EnvironmentTheme gameEnvironmentTheme = EnvironmentTheme.None;

        LightingSystemManager lightingSystemManager;
        /// <summary>
        /// Central SunBurn object: static scenery, moving SceneObjects, the light rig and the
        /// avatar are submitted to its managers, Update advances it and Draw renders through it.
        /// </summary>
        SceneInterface sceneInterface;
        LightingSystemEditor editor;
        SceneState sceneState;
        /// <summary>
        /// Scene fog, exposure and bloom, loaded at the end of LoadMainScene and changed by
        /// CheckLighting and by the theme branch of ResetMainScene.
        /// </summary>
        SceneEnvironment environment;
        /// <summary>
        /// Filled with performance-level settings in the constructor but only applied by
        /// ApplyPreferences as the last step of LoadMainScene.
        /// </summary>
        LightingSystemPreferences preferences;
        /// <summary>
        /// Its static DisplayComplete flag gates both Draw and the SunburnScreen state in Update.
        /// </summary>
        SplashScreenGameComponent splashScreenGameComponent;

        //Sunburn Effects

        class SunburnObject
        {
            /// <summary>
            /// Engine object that holds the position, Euler rotation and scale; game logic moves
            /// this, and UpdateWorld copies the result into sceneObject.
            /// </summary>
            public GameObject body;
            /// <summary>
            /// Rendered SunBurn object; it is created and assigned through the ref parameter of
            /// SubmitSceneObject, so this field must be passed there for UpdateWorld to reach the
            /// submitted object.
            /// </summary>
            public SceneObject sceneObject;
            /// <summary>
            /// Only seeds the first world matrix handed to SubmitSceneObject; later motion goes
            /// through UpdateWorld, which writes sceneObject.World directly.
            /// </summary>
            public Matrix World;
            /// <summary>
            /// Selects the rotation order UpdateWorld uses: true applies Z, then X, then Y; false
            /// applies Y, then X, then Z.
            /// </summary>
            public bool inverseWorld = false;
            /// <summary>
            /// Rebuilds the rendered world matrix from body. With XNA's row-vector matrices the
            /// leftmost factor is applied first, so the object is rotated about its own origin,
            /// then scaled, then moved to body.Position. Any code that changes body must call this
            /// afterwards or the visible object stays where it was.
            /// </summary>
            public virtual void UpdateWorld()
            {
                if (inverseWorld)
                    sceneObject.World = Matrix.CreateRotationZ(body.EulerRotation.Z) * Matrix.CreateRotationX(body.EulerRotation.X) * Matrix.CreateRotationY(body.EulerRotation.Y) * Matrix.CreateScale(body.Scale) * Matrix.CreateTranslation(body.Position);
                else
                    sceneObject.World = Matrix.CreateRotationY(body.EulerRotation.Y) * Matrix.CreateRotationX(body.EulerRotation.X) * Matrix.CreateRotationZ(body.EulerRotation.Z) * Matrix.CreateScale(body.Scale) * Matrix.CreateTranslation(body.Position);
            }
        }
        class Chair : SunburnObject
        {
            /// <summary>
            /// Set by UpDateMainScene when a jump starts and cleared when the jump's 100 frames
            /// end; BackTMenuReset also clears it.
            /// </summary>
            internal bool isJumping = false;
            internal bool jumpUp = false;
            internal bool jumpEnabled = false;
            internal bool fallDown = false;
            internal bool landSafe = false;
        }
        /// <summary>
        /// A single SnowBall instance is reused for every rolling snowball point and another for
        /// every steady rock point; each is repositioned when it activates.
        /// </summary>
        class SnowBall : SunburnObject
        {
            internal int firstPosIndex;
            /// <summary>
            /// Index into extendedTrackPoints where the rolling ball sits; CheckSnowBallHit lowers
            /// it by one per frame so the ball rolls back along the track towards the oncoming
            /// chair.
            /// </summary>
            internal int currentPosIndex;
            internal Vector3 firstPosition;
            /// <summary>
            /// True while the ball is placed on the track and being moved and collision-checked;
            /// false while waiting for the next trigger point.
            /// </summary>
            internal bool isActive = false;
            internal float speed = 1;
        }
        /// <summary>
        /// One Zombie instance is reused for every entry in lstZombiePoints. Its body field hides
        /// the base GameObject body with an animated one, so zombie.body reaches the animated
        /// model, and UpdateWorld is overridden to read that object's lowercase position and scale
        /// fields.
        /// </summary>
        class Zombie : SunburnObject
        {
            internal AnimationGO body;
            internal int firstPosIndex;
            internal int currentPosIndex;
            internal Vector3 firstPosition;
            internal bool isActive = false;
            /// <summary>
            /// Set when the chair meets the zombie while the player is attacking; from then the
            /// zombie tumbles towards moveOutPosition instead of harming the player.
            /// </summary>
            internal bool isHited = false;
            internal Vector3 moveOutPosition;
            /// <summary>
            /// When false, contact only deactivates the zombie with no sound, damage or particles;
            /// ResetParams sets it back to true at each ride start.
            /// </summary>
            internal bool isPresent = true;
            internal float speed = 1;
            public override void UpdateWorld()
            {
                if (inverseWorld)
                    body.AnimationSceneObject.World = Matrix.CreateRotationZ(body.Rotation.Z) * Matrix.CreateRotationX(body.Rotation.X) * Matrix.CreateRotationY(body.Rotation.Y) * Matrix.CreateScale(body.scale) * Matrix.CreateTranslation(body.position);
                else
                    body.AnimationSceneObject.World = Matrix.CreateRotationY(body.Rotation.Y) * Matrix.CreateRotationX(body.Rotation.X) * Matrix.CreateRotationZ(body.Rotation.Z) * Matrix.CreateScale(body.scale) * Matrix.CreateTranslation(body.position);
            }
        }
        /// <summary>
        /// A falling tree: rootObject is a stump that stays in place while body rotates about Z
        /// until it lies down across the track. Trunks marked isFixed never fall.
        /// firstPositionIndex is the scaled track index that triggers the fall, and the first*
        /// fields let ResetMainScene put the trunk back.
        /// </summary>
        class TreeTrunk : SunburnObject
        {
            internal SunburnObject rootObject;
            internal bool isActive = false;
            internal bool isHited = false;
            internal bool isFixed = false;
            internal int firstPositionIndex;
            internal Vector3 firstEulerRotation;
            internal Vector3 moveOutPosition;
            internal Vector3 firstPosition;
            /// <summary>
            /// Fall step in radians per frame; CheckTrunkHit adds 0.001 to it every frame of the
            /// fall, so the trunk speeds up, and ResetMainScene restores 0.005.
            /// </summary>
            internal float speed = 0.005f;
        }
        Chair chair;
        SunburnObject aim;
        /// <summary>
        /// Very large bounds passed to SetBoundaryPoints of every scene object, so the boundary
        /// does not limit any placement in this scene.
        /// </summary>
        Vector3 minPos = new Vector3(-10000, -10000, -10000);
        Vector3 maxPos = new Vector3(10000, 10000, 10000);
        #endregion [ Sunburn Specific Variables ]

        #region [ Game Variables ]

        GraphicsDeviceManager graphics;
        GraphicsDevice device;
        BasicEffect basicEffect;
        Texture2D road;
        Texture2D junctext;

        Camera camera;
        SpriteFont menuFont;
        SpriteFont screenFont;
        SpriteFont fpsFont;
        SpriteFont helpWindowFont;
        SpriteFont howToPlayFont;
        FontManager fntMgr;
        KeyboardDevice keyboardDevice;
        GamepadDevice gamePadDevice;
        SkyBox skybox;
        RollerCoaster rollerCoaster;
        LevelManager levelManager;
        Level level1;
        Scene CurrentScene;
        Scene NextScreen;
        Scene mainScene;

        Texture2D backGroundTexture;
        Texture2D transitionTexture;

        Texture2D lanvaVikTex;
        Texture2D introBackgroundTexDay;
        Texture2D introBackgroundTexNight;
        Texture2D introBackgroundTexFog;
        Texture2D lanvavikBackgroundTex;
        Texture2D girlAskTexture;
        Texture2D btnTexture;
        Texture2D introTextTexture;
        Texture2D messageBoxTexture;
        Texture2D ArrowTexture;
        Texture2D controlBackground;
        Texture2D nightEffectTex;

        Player player;
        ValdaLor.GameObject skateBoard;
        ValdaLor.GameObject skateField;
        ValdaLor.GameObject skateFence;
        ValdaLor.GameObject endPlatform;
        ValdaLor.GameObject scateBoard;
        ValdaLor.GameObject scateFieldBackground;
        ValdaLor.GameObject skateFieldAd;
        ValdaLor.GameObject lanvavikObject;
        //Floating Trees

        private List<TreeTrunk> lstTrunks = new List<TreeTrunk>();

        /// <summary>
        /// Rolling snowball trigger points in coarse units; LoadMainScene multiplies each by the
        /// coaster's Details value of 20, so 96 becomes track index 1920 and 141 becomes 2820.
        /// </summary>
        List<int> lstSnowPoints = new List<int>() { 96, 141, 292, 357, 489, 698, 789, 830, 968, 1012,
            1128,1212, 1255, 1330, 1397, 1520, 1598, 1661, 1790, 1820,1997,2175,2245,2319,2382,2470,2551,
            2758,2848,2961};

        /// <summary>
        /// Zombie positions already in extended-track index units; they are not scaled,
        /// CheckZombieHit activates each one 600 indices ahead, and steady rocks are kept at least
        /// 300 indices away from them.
        /// </summary>
        List<int> lstZombiePoints = new List<int>() { 1000, 2240, 4957, 7980, 12460, 18000, 19890, 26708, 29990, 31025,
            34591, 37000, 41000, 44000, 46000, 49000, 53000, 54000, 56000, 57000 };

        /// <summary>
        /// Start indices of the eleven track breaks. Entries are matched by position with
        /// lstTrackBreakingEndPoints, with the eleven meshes in lstBrokenTracks, and with the first
        /// eleven entries of lstSpotLightPoints.
        /// </summary>
        List<int> lstTrackBreakingStartPoints = new List<int>() {16380,22720,29200,31260,33420,34960,37160,39200,45060,
            48700,52020};
        
        /// <summary>
        /// Night spotlight positions, one per track break in break order plus a twelfth used by the
        /// separate final-break branch in UpDateMainScene.
        /// </summary>
        List<Vector3> lstSpotLightPoints = new List<Vector3>() { new Vector3(-9.386f, 13.599f,23.589f),//16380,
                                                                 new Vector3(7.331f,12.469f,24.589f),//22720 
                                                                 new Vector3(26.47f,6.639f,-13.884f),//29200 
                                                                 new Vector3(15.212f,6.601f,27.925f),//31260 
                                                                 new Vector3(-19.62f,3.713f,30.127f),//33420 
                                                                 new Vector3(-28.573f,6.678f,-1.774f),//34960 
                                                                 new Vector3(-10.36f,6.781f,-30.452f),//37160 
                                                                 new Vector3(21.26f,3.922f,-32.145f),//39200 
                                                                 new Vector3(-33.751f,1.559f,10.381f),//45060 
                                                                 new Vector3(2.44f,-6.902f,-43.923f),//48700 
                                                                 new Vector3(41.671f,-6.877f,-14.996f),//52020 
                                                                 new Vector3(-44.95f,-7.614f,-4.301f)
                                                                 };

        /// <summary>
        /// End indices of the broken spans; while the coaster index lies strictly between a break's
        /// start and end and the chair is not in the air, the player dies.
        /// </summary>
        List<int> lstTrackBreakingEndPoints = new List<int>() { 16660,23000,29480,31540,33530,35240,37440,39480,45340,
            48850,52200};

        /// <summary>
        /// Positions of the ten trunks; lstTrunkRotation and lstTrunkIndex are parallel lists that
        /// must keep the same count and order.
        /// </summary>
        List<Vector3> lstTrunkPoints = new List<Vector3>() { new Vector3(-13.341f,25.531f,-15.661f),
                                                             new Vector3(17.31f,24f,11f),
                                                             new Vector3(-12.45f,24.6f,6.5f),
                                                             new Vector3(13.5f,23.96f,-15.7f),
                                                             new Vector3(14.04f,17.07f,-21.2f),
                                                             new Vector3(-1.4f,11.125f,25.56f),
                                                             new Vector3(-19.74f,13.573f,-19.44f),
                                                             new Vector3(-9.9f,-0.2f,37.82f),
                                                             new Vector3(-25.278f,2.172f,26.88f),
                                                             new Vector3(38.75f,-7.8f,-5.3f)
                                                           };

        /// <summary>
        /// Y rotation of each trunk in degrees, converted to radians when the trunk is built.
        /// </summary>
        List<float> lstTrunkRotation = new List<float>() {-60,
                                                          0,
                                                          0,
                                                          0,
                                                          30,
                                                          -45,
                                                          0,
                                                          -90,
                                                          0,
                                                          0};

        /// <summary>
        /// Trigger indices for the trunks in coarse units, multiplied by Details (20) in
        /// LoadMainScene, so 578 becomes track index 11560.
        /// </summary>
        List<int> lstTrunkIndex = new List<int>() { 578,
                                                     445,
                                                     529,
                                                     388,
                                                     641,
                                                     1163,
                                                     942,
                                                     2187,
                                                     1693,
                                                     2649};

        #endregion [ Game Variables ]

        #region [ Thread and Audio Variables ]
        /// <summary>
        /// Worker thread that runs InitializeAssets; it clears this field itself when done, and
        /// while it is non-null Update does not start another.
        /// </summary>
        Thread loadingContentThread = null;
        /// <summary>
        /// Text shown on the loading screen while the worker thread runs.
        /// </summary>
        string threadMessage = string.Empty;
        /// <summary>
        /// Set on the main thread before the worker starts and cleared by the worker at its end;
        /// while set, scene and engine updates are skipped and Draw shows the loading screen.
        /// </summary>
        bool isLoadingContent = false;

        /// <summary>
        /// One device per controller port; SelectGamePadDevice points Engine.GamePadDevice at
        /// whichever of these last showed input.
        /// </summary>
        GamepadDevice gamePadDevice1;
        GamepadDevice gamePadDevice2;
        GamepadDevice gamePadDevice3;
        GamepadDevice gamePadDevice4;

        /// <summary>
        /// Floors that UpdateVibration decays the motor values down to; ResetMainScene sets both to
        /// 0.1 for the ride and ResetVibrationConditions sets them to 0 at its end.
        /// </summary>
        float leftVibrationLimit = 0.1f;
        float rightVibrationLimit = 0.1f;
        /// <summary>
        /// Seconds between decay steps in UpdateVibration.
        /// </summary>
        float vibrationTime = 0.3f;
        float leftVibration = 0.0f;
        float rightVibration = 0.0f;

        CheckTime checkMessageTime;
        CheckTime checkPaticleTime;
        CheckTime checkVibrationTime;
        CheckTime checkDeathTime;
        Sound gameAudio;

        /// <summary>
        /// Every assignment of LeftVibration or RightVibration calls Game2_VibrationChanged once
        /// the handler is attached in LoadContent, so the pad hardware gets the new pair at once;
        /// before that only the stored value changes.
        /// </summary>
        public float LeftVibration
        {
            get { return leftVibration; }
            set { leftVibration = value; if (VibrationChanged != null) { Game2_VibrationChanged(null, EventArgs.Empty); } }
        }

        public float RightVibration
        {
            get { return rightVibration; }
            set { rightVibration = value; if (VibrationChanged != null) { Game2_VibrationChanged(null, EventArgs.Empty); } }
        }

        event EventHandler VibrationChanged;
        #endregion

        #region [ other Game Variables ]
        bool isTransition;
        GameScreen introScreen;
        /// <summary>
        /// snowBall is the rolling ball driven from lstSnowPoints; steadySnowBall is the rock
        /// dropped onto the track from the coaster part's lstSteadySnowBall list.
        /// </summary>
        SnowBall snowBall, steadySnowBall;
        Zombie zombie;

        ParticleSystem monsterHitParticle;
        /// <summary>
        /// Stand model placed under the active zombie and turned to follow the track direction.
        /// </summary>
        SunburnObject zombieStand;
        Effect multiLights;
        Effect bumpMap;

        Texture2D messagebox1, messagebox2;
        /// <summary>
        /// Filled by InitializeAssets on the worker thread with one mesh per track break, indexed
        /// like lstTrackBreakingStartPoints.
        /// </summary>
        List<SunburnObject> lstBrokenTracks = new List<SunburnObject>();
        HelpWindow helpWindow;

        SkinnedModel animationModel;
        AnimationGO ago;

        /// <summary>
        /// Times the twelve-second logo video in the FlashScreen state.
        /// </summary>
        CheckTime checkFlashScreenTime;
        VideoPlayer videoPlayer;
        Video myLogoVideo;
        /// <summary>
        /// Progress bar: a full-width white line, a red line whose width Draw sets from the coaster
        /// index each frame, and a flag at the right end.
        /// </summary>
        Texture2D totalPath;
        Texture2D currentPath;
        Texture2D flagtext;
        Rectangle totalPathRect;
        Rectangle currentPathRect;
        Rectangle flagEndRect;

        ParticleSystem snowBlastParticle1;
        ParticleSystem snowBlastParticle2;
        ParticleSystem snowBlastParticle3;
        ParticleSystem TrunkBlast;
        ParticleSystem TrunkBlast1;
        ParticleSystem rockInCaveBlast;
        ParticleSystem zombieBlood;
        GameObject hook;
        GameObject rope;

        Texture2D lanvaVikWindowTex;
        List<Texture2D> eagleFeatherText = new List<Texture2D>();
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

        TextureCube cubeTex;
        TextureCube nightCubeTex;
        /// <summary>
        /// Light taken from the rig and moved onto the zombie stand whenever a zombie activates.
        /// </summary>
        PointLight pointLight;
        HighDynamicRangePostProcessor hdr;
        LightRig rig;
        Effect eagleEffect;
        Effect skateFenceEffect;
        Effect finishLineEffect;

        bool pausedForGuide = false;
        /// <summary>
        /// Set when a disconnected pad causes the pause, so a reconnect resumes only pauses of that
        /// kind and not ones the user started.
        /// </summary>
        bool pausedForConnectionLost;
        int j = 1;

        GamePadState gamePadState;
        /// <summary>
        /// Value of MediaPlayer.GameHasControl seen on the previous menu or ride frame; background
        /// music is restarted only when it turns from false to true.
        /// </summary>
        bool gameHasControl;

        /// <summary>
        /// Extra Y rotation of the end-screen avatar: 0 while it walks, 1.57 (a quarter turn) once
        /// it stands and plays its result animation.
        /// </summary>
        float scale1 = 0, scale2 = 0, rotOffset = 0;
        /// <summary>
        /// Frame counters for a jump, not track positions: jumpIndex starts at the current track
        /// index but rises by one per frame, and endJumpIndex is 100 above that start, so a jump
        /// lasts 100 frames whatever the coaster speed.
        /// </summary>
        int jumpIndex, endJumpIndex;
        int startPoint;
        enum XbuttonState
        {
            None,
            Pressed
        };
        enum GamePlayState
        {
            None,
            SunburnScreen,
            FlashScreen,
            Menu,
            Run,
            Scripting,
            Transition,
            IntroScreen,
            StartScreen,
            CheckProfileStorage,
            End
        };
        /// <summary>
        /// Current GamePlayState; the normal flow is SunburnScreen, FlashScreen, StartScreen,
        /// CheckProfileStorage, Menu, IntroScreen, Run, Transition and End, after which End goes
        /// back to Run for a retry or to None on the way to the menu.
        /// </summary>
        GamePlayState gameState;
        /// <summary>
        /// Makes the trial-mode menu changes in Update happen once; cleared again when the game is
        /// no longer in trial mode.
        /// </summary>
        bool executeOnce = false;
        bool trailOnce = false;
        bool flashScreenDisplayed = false;
        /// <summary>
        /// Set by InitializeAssets on the worker thread as its last step; the main thread's avatar
        /// setup waits for it.
        /// </summary>
        bool loaded = false;

        Vector2 helpWindowPosition = new Vector2(2, 260);
        float curveDetails;
        bool pressXActive = false;
        bool pressXDecisionTaken = false;
        int currentJunctionPoint = 0;

        /// <summary>
        /// Yincr scales the per-frame jump rise and fall; Ydecr is how far below the track the
        /// chair is dropped when it lands on or rides over a broken span.
        /// </summary>
        float Yincr = 0.015f;
        float totalHeight = 0.0f;
        float Ydecr = 0.25f;
        bool chairJumpFalling = false;
        /// <summary>
        /// Makes the track-break sound play once per break; cleared when currentTrackBreakIndex
        /// moves to the next break.
        /// </summary>
        bool soundPlaying;

        //cameraEffect

        Matrix rotationMatrix;
        Vector3 aimHeading;
        bool isCameraShaking = true;
        CheckTime shakeCameraTime;
        /// <summary>
        /// Three medal digits, one per theme in Day, Night, Fog order, read from and written back
        /// to the high scores by UpdateScoreData.
        /// </summary>
        string medalsData = "111";
        /// <summary>
        /// Medal earned on the current ride, set in ShowTransition from remaining health and
        /// cleared to 0 at each restart.
        /// </summary>
        int currentMedal;

        /// <summary>
        /// Intensities of the first five lights in the rig's first group as loaded from the asset,
        /// read in LoadMainScene.
        /// </summary>
        float lIntensity0;
        float lIntensity1;
        float lIntensity2;
        float lIntensity3;
        float lIntensity4;
        #endregion

        #region [ Helper Variables ]
        Vector3 heading;
        int numOfParticles;
        /// <summary>
        /// Each hazard's help window is shown at most once per ride: the code checks that its count
        /// is below 1, raises it when shown, and every restart clears it.
        /// </summary>
        int snowBallCountforHelpWindow;
        int treeCountforHelpWindow;
        int zombieCountforHelpwindow;
        int trackBreakCountforHelpWindow;
        /// <summary>
        /// Position in lstSnowPoints of the next rolling ball; the next two fields do the same for
        /// track breaks and zombies.
        /// </summary>
        int CurrentSnowBallIndex;
        int currentTrackBreakIndex;
        int currentZombieIndex;
        bool isHitWithZombie;
        int diff;
        #endregion

        #region [ Monster cam shake variables ]
        Vector3 offset = Vector3.Zero;
        Vector3 oldCameraPos = new Vector3(-24, 2, 18);
        Vector3 oldCameraLookAt = new Vector3(-24, 1, 0);

        #endregion

        #region [ Avatar related variables ]
        Avatar avatarObject;
        #endregion

        #region [ Variables related to Intro Screen ]

        /// <summary>
        /// Alpha of the white transition overlay; it rises by 0.01 per frame to 1.5 and then falls
        /// back to 0, and since color channels above 1 give a fully opaque color, the overlay stays
        /// solid for about 50 frames at the peak.
        /// </summary>
        float transitionAlpha = 0.0f;
        /// <summary>
        /// Switches the fade from rising to falling; ShowTransition swaps scenes only while it is
        /// set.
        /// </summary>
        bool highestReached = false;
        Rectangle rectangle;
        Rectangle buttonTexRect = Rectangle.Empty;
        Color bgcolor;
        Color textColor;
        bool isDrawTrasitionTexture = false;
        /// <summary>
        /// Grows by 0.05 per frame in Draw, so the title color flips between red and yellow every
        /// 20 frames on the intro and end screens.
        /// </summary>
        float textColorTimer = 1.0f;
        /// <summary>
        /// End-screen input guard; ResetMainScene sets it back to 0.15 for the next ride.
        /// </summary>
        float endScreenInputDelay = 0.15f;
        /// <summary>
        /// Loading spinner angle, raised by 5 per frame and drawn at 0.01 times its value, so the
        /// spinner turns 0.05 radians per frame.
        /// </summary>
        float RotationAngle = 0.0f;
        bool highestScaleReached;
        Rectangle lanvaVikRectangle = Rectangle.Empty;
        Rectangle buttonsDisplayRect = Rectangle.Empty;
        /// <summary>
        /// Sideways offset of the intro arrow, counted from 0 to 30 pixels and then back to 0, so
        /// the arrow nudges right and snaps back.
        /// </summary>
        int MoveInX = 0;
        #endregion

        #region [ Message Variables ]
        string message = string.Empty;
        string trailModeMsg = string.Empty;
        string trailModeMsg1 = string.Empty;

        #endregion

        // Constructors
        public Game2()
        {
            // The GraphicsDeviceManager has to be created in the constructor so the framework can
            // build the device before Initialize.
            graphics = new GraphicsDeviceManager(this);

            Content.RootDirectory = "Content";

            // Gamer services are needed for Guide message boxes, trial mode checks and the
            // signed-in gamer lookup used to pick the avatar and name.
            Components.Add(new GamerServicesComponent(this));

            // Note: GameServicesComponent adds a GamerServicesDispatcher, so don't add one here as well!
            splashScreenGameComponent = new SplashScreenGameComponent(this, graphics)
            {

            };
            Components.Add(splashScreenGameComponent);
            // Registers the SunBurn lighting system with the game's services; the scene interface
            // and editor built next depend on it.
            lightingSystemManager = new LightingSystemManager(Services);
            sceneState = new SceneState();

            sceneInterface = new SceneInterface(graphics);
            sceneInterface.CreateDefaultManagers(false, true, false);

            // The editor is added as one more scene manager, so sceneInterface.Update and
            // rendering drive it too.
            editor = new LightingSystemEditor(Services, graphics, this);

            // set default managers
            sceneInterface.AddManager(editor);

            // initialize editor properties
            editor.MoveScale = moveScale;

            // Low-cost detail settings; they take effect only when ApplyPreferences runs at the
            // end of LoadMainScene.
            preferences = new LightingSystemPreferences();
            preferences.EffectDetail = DetailPreference.Performance;
            preferences.MaxAnisotropy = 4;
            preferences.PostProcessingDetail = DetailPreference.Performance;
            preferences.ShadowDetail = DetailPreference.Performance;
            preferences.ShadowQuality = 1.0f;
            preferences.TextureQuality = DetailPreference.Performance;
            preferences.TextureSampling = SamplingPreference.Anisotropic;
        }

        #region [ Xna Framework Methods ]

        protected override void Initialize()
        {

            // base.Initialize calls LoadContent, where all game setup happens.
            base.Initialize();
        }

        /// <summary>
        /// The call order here matters: LoadEngine creates the engine, camera and fonts that later
        /// steps use, LoadLevelManager creates level1 that LoadMainScene indexes, and LoadMenu
        /// needs the level manager.
        /// </summary>
        protected override void LoadContent()
        {
            #region [ Engine Setup ]
            
            //Load all required content members
            LoadEngine();

            //Load LevelManager
            LoadLevelManager();

            //Load menu
            LoadMenu();
            #endregion

            #region [ Set more parameters related to UI Elements ]

            //Load All GamePadDevices
            gamePadDevice1 = new GamepadDevice(PlayerIndex.One);
            // Replaces the pad LoadEngine set on Engine.GamePadDevice, so port one starts as the
            // active controller until SelectGamePadDevice sees input elsewhere.
            Engine.GamePadDevice =  gamePadDevice1;
            gamePadDevice2 = new GamepadDevice(PlayerIndex.Two);
            gamePadDevice3 = new GamepadDevice(PlayerIndex.Three);
            gamePadDevice4 = new GamepadDevice(PlayerIndex.Four);

            flagtext = Engine.Content.Load<Texture2D>("Content/Textures/start_flag");
            // Two solid-color textures for the progress bar; the red one's width is recomputed
            // from track progress every Run frame in Draw.
            totalPath = Util.DrawRectangle(Color.White);
            currentPath = Util.DrawRectangle(Color.DarkRed);
            // The full bar spans the safe area's width minus 80 pixels; Draw divides the track
            // length by that same width to scale the red bar.
            totalPathRect = new Rectangle(Engine.SafeArea.X + 20, 100, Engine.SafeArea.Width - 80, 2);
            currentPathRect = new Rectangle(Engine.SafeArea.X + 20, 100, 10, 2);
            flagEndRect = new Rectangle(Engine.SafeArea.X + Engine.SafeArea.Width - 60, 75, 25, 25);
            //Load loading texture
            loadingTextPos = new Vector2(Engine.GraphicsDevice.Viewport.Width / 3, Engine.GraphicsDevice.Viewport.Width / 4);
            loadingTex = Engine.Content.Load<Texture2D>("Content/loading8");
            // Full-viewport rectangle used for the video, the loading background, the intro and
            // end backgrounds and the fade overlay.
            rectangle = new Rectangle(0, 0, Engine.GraphicsDevice.Viewport.Width, Engine.GraphicsDevice.Viewport.Height);

            checkMessageTime = new CheckTime();
            checkVibrationTime = new CheckTime();
            checkPaticleTime = new CheckTime();
            checkDeathTime = new CheckTime();

            //load buttons texturs
            buttonTexture_A = Engine.Content.Load<Texture2D>("Content/Buttons/A");
            buttonTexture_B = Engine.Content.Load<Texture2D>("Content/Buttons/B");
            buttonTexture_X = Engine.Content.Load<Texture2D>("Content/Buttons/X");
            buttonTexture_Y = Engine.Content.Load<Texture2D>("Content/Buttons/Y");
            
            // From here on, setting LeftVibration or RightVibration drives the pad motors.
            VibrationChanged += Game2_VibrationChanged;
            #endregion [ Set more parameters related to UI Elements ]

            #region [ Load objects of the main scene of the game ]

            // Needs the camera from LoadEngine, level1 from LoadLevelManager and helpWindowFont,
            // all set by the steps above.
            LoadMainScene();

            #endregion [ Load objects of the main scene of the game ]

            #region [ Load introduction video ]
            videoPlayer = new VideoPlayer();
            myLogoVideo = Engine.Content.Load<Video>("Content/LogoVideo/Comp 2");
            
            checkFlashScreenTime = new CheckTime();
            shakeCameraTime = new CheckTime();
            #endregion

            // Update waits in this state until the splash screen component has finished.
            gameState = GamePlayState.SunburnScreen;
        }

        #region [ Mostly Methods Related to Loading Required Objects ]
        /// <summary>
        /// Creates a new static SceneObject for the model, gives it the starting world matrix and
        /// submits it; the ref parameter lets callers store the created object in their own
        /// sceneObject field so UpdateWorld and visibility changes reach it later.
        /// </summary>
        private void SubmitSceneObject(Model model, ref Matrix world, ref SceneObject sceneObject)
        {
            sceneObject = new SceneObject(model);
            sceneObject.ObjectType = ObjectType.Static;
            sceneObject.World = world;
            sceneInterface.ObjectManager.Submit(sceneObject);
        }

        /// <summary>
        /// Builds the whole ride once: particles, help window, chair, track, mountains, skybox,
        /// coaster curve, hazard objects and lists, boards, player, audio, light rig and
        /// environment. The hazard index lists are scaled here, so this must run only once per
        /// game.
        /// </summary>
        private void LoadMainScene()
        {
            #region [ Load Intro screen background texture and other textures ]
            introBackgroundTexDay = Engine.Content.Load<Texture2D>("Content/Textures/intro_screen_day");
            introBackgroundTexNight = Engine.Content.Load<Texture2D>("Content/Textures/intro_screen_night");
            introBackgroundTexFog = Engine.Content.Load<Texture2D>("Content/Textures/intro_screen_fog");
            introTextTexture = Engine.Content.Load<Texture2D>("Content/Textures/crazy_ride");
            ArrowTexture = Engine.Content.Load<Texture2D>("Content/Textures/right_arrow");
            nightEffectTex = Engine.Content.Load<Texture2D>("Content/Textures/night_effect1");
            #endregion


            #region [ Initialise a new scene ]

            // Index 0 marks the main scene; ShowTransition picks scene music only for indices 1 to
            // 3.
            mainScene = new Scene(new GameScreen("MainScreen"));
            mainScene.index = 0; //Initial scene 

            snowBlastParticle1 = new ParticleSystem("Particles/SnowBlastSettings1");
            snowBlastParticle1.IsDisposable = false;

            snowBlastParticle2 = new ParticleSystem("Particles/SnowBlastSettings2");
            snowBlastParticle2.IsDisposable = false;

            snowBlastParticle3 = new ParticleSystem("Particles/SnowBlastSettingsT2");
            snowBlastParticle3.IsDisposable = false;

            // Uses the same particle settings as the first snow blast, recolored maroon for zombie
            // hits.
            zombieBlood = new ParticleSystem("Particles/SnowBlastSettings1");
            zombieBlood.IsDisposable = false;
            zombieBlood.MinColor = Color.Maroon;
            zombieBlood.MaxColor = Color.Maroon;

            TrunkBlast = new ParticleSystem("Particles/TrunkBlast1");
            TrunkBlast.IsDisposable = false;

            TrunkBlast1 = new ParticleSystem("Particles/TrunkBlast2");
            TrunkBlast1.IsDisposable = false;


            rockInCaveBlast = new ParticleSystem("Particles/RockInCaveBlast");
            rockInCaveBlast.IsDisposable = false;

            messagebox1 = Engine.Content.Load<Texture2D>("Content/Textures/messagebox1");
            messagebox2 = Engine.Content.Load<Texture2D>("Content/Textures/messagebox2");

            // Takes helpWindowFont by reference, which LoadEngine has already loaded.
            helpWindow = new HelpWindow("Content/Textures/messagebox1", ref helpWindowFont);
            helpWindow.Name = "SmallTrophyHelpWindow";
            helpWindow.TextYOffset = 45;
            helpWindow.TextXOffset = 50;
            // The help window sits at the safe area's left edge, 250 pixels above its bottom, 500
            // by 130 pixels.
            helpWindow.WindowSize = new Rectangle(Engine.SafeArea.X, Engine.SafeArea.Bottom - 250, 500, 130);
            helpWindow.IsDisposable = false;
            helpWindow.Dynamic = true;
            helpWindow.Speed = 30f;
            fps = new FrameRateCounter(Engine.BackgroundScreen);
            fps.IsDisposable = false;

            Model chairModel = Engine.Content.Load<Model>("Content/Models/chair_v001");

            chair = new Chair();
            // Created at the origin; UpDateMainScene moves it to the coaster's current position
            // every ride frame.
            chair.body = new GameObject(ref chairModel, new Vector3(0, 0, 0), BoundingBoxTypes.SphereBox, mainScene.Screen);
            chair.body.SetBoundaryPoints(minPos, maxPos);
            chair.body.ComponentType = ComponentType.Trap;
            chair.body.IsDisposable = false;

            chair.inverseWorld = true;
            // Only seeds the SceneObject; the first UpdateWorld call replaces this matrix with the
            // Z, X, Y order chosen by inverseWorld.
            chair.World = Matrix.CreateRotationY(chair.body.EulerRotation.Y) * Matrix.CreateRotationX(chair.body.EulerRotation.X) * Matrix.CreateRotationZ(chair.body.EulerRotation.Z) * Matrix.CreateScale(chair.body.Scale) * Matrix.CreateTranslation(chair.body.Position);

            SubmitSceneObject(chair.body.Model, ref chair.World, ref chair.sceneObject);
            rollerCoaster = new RollerCoaster();

            inverseWorld = Matrix.Invert(camera.World);

            Vector3 trackPosition = Vector3.Zero;


            #region [ Load models ]

            // The track and the mountains below are submitted as static scene objects directly, so
            // no field keeps their SceneObjects and they are not moved after this.
            Model trackModel = Engine.Content.Load<Model>("Content/Tracks/final_track_v002");

            GameObject track = new GameObject(ref trackModel, trackPosition, BoundingBoxTypes.SphereBox, mainScene.Screen);
            track.SetBoundaryPoints(minPos, maxPos);
            track.ComponentType = ComponentType.Trap;
            track.BoundingBoxSize = new Vector3(200, 200, 200);
            track.CheckFrustrum = false;
            track.IsDisposable = false;

            Matrix trackWorld = Matrix.CreateScale(track.Scale) * Matrix.CreateTranslation(track.Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(track.Model, trackWorld, ObjectVisibility.RenderedAndCastShadow);

            Texture2D mainMountTexture = Engine.Content.Load<Texture2D>("Content/Mountains/mainmount");
            // Runs once, with j equal to 1, loading the first main mountain model.
            for (int j = 1; j < 2; j++)
            {
                Model mountainModel = Engine.Content.Load<Model>("Content/Mountains/mountain" + j + "_v001");
                mountain = new GameObject(ref mountainModel, Vector3.Zero, BoundingBoxTypes.OrientedBox, mainScene.Screen);
                mountain.SetBoundaryPoints(minPos, maxPos);
                mountain.ComponentType = ComponentType.Trap;
                mountain.IsDisposable = false;
                mountain.BoundingBoxSize = new Vector3(moveScale, moveScale, moveScale);
                trackWorld = Matrix.CreateScale(mountain.Scale) * Matrix.CreateTranslation(mountain.Position);
                sceneInterface.ObjectManager.SubmitStaticSceneObject(mountain.Model, trackWorld, ObjectVisibility.RenderedAndCastShadow);
            }
            Model mountainBaseModel = Engine.Content.Load<Model>("Content/Mountains/ground_base _model");
            mountainBase = new GameObject(ref mountainBaseModel, Vector3.Zero, BoundingBoxTypes.OrientedBox, mainScene.Screen);
            mountainBase.SetBoundaryPoints(minPos, maxPos);
            mountainBase.ComponentType = ComponentType.Trap;
            mountainBase.IsDisposable = false;
            mountainBase.BoundingBoxSize = new Vector3(moveScale, moveScale, moveScale);
            trackWorld = Matrix.CreateScale(mountainBase.Scale) * Matrix.CreateTranslation(mountainBase.Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(mountainBase.Model, trackWorld, ObjectVisibility.RenderedAndCastShadow);

            // Loads the three side mountains, sub_mountain1 to sub_mountain3, into sideMountains.
            for (int k = 0; k < 3; k++)
            {
                Model mountainModel = Engine.Content.Load<Model>("Content/Mountains/sub_mountain" + (k + 1) + "_v003");
                sideMountains[k] = new GameObject(ref mountainModel, Vector3.Zero, BoundingBoxTypes.OrientedBox, mainScene.Screen);
                sideMountains[k].SetBoundaryPoints(minPos, maxPos);
                sideMountains[k].ComponentType = ComponentType.Trap;
                sideMountains[k].IsDisposable = false;
                sideMountains[k].BoundingBoxSize = new Vector3(moveScale, moveScale, moveScale);
                trackWorld = Matrix.CreateScale(sideMountains[k].Scale) * Matrix.CreateTranslation(sideMountains[k].Position);
                sceneInterface.ObjectManager.SubmitStaticSceneObject(sideMountains[k].Model, trackWorld, ObjectVisibility.RenderedAndCastShadow);
            }
            Model cubeModel = Engine.Content.Load<Model>("Content/SkyBox/skycube");
            Effect skyboxEffect;
            skyboxEffect = Engine.Content.Load<Effect>("Content/SkyBox/Skybox");
            cubeTex = Engine.Content.Load<TextureCube>("Content/SkyBox/OutputCube2_3");
            nightCubeTex = Engine.Content.Load<TextureCube>("Content/SkyBox/OutputCubenight");

            // Skybox centered 150 units below the origin and 4096 units in size; Draw shows it
            // only for the Day and Night themes.
            skybox = new SkyBox(cubeModel, skyboxEffect, cubeTex, new Vector3(0, -150, 0), mainScene.Screen);
            skybox.Size = 4096;
            skybox.IsDisposable = false;

            // Loads the coaster's path from its curve file; the part becomes the static
            // RollerCoaster.CurrentCoasterPart that the ride logic reads everywhere.
            RollerCoaster.CurrentCoasterPart = new CoasterPart("Content/Tracks1/MasterCurve.xml", mainScene.Screen);
            // Keeps the curve's own Details value before it is set to 20; the hazard index lists
            // below are multiplied by this new value of 20.
            curveDetails = RollerCoaster.CurrentCoasterPart.Details;
            RollerCoaster.CurrentCoasterPart.Details = 20;
            // Starting speed; ResetMainScene sets it to 1 at every ride start.
            RollerCoaster.CurrentCoasterPart.speed = 5;
            RollerCoaster.CurrentCoasterPart.scene = mainScene;
            RollerCoaster.CurrentCoasterPart.Name = "Main Coaster";
            RollerCoaster.CurrentCoasterPart.SetUP();
            RollerCoaster.CurrentCoasterPart.index = 0;
            RollerCoaster.CurrentCoasterPart.coasterPartIndex = 0;
            RollerCoaster.CurrentCoasterPart.lstSteadySnowBall = new List<int>();
            // Steady rocks are placed from index 3000 onward with random gaps of about 400 to 600
            // until 1000 indices before the track end. A candidate within 300 of any zombie point
            // is dropped but the position still advances; for example a candidate at 4800 is 157
            // from the zombie at 4957 and is skipped, while 3450 is kept.
            int steadySnowBallPos = 3000;
            int rockSpacing = 0;
            
            while (steadySnowBallPos < RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count - 1000)
            {
                rockSpacing = RandomVarClass.GetRandomInt(400, 600);
                steadySnowBallPos += rockSpacing;

                bool nearZombie = lstZombiePoints.Exists(zombiePoint => Math.Abs(zombiePoint - steadySnowBallPos) < 300);
                if (!nearZombie)
                {
                    RollerCoaster.CurrentCoasterPart.lstSteadySnowBall.Add(steadySnowBallPos);
                }
            }

            zombie = new Zombie();

            animationModel = Engine.Content.Load<SkinnedModel>("Content/ZombieModel/cartoon_zombie_upsidedown_v006");
            zombie.body = new AnimationGO(animationModel);
            zombie.body.IsDisposable = false;
            // Records the model's start position before it is moved; CheckZombieHit overwrites
            // firstPosition whenever a zombie activates.
            zombie.firstPosition = zombie.body.position;
            zombie.body.position = new Vector3(0, 0, 0);
            // Scale 0.25 and a quarter turn about Y; CheckZombieHit later replaces the rotation to
            // face along the track.
            zombie.body.scale = new Vector3(0.25f);
            zombie.body.Rotation = new Vector3(0, -1.57f, 0);

            zombie.inverseWorld = true;

            // zombie.sceneObject and the animated object's scene object are the same instance, so
            // visibility set through either affects the one rendered model.
            zombie.sceneObject = zombie.body.AnimationSceneObject;
            zombie.World = Matrix.CreateRotationY(zombie.body.Rotation.Y) * Matrix.CreateRotationX(zombie.body.Rotation.X) * Matrix.CreateRotationZ(zombie.body.Rotation.Z) * Matrix.CreateScale(zombie.body.scale) * Matrix.CreateTranslation(zombie.body.position);
            zombie.body.AnimationSceneObject.World = zombie.World;
            sceneInterface.ObjectManager.Submit(zombie.body.AnimationSceneObject);

            // The stand starts at the origin and is moved under each zombie as it activates.
            zombieStand = new SunburnObject();
            Model standModel = Engine.Content.Load<Model>("Content/ZombieModel/stand");
            zombieStand.body = new GameObject(ref standModel, Vector3.Zero, BoundingBoxTypes.SphereBox);
            zombieStand.body.SetBoundaryPoints(minPos, maxPos);
            zombieStand.body.ComponentType = ComponentType.Trap;
            zombieStand.body.IsDisposable = false;
            zombieStand.body.Scale = new Vector3(0.8f);
            zombieStand.World = Matrix.CreateRotationY(zombieStand.body.EulerRotation.Y) * Matrix.CreateRotationX(zombieStand.body.EulerRotation.X) * Matrix.CreateRotationZ(zombieStand.body.EulerRotation.Z) * Matrix.CreateScale(zombieStand.body.Scale) * Matrix.CreateTranslation(zombieStand.body.Position);
            SubmitSceneObject(zombieStand.body.Model, ref zombieStand.World, ref zombieStand.sceneObject);

            Texture2D snow = Engine.Content.Load<Texture2D>("Content/snow balls/snow2");

            snowBall = new SnowBall();
            Model snowBallModel = Engine.Content.Load<Model>("Content/snow balls/snowball");
            snowBall.body = new GameObject(ref snowBallModel, Vector3.Zero, BoundingBoxTypes.SimpleSphere, mainScene.Screen);
            snowBall.body.SetBoundaryPoints(minPos, maxPos);
            snowBall.body.IsDisposable = false;
            snowBall.firstPosition = snowBall.body.Position;
            snowBall.body.ComponentType = ComponentType.Trap;
            // Half a unit of lift; CheckSnowBallHit replaces the position with the same offset
            // over a track point once the ball is active.
            snowBall.body.Position += new Vector3(0, 0.5f, 0);

            snowBall.inverseWorld = true;
            snowBall.World = Matrix.CreateRotationY(snowBall.body.EulerRotation.Y) * Matrix.CreateRotationX(snowBall.body.EulerRotation.X) * Matrix.CreateRotationZ(snowBall.body.EulerRotation.Z) * Matrix.CreateScale(snowBall.body.Scale) * Matrix.CreateTranslation(snowBall.body.Position);
            SubmitSceneObject(snowBall.body.Model, ref snowBall.World, ref snowBall.sceneObject);

            // Scales rolling-ball points by Details (20), turning coarse positions into
            // extendedTrackPoints indices.
            for (int j = 0; j < lstSnowPoints.Count; j++)
            {
                lstSnowPoints[j] = lstSnowPoints[j] * RollerCoaster.CurrentCoasterPart.Details;
            }

            steadySnowBall = new SnowBall();
            Model steadySnowBallModel = Engine.Content.Load<Model>("Content/snow balls/rock_ball_v002");
            steadySnowBall.body = new GameObject(ref steadySnowBallModel, Vector3.Zero, BoundingBoxTypes.SimpleSphere, mainScene.Screen);
            steadySnowBall.body.SetBoundaryPoints(minPos, maxPos);
            steadySnowBall.body.IsDisposable = false;
            steadySnowBall.firstPosition = steadySnowBall.body.Position;
            steadySnowBall.body.ComponentType = ComponentType.Trap;
            steadySnowBall.body.Scale = new Vector3(0.2f);
            steadySnowBall.body.Position += new Vector3(0, 0.5f, 0);
            // The rock stays hidden until CheckSteadySnowBall activates it near the first rock
            // position.
            steadySnowBall.body.Visible = false;
            steadySnowBall.World = Matrix.CreateRotationY(steadySnowBall.body.EulerRotation.Y) * Matrix.CreateRotationX(steadySnowBall.body.EulerRotation.X) * Matrix.CreateRotationZ(steadySnowBall.body.EulerRotation.Z) * Matrix.CreateScale(steadySnowBall.body.Scale) * Matrix.CreateTranslation(steadySnowBall.body.Position);
            SubmitSceneObject(steadySnowBall.body.Model, ref steadySnowBall.World, ref steadySnowBall.sceneObject);

            // One trunk and one stump per entry of lstTrunkPoints, with rotation and trigger index
            // taken from the parallel lists at the same j.
            for (int j = 0; j < lstTrunkPoints.Count; j++)
            {
                TreeTrunk treeTrunk = new TreeTrunk();
                // XNA's content manager caches loaded assets, so every trunk shares the same model
                // object.
                Model trunkModel = Engine.Content.Load<Model>("Content/TreeTrunk/trunk_v005");
                // The trunk sits 0.7 units above its listed point while its stump sits exactly on
                // it.
                Vector3 trunkPosition = lstTrunkPoints[j] + new Vector3(0, 0.7f, 0);
                treeTrunk.body = new GameObject(ref trunkModel, trunkPosition, BoundingBoxTypes.SimpleSphere, mainScene.Screen);
                treeTrunk.firstPosition = trunkPosition;
                treeTrunk.body.SetBoundaryPoints(minPos, maxPos);
                treeTrunk.body.IsDisposable = false;
                treeTrunk.body.ComponentType = ComponentType.Trap;
                treeTrunk.body.Scale = new Vector3(1.0f);

                Model trunkRootModel = Engine.Content.Load<Model>("Content/TreeTrunk/trunk_rootv005");

                treeTrunk.rootObject = new SunburnObject();
                treeTrunk.rootObject.body = new GameObject(ref trunkRootModel, trunkPosition, BoundingBoxTypes.SimpleSphere, mainScene.Screen);
                treeTrunk.rootObject.body.Position = lstTrunkPoints[j];
                treeTrunk.rootObject.body.SetBoundaryPoints(minPos, maxPos);
                treeTrunk.rootObject.body.IsDisposable = false;
                // One assignment gives the trunk, its stump and the stored firstEulerRotation the
                // same Y rotation; ResetMainScene restores the trunk from firstEulerRotation after
                // a fall.
                treeTrunk.body.EulerRotation =
                treeTrunk.rootObject.body.EulerRotation = treeTrunk.firstEulerRotation = new Vector3(0, MathHelper.ToRadians(lstTrunkRotation[j]), 0);

                treeTrunk.body.Scale = treeTrunk.rootObject.body.Scale = new Vector3(1.5f);

                treeTrunk.World = Matrix.CreateRotationY(treeTrunk.body.EulerRotation.Y) * Matrix.CreateRotationX(treeTrunk.body.EulerRotation.X) * Matrix.CreateRotationZ(treeTrunk.body.EulerRotation.Z) * Matrix.CreateScale(treeTrunk.body.Scale) * Matrix.CreateTranslation(treeTrunk.body.Position);
                SubmitSceneObject(treeTrunk.body.Model, ref treeTrunk.World, ref treeTrunk.sceneObject);

                treeTrunk.rootObject.World = Matrix.CreateRotationY(treeTrunk.rootObject.body.EulerRotation.Y) * Matrix.CreateRotationX(treeTrunk.rootObject.body.EulerRotation.X) * Matrix.CreateRotationZ(treeTrunk.rootObject.body.EulerRotation.Z) * Matrix.CreateScale(treeTrunk.rootObject.body.Scale) * Matrix.CreateTranslation(treeTrunk.rootObject.body.Position);
                SubmitSceneObject(treeTrunk.rootObject.body.Model, ref treeTrunk.rootObject.World, ref treeTrunk.rootObject.sceneObject);

                // A random draw below 7 leaves the trunk able to fall and any other value fixes
                // it; ResetMainScene redraws this at every ride start.
                treeTrunk.isFixed = RandomVarClass.GetRandomInt(0, 11) < 7 ? false : true;
                // Converts the coarse trigger position to a track index, for example 578 times 20
                // gives 11560.
                treeTrunk.firstPositionIndex = lstTrunkIndex[j] * RollerCoaster.CurrentCoasterPart.Details;
                lstTrunks.Add(treeTrunk);


            }

            introScreen = new GameScreen("IntroScreen");
            // level1[1] is the game screen slot: its Visible flag is read all over Update and Draw
            // to tell whether the game, rather than the menu, is showing.
            level1[1] = introScreen;

            Model boardModel = Engine.Content.Load<Model>("Content/Models/StartEndBoard/startboard");

            GameObject startBoard = new GameObject(ref boardModel, new Vector3(4.6f, 41.91f, -12.75f), BoundingBoxTypes.SphereBox, mainScene.Screen);
            startBoard.SetBoundaryPoints(minPos, maxPos);
            startBoard.IsDisposable = false;
            startBoard.ComponentType = ComponentType.Trap;
            startBoard.EulerRotation = new Vector3(0, 1.57f, 0);

            Matrix boardWorld = Matrix.CreateRotationY(startBoard.EulerRotation.Y) * Matrix.CreateRotationX(startBoard.EulerRotation.X) * Matrix.CreateRotationZ(startBoard.EulerRotation.Z) * Matrix.CreateScale(startBoard.Scale) * Matrix.CreateTranslation(startBoard.Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(startBoard.Model, boardWorld, ObjectVisibility.RenderedAndCastShadow);

            Model coasterStationModel = Engine.Content.Load<Model>("Content/Models/StartEndBoard/coaster_station");

            coasterStation = new GameObject(ref coasterStationModel, Vector3.Zero, BoundingBoxTypes.SphereBox, mainScene.Screen);

            coasterStation.SetBoundaryPoints(minPos, maxPos);
            coasterStation.ComponentType = ComponentType.Trap;
            coasterStation.IsDisposable = false;

            Matrix stationWorld = Matrix.CreateRotationY(coasterStation.EulerRotation.Y) * Matrix.CreateRotationX(coasterStation.EulerRotation.X) * Matrix.CreateRotationZ(coasterStation.EulerRotation.Z) * Matrix.CreateScale(coasterStation.Scale) * Matrix.CreateTranslation(coasterStation.Position);
            sceneInterface.ObjectManager.SubmitStaticSceneObject(coasterStation.Model, stationWorld, ObjectVisibility.RenderedAndCastShadow);
            #endregion [ Load Models ]

            #region [ Load Player ]
            player = new Player(this, Vector3.Zero, 0, Engine.BackgroundScreen);
            // With Speed at 0.05 a jump rises Yincr * 0.05 * 20 = 0.015 units per frame.
            player.Speed = 5 * 0.01f;
            player.scene = mainScene;
            #endregion [ Load Player ]

            #region [ Assign parents to all scene objects ]
            fps.AssignParents(Engine.BackgroundScreen);
            #endregion [ Assign parents to all scene objects ]

            #region [ Assign Sounds ]
            // Registered below as Engine.GameSound, so both names are used for the same sound
            // object throughout the file.
            gameAudio = new Sound("GameAudio", mainScene.Screen);
            gameAudio.Name = "GameAudio";
            gameAudio.BackGroundSound = "BackgroundMusic/rcBG2";
            gameAudio.PlayBackgroundInLoop = true;
            gameAudio.PlaySimultaniously = true;
            gameAudio.IsDisposable = false;
            Engine.GameSound = gameAudio;
            #endregion [ Assign Sounds ]

            #endregion [ Initialise a new scene ]

            // The main scene stays hidden until a ride starts.
            mainScene.Screen.Visible = false;

            #region [ Load light rigs ]

            // Loaded through this game's own content manager by asset name, not through
            // Engine.Content with its "Content/" prefixed paths.
            rig = Content.Load<LightRig>("light_rig");

            pointLight = (PointLight)rig.CreatePointLight();
            pointLight.Intensity = 0.5f;
            pointLight.Radius = 10;

            // CheckLighting and UpDateMainScene address lights 0 to 6 of the first light group, so
            // the rig asset must hold at least seven lights there.
            sceneInterface.LightManager.Submit(rig);

            lIntensity0 = rig.LightGroups[0].Lights[0].Intensity;
            lIntensity1 = rig.LightGroups[0].Lights[1].Intensity;
            lIntensity2 = rig.LightGroups[0].Lights[2].Intensity;
            lIntensity3 = rig.LightGroups[0].Lights[3].Intensity;
            lIntensity4 = rig.LightGroups[0].Lights[4].Intensity;
            
            #endregion [ Load light rigs ]
            environment = Content.Load<SceneEnvironment>("scene_environment");
            
            // Applies the preferences from the constructor once all scene content is loaded.
            sceneInterface.ApplyPreferences(preferences);
        }
        /// <summary>
        /// Sets both motors only when both values are nonzero; if either is 0 the pad is stopped
        /// completely, so setting only LeftVibration to 0.2 while the right one is 0 gives no
        /// rumble.
        /// </summary>
        void Game2_VibrationChanged(object sender, EventArgs e)
        {
            if(leftVibration != 0 && rightVibration != 0 )
                Engine.GamePadDevice.SetVibration(leftVibration, rightVibration);
            else
                Engine.GamePadDevice.SetVibration(0, 0);
        }

        /// <summary>
        /// Every vibrationTime seconds (0.3 during a ride) each motor above its floor drops by
        /// 0.02, otherwise it snaps to the floor. After a hit sets 0.2 and 0.3 with floors of 0.1,
        /// the left motor reaches the floor after about five steps and the right after about ten,
        /// and a low rumble stays on because both floors are nonzero.
        /// </summary>
        void UpdateVibration()
        {
            if (checkVibrationTime.CheckTimeCounter(vibrationTime))
            {
                if (LeftVibration > leftVibrationLimit )
                {
                    LeftVibration -= 0.02f;
                }
                else
                {
                    LeftVibration = leftVibrationLimit;
                }

                if (RightVibration > rightVibrationLimit )
                {
                    RightVibration -= 0.02f;
                }
                else
                {
                    RightVibration = rightVibrationLimit;
                }
            }
        }
        #region [ Methods to load all required content of the game ]

        /// <summary>
        /// Starts the engine, then registers the camera, keyboard, gamepad and font manager as
        /// services and loads the fonts and effects other load steps rely on.
        /// </summary>
        private void LoadEngine()
        {

            Engine.SetupEngine(graphics);

            camera = new Camera(new Vector3(-20, 40, 40), new Vector3(0, 0, 0));
            Engine.Services.AddService(typeof(Camera), camera);

            keyboardDevice = new KeyboardDevice();
            Engine.Services.AddService(typeof(KeyboardDevice), keyboardDevice);
            gamePadDevice = new GamepadDevice(PlayerIndex.One);
            Engine.Services.AddService(typeof(GamepadDevice), gamePadDevice);
            // Initial controller; LoadContent and SelectGamePadDevice replace it later.
            Engine.GamePadDevice = gamePadDevice;
            menuFont = Engine.Content.Load<SpriteFont>("Content/Fonts/MenuFont");
            screenFont = Engine.Content.Load<SpriteFont>("Content/Fonts/ScreenFont");
            fpsFont = Engine.Content.Load<SpriteFont>("Content/Fonts/FPSFont");
            helpWindowFont = Engine.Content.Load<SpriteFont>("Content/Fonts/helpWindowFont");

            howToPlayFont = Engine.Content.Load<SpriteFont>("Content/Fonts/HowToPlay");
            // The menu font becomes the font manager's default, with the screen and frame-rate
            // fonts added under names.
            fntMgr = new FontManager(ref menuFont);
            Engine.Services.AddService(typeof(FontManager), fntMgr);
            fntMgr.Add("ScreenFont", ref screenFont);
            fntMgr.Add("FPSFont", ref fpsFont);

            device = graphics.GraphicsDevice;

            basicEffect = new BasicEffect(device, null);

            transitionTexture = Engine.Content.Load<Texture2D>("Content/Textures/Transition");
        }

        /// <summary>
        /// Creates the single level with a global "score" of 0; LoadMainScene later fills its
        /// screen slot 1 with the intro screen.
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
        /// Builds thirteen menu screens whose positions in MenuScreens are used by number across
        /// this file: 0 main, 2 options, 3 credits, 4 and 9 the two how-to-ride pages, 5 controller
        /// help, 6 pause, 7 settings, 10 the title screen, 11 theme choice and 12 hall of fame.
        /// Adding or reordering screens changes every such reference.
        /// </summary>
        private void LoadMenu()
        {
            levelManager.AddMenuSystem(ref backGroundTexture);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Main Menu", true, true, "Select", Color.Red, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Play Game", true, true, "Select", Color.Red, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Options", true, true, "Continue", Color.Red, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Credits", false, true, "Continue", Color.Red, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "How To Ride", true, true, "Next", Color.Red, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "", false, true, "Continue", Color.Red, controlBackground, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "", true, false, "Continue", Color.Red, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Back", false, true, "Continue", Color.Red, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "", false, false, "", Color.Red, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "How To Ride", false, true, "", Color.Red, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Crazy Ride With Zombies", false, false, "", Color.Red, backGroundTexture, true);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Theme", true, true, "Select", Color.Red, backGroundTexture, false);
            levelManager.MenuSystem.AddMenuScreen(ref menuFont, "Hall of Fame..", false, true, "", Color.Red, backGroundTexture, false);

            //Initialise all Menus except GamePlay Screen
            for (int i = 0; i < 12; i++)
            {
                if (!levelManager.MenuSystem.MenuScreens[i].isStaticPage)
                {
                    levelManager.MenuSystem.MenuScreens[i].BaseColor = Color.White;
                    levelManager.MenuSystem.MenuScreens[i].SelectedColor = Color.Red;
                    levelManager.MenuSystem.MenuScreens[i].verticalOffsetValue = 40;
                    levelManager.MenuSystem.MenuScreens[i].verticalPosition = 200;
                    levelManager.MenuSystem.MenuScreens[i].horizontalPosition = 130;
                    levelManager.MenuSystem.MenuScreens[i].horiZontalOffsetValue = 1000;
                }
            }

            // Credits are drawn at 0.6 font scale so the longer body text fits.
            levelManager.MenuSystem.MenuScreens[3].ScaleFont = 0.6f;
            levelManager.MenuSystem.MenuScreens[3].BodyText = "Designed by:" + Environment.NewLine + "  Alex Morgan" + Environment.NewLine + Environment.NewLine +
                "Developed by:" + Environment.NewLine + "  Chris Taylor" + Environment.NewLine + "  Sam Rivers" + Environment.NewLine + "  Pat Quinn" + Environment.NewLine + Environment.NewLine +
                "Artwork by:" + Environment.NewLine + "  Lee Harper" + Environment.NewLine + "  Jordan Ellis" + Environment.NewLine + Environment.NewLine +
                "Music by:" + Environment.NewLine + "  Casey Brook";

            levelManager.MenuSystem.MenuScreens[4].BaseColor = Color.White;
            levelManager.MenuSystem.MenuScreens[4].SelectedColor = Color.Red;
            levelManager.MenuSystem.MenuScreens[4].BodyText = @"Crazy Ride with Zombies is not like your normal" +
                Environment.NewLine + "roller-coaster ride. " + Environment.NewLine + Environment.NewLine +
                @"In this uncontrollable ride, you will meet most" + Environment.NewLine + "challenging hurdles. You may get troubled little" + Environment.NewLine + "or may get fatal.";
            // The how-to-ride text goes on to its second page at screen 9, whose back link goes to
            // the options screen.
            levelManager.MenuSystem.MenuScreens[4].NextScreen = levelManager.MenuSystem.MenuScreens[9];

            levelManager.MenuSystem.MenuScreens[9].PreviousScreen = levelManager.MenuSystem.MenuScreens[2];

            levelManager.MenuSystem.MenuScreens[9].BaseColor = Color.White;
            levelManager.MenuSystem.MenuScreens[9].SelectedColor = new Color(170, 187, 255, 0);
            levelManager.MenuSystem.MenuScreens[9].BodyText = @"Expect the unexpected and only vigilance can" +
                Environment.NewLine + "save you in finishing the ride safely." + Environment.NewLine + Environment.NewLine +
                "Do you have guts to take this ride? Ride safe!" + Environment.NewLine + @" Ha Ha!.......";

            // The title screen leads on to the main menu.
            levelManager.MenuSystem.MenuScreens[10].NextScreen = levelManager.MenuSystem.MenuScreens[0];

            // Play Game opens the Theme screen (11), not screen 1, so a theme is chosen before
            // each ride.
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Play Game", levelManager.MenuSystem.MenuScreens[11]);
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Options", levelManager.MenuSystem.MenuScreens[2]);
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Credits", levelManager.MenuSystem.MenuScreens[3]);
            levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Hall of Fame", levelManager.MenuSystem.MenuScreens[12]);

            levelManager.MenuSystem.MenuScreens[2].AddMenuItem("How to Ride", levelManager.MenuSystem.MenuScreens[4]);
            levelManager.MenuSystem.MenuScreens[2].AddMenuItem("Controls", levelManager.MenuSystem.MenuScreens[5]);
            levelManager.MenuSystem.MenuScreens[2].AddMenuItem("Settings", levelManager.MenuSystem.MenuScreens[7]);

            // Pause menu items carry the menu action and game state the level manager switches to
            // when chosen.
            levelManager.MenuSystem.MenuScreens[6].AddMenuItem("Resume", null, MenuState.Resume, StateOfGame.Paused);
            levelManager.MenuSystem.MenuScreens[6].AddMenuItem("Options", levelManager.MenuSystem.MenuScreens[2], MenuState.Options, StateOfGame.Paused);
            levelManager.MenuSystem.MenuScreens[6].AddMenuItem("Back To Menu", levelManager.MenuSystem.MenuScreens[0], MenuState.MainMenu, StateOfGame.MainMenu);

            // Settings items point back to their own screen; each gets combo entries, ON and OFF
            // for the toggles and a single bar item for the volumes.
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("BackGround Music", levelManager.MenuSystem.MenuScreens[7], MenuState.ToggleBackGroundMusic);
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("BackGround Volume", levelManager.MenuSystem.MenuScreens[7], MenuState.BackGroundVolume);
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("AudioEffect Sound", levelManager.MenuSystem.MenuScreens[7], MenuState.ToggleAudio_Effect);
            levelManager.MenuSystem.MenuScreens[7].AddMenuItem("AudioEffect Volume", levelManager.MenuSystem.MenuScreens[7], MenuState.Audio_EffectVolume);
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

            // Day, Night and Fog must stay in this order because their item index is cast to
            // EnvironmentTheme.
            levelManager.MenuSystem.MenuScreens[11].AddMenuItem("Day", null, MenuState.GameTheme, StateOfGame.ThemeMenu);
            levelManager.MenuSystem.MenuScreens[11].AddMenuItem("Night", null, MenuState.GameTheme, StateOfGame.ThemeMenu);
            levelManager.MenuSystem.MenuScreens[11].AddMenuItem("Fog", null, MenuState.GameTheme, StateOfGame.ThemeMenu);
            

            // The game opens on the title screen, which also serves as the start screen.
            levelManager.MenuSystem.ActiveScreen = levelManager.MenuSystem.MenuScreens[10];
            levelManager.MenuSystem.PauseScreen = levelManager.MenuSystem.MenuScreens[6];
            levelManager.MenuSystem.StartScreen = levelManager.MenuSystem.MenuScreens[10];
            levelManager.MenuSystem.HighScoreScreen = levelManager.MenuSystem.MenuScreens[12];
            levelManager.MenuSystem.emptyMedalTexture = Engine.Content.Load<Texture2D>("Content/MedalTextures/EmptyMedal");
            levelManager.MenuSystem.bronzeMedalTexture = Engine.Content.Load<Texture2D>("Content/MedalTextures/BronzeMedal");
            levelManager.MenuSystem.silverMedalTexture = Engine.Content.Load<Texture2D>("Content/MedalTextures/SilverMedal");
            levelManager.MenuSystem.goldMedalTexture = Engine.Content.Load<Texture2D>("Content/MedalTextures/GoldMedal");

            levelManager.MenuSystem.SelectionSound = "selection";
            levelManager.MenuSystem.ActiveScreen.WakeUp();
        }

        #endregion

        #endregion

        protected override void UnloadContent()
        {
            // Releases the SunBurn scene and lighting resources before dropping the avatar and
            // environment references.
            sceneInterface.Unload();
            lightingSystemManager.Unload();

            avatarObject = null;
            environment = null;
        }
        #endregion

        #region [ Mostly Methods related to updating Game Objects ]
        /// <summary>
        /// Moves each trunk through three phases. A waiting trunk (not fixed, not active, not hit,
        /// visible) starts falling once the coaster index is within 300 of its trigger index, so a
        /// trunk at 11560 starts at index 11260. A falling trunk that comes within 1 unit of the
        /// chair is knocked off the track, and a knocked-off trunk flies away and is then hidden
        /// until ResetMainScene.
        /// </summary>
        void CheckTrunkHit()
        {
            for (int i = 0; i < lstTrunks.Count; i++)
            {
                if (!lstTrunks[i].isFixed && !lstTrunks[i].isActive && !lstTrunks[i].isHited && lstTrunks[i].body.Visible)
                {
                    // The difference is also at most 300 once the coaster has passed the trigger,
                    // so a waiting trunk left behind activates on the next check as well.
                    if (lstTrunks[i].firstPositionIndex - RollerCoaster.CurrentCoasterPart.index <= 300)
                    {
                        lstTrunks[i].isActive = true;
                        gameAudio.SoundName = "treefall";
                        gameAudio.PlaySound();
                    }
                }
                else if (lstTrunks[i].isActive && !lstTrunks[i].isHited)
                {
                    // The fall stops once Z passes -90 degrees; with steps of 0.005, 0.006 and so
                    // on, the angle reaches about 1.571 radians after roughly 52 frames.
                    if (lstTrunks[i].body.EulerRotation.Z >= MathHelper.ToRadians(-90.0f))
                    {
                        lstTrunks[i].body.EulerRotation -= new Vector3(0, 0, lstTrunks[i].speed);
                        lstTrunks[i].speed += 0.001f;
                    }

                    // Any trunk still falling can hit the chair, whether or not it has finished
                    // its rotation.
                    if (Vector3.Distance(chair.body.Position, lstTrunks[i].body.Position) <= 1)
                    {
                        lstTrunks[i].isActive = false;
                        lstTrunks[i].isHited = true;
                        player.isHitwithObject = true;
                        // While the player is attacking the trunk is still knocked away but no
                        // health is lost.
                        if (!player.isAttacking)
                            player.health -= 2;
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        // Target 400 track indices ahead of the coaster, shifted by a random X and
                        // 3 units up; the coaster index plus 400 must lie inside
                        // extendedTrackPoints.
                        lstTrunks[i].moveOutPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.index + 400] + new Vector3(RandomVarClass.GetRandomInt(-5, 5), 3, 0);
                        for (int j = 0; j < 10; j++)
                        {
                            // Every pass computes the same point, 2 units from the chair towards
                            // the trunk's trigger point at the trunk's height, so ten particles of
                            // each blast start there together.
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
                    if (Vector3.Distance(lstTrunks[i].body.Position, lstTrunks[i].moveOutPosition) >= 1.0f)
                    {
                        // Moves 0.1 units per frame towards the target while tumbling, until it is
                        // within 1 unit.
                        lstTrunks[i].body.Position += Vector3.Normalize(lstTrunks[i].moveOutPosition - lstTrunks[i].body.Position) * worldScale;
                        lstTrunks[i].body.EulerRotation += new Vector3(worldScale, 0f, 0.05f);
                    }
                    else
                    {
                        lstTrunks[i].isActive = false;
                        lstTrunks[i].isHited = false;
                        lstTrunks[i].body.Visible = false;
                        lstTrunks[i].sceneObject.Visibility = ObjectVisibility.None;
                    }
                }
                // Runs for every trunk each frame so all motion, including the reset to the start
                // pose, reaches the rendered object.
                lstTrunks[i].UpdateWorld();
            }
        }

        bool IsControllerActive(GamePadState gamePadState)
        {
            // Reports input on any button, D-pad direction, shoulder or stick click, a stick moved
            // off center or either trigger above 0.
            return gamePadState.IsConnected && gamePadState.Buttons.A == ButtonState.Pressed ||
                   gamePadState.Buttons.B == ButtonState.Pressed ||
                   gamePadState.Buttons.X == ButtonState.Pressed ||
                   gamePadState.Buttons.Y == ButtonState.Pressed ||
                   gamePadState.Buttons.Start == ButtonState.Pressed ||
                   gamePadState.Buttons.Back == ButtonState.Pressed ||
                   gamePadState.DPad.Down == ButtonState.Pressed ||
                   gamePadState.DPad.Up == ButtonState.Pressed ||
                   gamePadState.DPad.Left == ButtonState.Pressed ||
                   gamePadState.DPad.Right == ButtonState.Pressed ||
                   gamePadState.ThumbSticks.Left != Vector2.Zero ||
                   gamePadState.ThumbSticks.Right != Vector2.Zero ||
                   gamePadState.Triggers.Left > 0 ||
                   gamePadState.Triggers.Right > 0 ||
                   gamePadState.Buttons.RightShoulder == ButtonState.Pressed ||
                   gamePadState.Buttons.LeftShoulder == ButtonState.Pressed ||
                   gamePadState.Buttons.RightStick == ButtonState.Pressed ||
                   gamePadState.Buttons.LeftStick == ButtonState.Pressed;
        }

        public void CheckPauseConditions()
        {
            // While paused the active pad is polled here, and the connection check below runs only
            // while the game state is Running.
            if (Engine.IsPaused && Engine.GamePadDevice != null)
            {
                Engine.GamePadDevice.Update();
            }

            if (Engine.StateOfGame == StateOfGame.Running)
            {
                CheckControllerConnected();
            }
        }

        void CheckControllerConnected()
        {
            // A lost controller pauses the game as a non-user pause and records the reason; when
            // the pad returns, only a pause of this kind is ended here.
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

        public void BeginPause(bool UserInitiated)
        {
            // Pauses media playback as well as the engine; UserInitiated false marks the pause as
            // not started by the user.
            MediaPlayer.Pause();
            Engine.IsPaused = true;
            pausedForGuide = !UserInitiated;
        }

        public void EndPause()
        {
            // Resumes music and clears both pause flags; it does not resume sound effects or
            // vibration, which ResumeSound_Vibration handles from Update.
            MediaPlayer.Resume();

            pausedForGuide = false;
            Engine.IsPaused = false;
        }

        private void SelectGamePadDevice()
        {
            // Until the start screen locks the choice, every frame scans all four ports and points
            // Engine.GamePadDevice at the pad showing input; with several active pads the highest
            // port wins because later iterations overwrite earlier ones. Guitar controllers are
            // ignored.
            if (!Engine.LockGamePaddevice)
            {
                for (int i = 0; i < 4; i++)
                {
                    gamePadState = GamePad.GetState((PlayerIndex)i);
                    if (IsControllerActive(gamePadState) && GamePad.GetCapabilities((PlayerIndex)i).GamePadType != GamePadType.Guitar
                        && GamePad.GetCapabilities((PlayerIndex)i).GamePadType != GamePadType.AlternateGuitar)
                    {
                        switch (i)
                        {
                            case 0: Engine.GamePadDevice = gamePadDevice1; break;
                            case 1: Engine.GamePadDevice = gamePadDevice2; break;
                            case 2: Engine.GamePadDevice = gamePadDevice3; break;
                            case 3: Engine.GamePadDevice = gamePadDevice4; break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the trial-expired message box closes: it ends the ride and returns to the menu
        /// by the same reset used for Back to Menu.
        /// </summary>
        void promptCallBack(IAsyncResult result)
        {
            int? i = Guide.EndShowMessageBox(result);
            levelManager.BacktoMenuResetConditions();
            level1.LevelThresholdReached = true;
            gameState = GamePlayState.None;
            BackTMenuReset();
        }

        /// <summary>
        /// Night enables lights 5 and 6 (one follows the chair, the other is placed at track
        /// breaks), turns off exposure and bloom and dims lights 0 to 4 to 0.01; any other theme
        /// sets fixed intensities for lights 0 to 4 and disables 5 and 6. It runs every ride frame,
        /// so these values replace the night intensities ResetMainScene sets.
        /// </summary>
        void CheckLighting()
        {
            if (gameEnvironmentTheme == EnvironmentTheme.Night)
            {
                rig.LightGroups[0].Lights[5].Enabled = true;
                rig.LightGroups[0].Lights[6].Enabled = true;
                environment.ExposureAmount = 0;
                environment.BloomAmount = 0;

                rig.LightGroups[0].Lights[0].Intensity = 0.01f;
                rig.LightGroups[0].Lights[1].Intensity = 0.01f;
                rig.LightGroups[0].Lights[2].Intensity = 0.01f;
                rig.LightGroups[0].Lights[3].Intensity = 0.01f;
                rig.LightGroups[0].Lights[4].Intensity = 0.01f;
            }
            else
            {
                rig.LightGroups[0].Lights[0].Intensity = 0.1f;
                rig.LightGroups[0].Lights[1].Intensity = 0.1f;
                rig.LightGroups[0].Lights[2].Intensity = 0.2f;
                rig.LightGroups[0].Lights[3].Intensity = 0.4f;
                rig.LightGroups[0].Lights[4].Intensity = 0.2f;
                rig.LightGroups[0].Lights[5].Enabled = false;
                rig.LightGroups[0].Lights[6].Enabled = false;
            }
        }

        protected override void Update(GameTime gameTime)
        {
            // Like Engine.Update below, the scene is not updated while the loading thread submits
            // to it.
            if (!isLoadingContent)
                sceneInterface.Update(gameTime);

            if (levelManager.levelManagerState == LevelManagerState.Menu)
            {
                // While the menu is open, the highlighted theme is applied as the player moves
                // through the Theme screen.
                CheckGameInfo();
            }

            if (Engine.TriggerState == TriggerStates.AppExit)
            {
                Exit();
            }

            // The controller is chosen before the pause checks so they test the pad that is in use
            // this frame.
            SelectGamePadDevice();
            CheckPauseConditions();

            if (IsActive && !Engine.IsPaused && Engine.StateOfGame != StateOfGame.Paused)
            {
                // In trial mode a message box ends the ride once the coaster passes index 30000;
                // the Guide visibility check keeps a second box from opening while one is on
                // screen.
                if (!Guide.IsVisible && Guide.IsTrialMode && RollerCoaster.CurrentCoasterPart.index > 30000 && !trailOnce)
                {
                    Guide.BeginShowMessageBox(Engine.GamePadDevice.PlayerIndex, "Trial period expired", "Unlock to play full game.", new String[1] { "Ok" }, 0, MessageBoxIcon.None, promptCallBack, null);
                }    
                // First trial frame: adds an Unlock item as the fifth main-menu entry and makes
                // the Night and Fog theme items unselectable.
                if(Guide.IsTrialMode && !executeOnce)
                {
                    levelManager.MenuSystem.ActiveScreen = levelManager.MenuSystem.MenuScreens[10];
                    levelManager.MenuSystem.MenuScreens[0].AddMenuItem("Unlock FullGame", levelManager.MenuSystem.MenuScreens[0],MenuState.BuyFullVersion);
                    executeOnce = true;
                    levelManager.MenuSystem.MenuScreens[11].itemList[1].isSelectable = false;
                    levelManager.MenuSystem.MenuScreens[11].itemList[2].isSelectable = false;
                    trailModeMsg = "Trial mode doesn't save your game data";
                    trailModeMsg1 = "Unlock to play Night & Fog modes";
                }

                // Once trial mode ends, the item at position 4 is removed, which relies on the
                // four main-menu items added in LoadMenu coming first.
                if (!Guide.IsTrialMode && levelManager.MenuSystem.MenuScreens[0].itemList.Count > 4)
                {
                    levelManager.MenuSystem.MenuScreens[0].itemList.RemoveAt(4);
                    levelManager.MenuSystem.MenuScreens[0].selectedItem = 0;
                    executeOnce = false;
                    levelManager.MenuSystem.MenuScreens[11].itemList[1].isSelectable = true;
                    levelManager.MenuSystem.MenuScreens[11].itemList[2].isSelectable = true;
                    trailModeMsg = string.Empty;
                    trailModeMsg1 = string.Empty;
                }
                #region [ Playing and paused the game ]
                if (Engine.StateOfGame == StateOfGame.Running)
                {
                    if (CurrentScene == null || gameState == GamePlayState.Transition)
                    {
                        // The fade rises for 150 frames to alpha 1.5; ShowTransition, called later
                        // in this frame's state switch, swaps scenes once highestReached is set
                        // and can move gameState to End, which ends this fade before its falling
                        // half.
                        if (gameState == GamePlayState.Transition)
                        {
                            isDrawTrasitionTexture = true;
                            if (!highestReached)
                            {
                                transitionAlpha += 0.01f;
                                bgcolor = new Color(new Vector4(1, 1, 1, transitionAlpha));
                                if (transitionAlpha >= 1.5f)
                                {
                                    highestReached = true;
                                }
                            }
                            else
                            {
                                transitionAlpha -= 0.01f;
                                bgcolor = new Color(new Vector4(1, 1, 1, transitionAlpha));
                                if (transitionAlpha <= 0.0f)
                                {
                                    highestReached = false;
                                    isTransition = false;
                                    gameState = GamePlayState.Run;
                                    Engine.GameSound.BackGroundSound = "BackgroundMusic/Coaster";
                                    Engine.GameSound.Play(Music.BackGround);

                                }
                            }
                        }
                    }
                    else
                    {
                        isDrawTrasitionTexture = false;
                    }

                    // level1.Initialized is set again by BackTMenuReset, so this block runs each
                    // time the game screen opens from the menu: first to start loading, then, once
                    // loaded, to set up the avatar and enter the intro screen.
                    if (level1.Initialized && level1[1].Visible)
                    {
                        if (loadingContentThread == null && !loaded)
                        {
                            isLoadingContent = true;

                            // Broken-track meshes load on a worker thread. While isLoadingContent is
                            // set, Engine.Update is skipped and Draw shows the loading screen
                            // instead of the scene.
                            loadingContentThread = new Thread(() =>
                                {
                                    // Xbox-only XNA thread call that pins the loader to hardware
                                    // thread 5.
                                    loadingContentThread.SetProcessorAffinity(5);
                                    // If the game exits while loading, the worker is aborted; the
                                    // handler is attached from inside the worker thread itself.
                                    Exiting += new EventHandler((e, a) =>
                                        {
                                            if (loadingContentThread != null)
                                            {
                                                loadingContentThread.Abort();
                                            }
                                        }
                                    );
                                    InitializeAssets();
                                    // Cleared only after InitializeAssets returns, so scene and
                                    // engine updates resume once all broken-track meshes are
                                    // submitted.
                                    isLoadingContent = false;
                                    loadingContentThread = null;
                                });
                            threadMessage = "Loading ....";
                            loadingContentThread.Priority = ThreadPriority.Highest;
                            loadingContentThread.Start();
                        }

                        if (loaded)
                        {
                            if (Engine.StateOfGame == StateOfGame.Running)
                            {
                                // A signed-in gamer gets their own avatar and gamertag; otherwise
                                // a non-user avatar is used with the name "Player1".
                                if (Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex] != null)
                                {
                                    player.PlayerAvatar.IsUserAvatar = true;
                                    player.PlayerAvatar.PlayerIndex = Engine.GamePadDevice.PlayerIndex;
                                    player.PlayerAvatar.Update();

                                    levelManager.MenuSystem.PlayerName = Gamer.SignedInGamers[Engine.GamePadDevice.PlayerIndex].Gamertag;
                                    if (player != null && player.PlayerAvatar != null) AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
                                }
                                else
                                {
                                    player.PlayerAvatar.IsUserAvatar = false;
                                    player.PlayerAvatar.PlayerIndex = Engine.GamePadDevice.PlayerIndex;
                                    player.PlayerAvatar.Update();

                                    levelManager.MenuSystem.PlayerName = "Player1";
                                    if (player != null && player.PlayerAvatar != null) AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
                                }
                                player.PlayerAvatar.CurrentAnimationType = AnimationType.Idle;
                                player.UpdatePlayerAvatarWorld();
                            }
                            // Switches gameState to IntroScreen and places the camera for the
                            // intro walk.
                            SetParametersForAvatarDraw();

                            level1.Initialized = false;

                            // The intro avatar starts at X = -9 and walks right 0.1 units per
                            // frame, so it takes 160 frames to reach X = 7 and start the ride.
                            player.Position = new Vector3(-9, -7, 0);
                        }

                    }
                }
                else if (Engine.StateOfGame == StateOfGame.Paused)
                {
                    // Motors are stopped every paused frame.
                    Engine.GamePadDevice.SetVibration(0, 0);
                }
                #endregion

                #region [ GamePlay State ]

                switch (gameState)
                {
                    case GamePlayState.SunburnScreen:
                        // Menu updates stay blocked until the splash finishes, the logo video
                        // plays and the start screen is reached.
                        if (SplashScreenGameComponent.DisplayComplete)
                        {
                            gameState = GamePlayState.FlashScreen;
                            videoPlayer.Play(myLogoVideo);
                        }
                        levelManager.blockMenuUpdate = true;
                        break;
                    case GamePlayState.FlashScreen:
                        // The video is stopped after 12 seconds; flashScreenDisplayed then moves
                        // straight on to the start screen.
                        if (checkFlashScreenTime.CheckTimeCounter(12.0f))
                        {
                            flashScreenDisplayed = true;
                            videoPlayer.IsLooped = false;
                            videoPlayer.Stop();
                        }
                        if (flashScreenDisplayed)
                        {
                            gameState = GamePlayState.StartScreen;
                            levelManager.blockMenuUpdate = false;
                        }
                        break;
                    case GamePlayState.StartScreen:
                        // Confirming on the start screen, unless the exit prompt is showing, locks
                        // the controller so SelectGamePadDevice stops switching pads, and moves to
                        // the storage check.
                        if ((Engine.TriggerState == TriggerStates.AppBackButton || Engine.TriggerState == TriggerStates.AppSelect) && !LevelManager.confirmExit)
                        {
                            Engine.LockGamePaddevice = true;
                            gameState = GamePlayState.CheckProfileStorage;
                        }
                        // A pause press on the start screen is consumed here so it does not reach
                        // the menu.
                        if (Engine.TriggerState == TriggerStates.AppPause)
                        {
                            LevelManager.LockTriggerStateOnce = true;
                            Engine.TriggerState = TriggerStates.None;
                        }
                        break;
                    case GamePlayState.CheckProfileStorage:
                        // Asked every frame until the level manager reports the decision finished,
                        // then the avatar is set up for the active pad and the menu opens.
                        levelManager.AskForStorage();
                        if (LevelManager.decisionState == DecisionState.End)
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
                            if (player != null && player.PlayerAvatar != null) AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
                            gameState = GamePlayState.Menu;
                        }
                        break;
                    case GamePlayState.End:
                        // The avatar walks left 0.1 units per frame from X = 7 until it passes -9
                        // (about 160 frames), then turns a quarter turn and plays the hit
                        // animation if the player died or the joy animation otherwise.
                        if (player.Position.X >= -9)
                        {
                            player.Position.X -= worldScale;
                            player.PlayerAvatar.CurrentAnimationType = AnimationType.Walk;
                            rotOffset = 0;
                        }
                        else
                        {
                            if (player.health <= 0)
                            {
                                player.PlayerAvatar.CurrentAnimationType = AnimationType.Gethit2;
                            }
                            else
                            {
                                player.PlayerAvatar.CurrentAnimationType = AnimationType.Freestyle_joy;
                            }
                            rotOffset = 1.57f;
                        }

                        // Input is ignored until endScreenInputDelay grows from its start of 0.15
                        // to 0.2, five frames, so a button still held from the ride is not taken
                        // as a choice.
                        if (endScreenInputDelay >= 0.2f)
                        {
                            #region [ Try Again or Back To Menu ]
                            // Pause returns to the menu through the level threshold; Select
                            // retries by repeating the ride-start steps.
                            if (Engine.TriggerState == TriggerStates.AppPause)
                            {
                                level1.LevelThresholdReached = true;
                                gameState = GamePlayState.None;
                                Engine.GameSound.BackGroundSound = "BackgroundMusic/rcBG2";

                            }
                            else if (Engine.TriggerState == TriggerStates.AppSelect)
                            {
                                gameState = GamePlayState.Run;
                                // Health is set to 100 here, so the chair and camera block below
                                // runs on every retry.
                                player.health = 100;
                                currentMedal = 0;
                                RollerCoaster.CurrentCoasterPart.index = 0;
                                player.AssignParent(mainScene.Screen);
                                player.scene = mainScene;

                                helpWindow.Visible = false;
                                helpWindow.Reset();
                                LeftVibration = 0;
                                RightVibration = 0;
                                if (player != null && player.PlayerAvatar != null && avatarObject == null) AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
                                checkMessageTime.Reset();
                                checkPaticleTime.Reset();
                                checkVibrationTime.Reset();
                                checkDeathTime.Reset();

                                Engine.GameSound.BackGroundSound = "BackgroundMusic/Coaster";
                                Engine.GameSound.Play(Music.BackGround);
                                // The scene is reset before rollerCoaster.Update so the chair and
                                // camera are taken from index 0.
                                ResetMainScene();
                                CurrentScene = mainScene;
                                rollerCoaster.Update();
                                if (player.health > 0)
                                {
                                    chair.body.Position = RollerCoaster.CurrentPosition;
                                    chair.body.EulerRotation = RollerCoaster.CurrentRotation;
                                    camera.Position = RollerCoaster.CurrentCameraPosition;
                                    camera.LookAt = RollerCoaster.CurrentCameraLookAt;
                                }
                                snowBallCountforHelpWindow = 0;
                                treeCountforHelpWindow = 0;
                                zombieCountforHelpwindow = 0;
                                trackBreakCountforHelpWindow = 0;
                            }
                            #endregion [ Try Again or Back To Menu ]
                        }
                        else
                        {
                            endScreenInputDelay += 0.01f;
                        }

                        player.PlayerAvatar.world = Matrix.CreateRotationX(0) * Matrix.CreateRotationY(1.57f + rotOffset) * Matrix.CreateRotationZ(0) * Matrix.CreateScale(4.0f) * Matrix.CreateTranslation(player.Position);
                        player.PlayerAvatar.Update();

                        break;
                    case GamePlayState.IntroScreen:
                        // The R key and walking right to X = 7 start the ride by the same steps as
                        // a retry.
                        if (keyboardDevice.WasKeyReleased(Keys.R))
                        {
                            gameState = GamePlayState.Run;
                            Engine.GameSound.BackGroundSound = "BackgroundMusic/Coaster";
                            Engine.GameSound.Play(Music.BackGround);
                            ResetMainScene();
                            CurrentScene = mainScene;
                            rollerCoaster.Update();
                            if (player.health > 0)
                            {
                                chair.body.Position = RollerCoaster.CurrentPosition;
                                chair.body.EulerRotation = RollerCoaster.CurrentRotation;
                                camera.Position = RollerCoaster.CurrentCameraPosition;
                                camera.LookAt = RollerCoaster.CurrentCameraLookAt;
                            }
                            snowBallCountforHelpWindow = 0;
                            treeCountforHelpWindow = 0;
                            zombieCountforHelpwindow = 0;
                            trackBreakCountforHelpWindow = 0;
                        }

                        // The SunBurn avatar is created again if it is missing or its renderer has
                        // been disposed.
                        if (player != null && player.PlayerAvatar != null && (avatarObject == null || avatarObject.Renderer.IsDisposed)) AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
                        player.PlayerAvatar.world = Matrix.CreateRotationX(0) * Matrix.CreateRotationY(-1) * Matrix.CreateRotationZ(0) * Matrix.CreateScale(4.0f) * Matrix.CreateTranslation(player.Position);

                        if (Engine.GamePadDevice.IsButtonDown(Buttons.DPadRight) || Engine.GamePadDevice.IsButtonDown(Buttons.LeftThumbstickRight))
                        {
                            player.Position.X += worldScale;
                            player.PlayerAvatar.CurrentAnimationType = AnimationType.Walk;

                            if (player.Position.X >= 7)
                            {
                                gameState = GamePlayState.Run;
                                Engine.GameSound.BackGroundSound = "BackgroundMusic/Coaster";
                                Engine.GameSound.Play(Music.BackGround);
                                ResetMainScene();
                                CurrentScene = mainScene;
                                rollerCoaster.Update();
                                if (player.health > 0)
                                {
                                    chair.body.Position = RollerCoaster.CurrentPosition;
                                    chair.body.EulerRotation = RollerCoaster.CurrentRotation;
                                    camera.Position = RollerCoaster.CurrentCameraPosition;
                                    camera.LookAt = RollerCoaster.CurrentCameraLookAt;
                                }
                                snowBallCountforHelpWindow = 0;
                                treeCountforHelpWindow = 0;
                                zombieCountforHelpwindow = 0;
                                trackBreakCountforHelpWindow = 0;
                            }
                        }
                        else
                        {
                            player.PlayerAvatar.CurrentAnimationType = AnimationType.Idle03;
                        }

                        player.PlayerAvatar.Update();

                        break;

                    case GamePlayState.Run:
                        // During a ride the scene is not updated while the pause menu is open.
                        if (levelManager.levelManagerState != LevelManagerState.Menu)
                        {
                            UpDateScene();
                        }
                        break;
                    case GamePlayState.Transition:
                        // Outside trial mode, paused background music is restarted during the
                        // fade.
                        if (!Guide.IsTrialMode)
                        {
                            if (MediaPlayer.State == MediaState.Paused)
                            {
                                MediaPlayer.Play(Engine.GameSound.mBackgroundMusic);
                            }
                        }
                        ShowTransition();
                        break;
                    case GamePlayState.Scripting:
                        break;
                }
                #endregion

                #region [ Play BackGround Music ]
                if (gameState == GamePlayState.Menu || gameState == GamePlayState.Run)
                {
                    // MediaPlayer.GameHasControl is false while the user plays their own music;
                    // gameHasControl keeps last frame's value so Play is called once, on the frame
                    // control returns.
                    if (Engine.GameSound != null && !gameHasControl && MediaPlayer.GameHasControl)
                    {
                        MediaPlayer.Play(Engine.GameSound.mBackgroundMusic);
                        gameHasControl = true;
                    }
                    gameHasControl = MediaPlayer.GameHasControl;
                }

                #endregion [ Play BackGround Music ]
                #region [ Avatar related updation code ]
                if (avatarObject != null && player != null && player.PlayerAvatar != null)
                {
                    // The SunBurn avatar copies the animated bone transforms and world matrix of
                    // the player's avatar every active frame.
                    avatarObject.SkinBones = player.PlayerAvatar.currentBoneTransforms;
                    avatarObject.World = player.PlayerAvatar.world;
                }
                #endregion

                // The level manager sets this flag to request a return to the menu; the reset also
                // clears it.
                if (LevelManager.IsBacktoMenuCalled)
                {
                    BackTMenuReset();
                }

                ResumeSound_Vibration();
            }
            else
            {
                // With the window inactive or the game paused, music, sound effects and vibration
                // are paused.
                PauseSound_Vibration();
            }

            // Like the scene update above, the engine does not update while the loader thread
            // runs.
            if(!isLoadingContent)
                Engine.Update(gameTime);
            
            if (fps.frameRate < 48)
            {
                Engine.GameSound.Update();
            }
            base.Update(gameTime);
        }

        void ResumeSound_Vibration()
        {
            // Restores music and effects only if the media player was paused; vibration resumes
            // only while the game screen is showing.
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
                gameAudio.ResumeSound();
            }
            if (level1[1].Visible)
                if (Engine.GamePadDevice.vibrationPaused)
                    Engine.GamePadDevice.ResumeVibration();
        }

        /// <summary>
        /// Puts everything back for the menu: hides the current scene, restores the intro screen
        /// into level1[1], sets level1.Initialized so the next game start goes through the intro
        /// again, resets the ride position, health, medal, help counters, vibration, timers and
        /// music.
        /// </summary>
        void BackTMenuReset()
        {
            if (CurrentScene != null)
            {
                CurrentScene.Screen.Visible = false;
            }
            chair.isJumping = false;
            chairJumpFalling = false;
            level1[1] = introScreen;
            introScreen.Visible = false;
            levelManager.levelManagerState = LevelManagerState.Menu;
            level1.Initialized = true;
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
            LeftVibration = 0;
            RightVibration = 0;
            player.health = 100;

            currentMedal = 0;

            if (player != null && player.PlayerAvatar != null && avatarObject == null) AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);
            Engine.GameSound.BackGroundSound = "BackgroundMusic/rcBG2";
            Engine.GameSound.Play(Music.BackGround);

            zombieCountforHelpwindow = 0;
            snowBallCountforHelpWindow = 0;
            treeCountforHelpWindow = 0;
            trackBreakCountforHelpWindow = 0;
            Engine.GamePadDevice.SetVibration(0, 0);
            Engine.GameSound.StopSound();
            checkMessageTime.Reset();
            checkPaticleTime.Reset();
            checkVibrationTime.Reset();
            checkDeathTime.Reset();
        }

        /// <summary>
        /// Fixes the camera for the intro and enters IntroScreen; the world set here applies only
        /// if gameState is already IntroScreen, otherwise the IntroScreen case sets the avatar's
        /// world on the next frame.
        /// </summary>
        void SetParametersForAvatarDraw()
        {
            camera.Position = new Vector3(0, 0, 20);
            camera.LookAt = Vector3.Zero;

            if (gameState == GamePlayState.IntroScreen)
                player.PlayerAvatar.world = Matrix.CreateRotationX(0) * Matrix.CreateRotationY(-1.57f) * Matrix.CreateRotationZ(0) * Matrix.CreateScale(4.0f) * Matrix.CreateTranslation(camera.LookAt - new Vector3(9.0f, 7.0f, 0.0f));
            player.PlayerAvatar.CurrentAnimationType = AnimationType.Casual;
            player.PlayerAvatar.Update();

            gameState = GamePlayState.IntroScreen;
        }

        void PauseSound_Vibration()
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                MediaPlayer.Pause();
                gameAudio.PauseSound();
            }
            if (!Engine.GamePadDevice.vibrationPaused)
                Engine.GamePadDevice.PauseVibration();
        }

        void CheckGameInfo()
        {
            // The highlighted item index becomes the theme as soon as it changes, before the
            // player confirms it, and the lights are switched at once.
            if (levelManager.MenuSystem.ActiveScreen == levelManager.MenuSystem.MenuScreens[11])
            {
                if (gameEnvironmentTheme != (EnvironmentTheme)levelManager.MenuSystem.MenuScreens[11].selectedItem)
                {
                    gameEnvironmentTheme = (EnvironmentTheme)levelManager.MenuSystem.MenuScreens[11].selectedItem;
                    CheckLighting();
                }
            }
        }
        #endregion
        
        #region [ Methods related to loading required content of the game ]
        
        //Loading Object related with RollerCoaster 
        #region [ Loads common objects required to run the coaster ]

        void InitializeAssets()
        {
            // Runs on the worker thread while the main thread skips scene and engine updates.
            camera.Position = new Vector3(0, 0, 20);
            camera.LookAt = Vector3.Zero;

            // Loads the eleven broken-track meshes mesh_1 to mesh_11, one per entry of
            // lstTrackBreakingStartPoints; UpDateMainScene indexes them by break number.
            for (int i = 0; i < 11 ; i++)
            {
                SunburnObject brokenTrack = new SunburnObject();
                Model runawayCoasterModel = Engine.Content.Load<Model>("Content/Tracks/mesh_" + (i + 1).ToString());
                brokenTrack.body = new GameObject(ref runawayCoasterModel, Vector3.Zero, BoundingBoxTypes.SimpleSphere, mainScene.Screen);
                brokenTrack.body.SetBoundaryPoints(minPos, maxPos);
                brokenTrack.body.IsDisposable = false;
                brokenTrack.body.ComponentType = ComponentType.Trap;
                brokenTrack.inverseWorld = true;
                brokenTrack.World = Matrix.CreateRotationY(brokenTrack.body.EulerRotation.Y) * Matrix.CreateRotationX(brokenTrack.body.EulerRotation.X) * Matrix.CreateRotationZ(brokenTrack.body.EulerRotation.Z) * Matrix.CreateScale(brokenTrack.body.Scale) * Matrix.CreateTranslation(brokenTrack.body.Position);
                SubmitSceneObject(brokenTrack.body.Model, ref brokenTrack.World, ref brokenTrack.sceneObject);

                lstBrokenTracks.Add(brokenTrack);
            }

            mainScene.Screen.Visible = false;

            // Update moves this on to IntroScreen through SetParametersForAvatarDraw once loaded
            // is seen.
            gameState = GamePlayState.Run;

            // Set last, so the main thread only sees loaded after every mesh is in
            // lstBrokenTracks.
            loaded = true;
        }
        #endregion

        /// <summary>
        /// Acts only after the fade has peaked. A different NextScreen replaces the current scene;
        /// with NextScreen as the main scene, which is what the end of the track and death set, the
        /// ride is reset, the avatar is placed at X = 7 for the end walk, music and vibration stop,
        /// and the medal is chosen and saved. Once gameState becomes End, ShowTransition is no
        /// longer called.
        /// </summary>
        void ShowTransition()
        {
            if (highestReached)
            {
                if (CurrentScene != NextScreen)
                {
                    CurrentScene = NextScreen;
                    CurrentScene.State = Scene.SceneState.Start;
                    mainScene.Screen.Visible = false;
                    level1[1].Visible = false;
                    level1[1] = CurrentScene.Screen;
                    player.scene = CurrentScene;
                    // Scene music is chosen by scene index 1 to 3; the main scene, index 0,
                    // matches none of these.
                    if (CurrentScene.index == 1)
                        gameAudio.BackGroundSound = "BackgroundMusic/background_S1";
                    else if (CurrentScene.index == 2)
                        gameAudio.BackGroundSound = "BackgroundMusic/rcBG2";
                    else if (CurrentScene.index == 3)
                        gameAudio.BackGroundSound = "BackgroundMusic/rcBG3";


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
                    player.Position = new Vector3(7, -7, 0);
                    player.PlayerAvatar.world = Matrix.CreateRotationX(0) * Matrix.CreateRotationY(1.57f) * Matrix.CreateRotationZ(0) * Matrix.CreateScale(4.0f) * Matrix.CreateTranslation(player.Position);

                    camera.Position = new Vector3(0, 0, 20);
                    camera.LookAt = Vector3.Zero;
                    gameState = GamePlayState.End;
                    gameAudio.BackGroundSound = "BackgroundMusic/rcBG2";
                    Engine.GameSound.StopBackground();
                    ResetVibrationConditions();

                    #region [ Assign medals to player ]
                    // Medal thresholds by remaining health: 70 or more gives 4, 40 to 69 gives 3,
                    // 1 to 39 gives 2. At 0 health none of these branches run, so currentMedal
                    // keeps its value from BackTMenuReset or Try Again, which is 0.
                    if (player.health >= 70)
                    {
                        currentMedal = 4;
                    }
                    else if (player.health < 70 && player.health >= 40)
                    {
                        currentMedal = 3;
                    }
                    else if (player.health < 40 && player.health > 0)
                    {
                        currentMedal = 2;
                    }
                   
                    // Medals are written to the high scores only outside trial mode.
                    if (!Guide.IsTrialMode)
                    {
                        UpdateScoreData();
                        levelManager.SaveHighScores();
                    }
                    
                    #endregion
                }
            }
        }

        void ResetScene()
        {
            if (CurrentScene == mainScene)
            {
                ResetMainScene();
            }
        }

        /// <summary>
        /// After the main scene update, a dead player's chair sinks 0.1 units and pitches 0.1
        /// radians per frame, the avatar is hidden when its animation finishes, and after 2 seconds
        /// the fade to the end screen begins.
        /// </summary>
        void UpDateScene()
        {
            if (CurrentScene == mainScene)
            {
                UpDateMainScene();
            }

            if (player.health <= 0)
            {
                chair.body.Position -= new Vector3(0, worldScale, 0);
                chair.body.EulerRotation -= new Vector3(worldScale, 0, 0);
                chair.UpdateWorld();
                if (player.PlayerAvatar.endOfAnimation)
                {
                    player.PlayerAvatar.Visible = false;
                }

                if (checkDeathTime.CheckTimeCounter(2.0f))
                {
                    gameState = GamePlayState.Transition;
                    NextScreen = mainScene;
                    player.AssignParent(mainScene.Screen);
                    player.PlayerAvatar.Visible = true;
                }
            }
        }

        /// <summary>
        /// One ride frame: decays vibration, advances the coaster, checks the zombie, animates the
        /// next track break, runs the jump, kills the player over a broken span, places chair,
        /// camera and avatar, sets the lights, then checks snowballs, trunks and rocks and finally
        /// the end of the track.
        /// </summary>
        void UpDateMainScene()
        {
            UpdateVibration();

            rollerCoaster.Update();
            CheckZombieHit();
            if (currentTrackBreakIndex >= 0 && currentTrackBreakIndex < lstTrackBreakingStartPoints.Count)
            {
                // The warning window shows from 599 to 100 indices before a break's start, for
                // example 15781 to 16280 for the break at 16380; the count check limits it to the
                // first break of a ride.
                if (RollerCoaster.CurrentCoasterPart.index > lstTrackBreakingStartPoints[currentTrackBreakIndex] - 600
                    && RollerCoaster.CurrentCoasterPart.index <= lstTrackBreakingStartPoints[currentTrackBreakIndex] - 100)
                {
                    if (!helpWindow.DisplayHelpWindow && trackBreakCountforHelpWindow < 1)
                    {
                        helpWindow.TextureBackgound = messagebox2;
                        helpWindow.SetParameters("", helpWindowPosition, Color.White, Color.White);
                        helpWindow.DisplayHelpWindow = true;
                        trackBreakCountforHelpWindow++;
                    }
                    if (helpWindow.DisplayHelpWindow && checkMessageTime.CheckTimeCounter(2.0f))
                    {
                        helpWindow.DisplayHelpWindow = false;
                    }
                }

                // From 299 to 100 indices before the start, the break's mesh sinks 0.015 units on
                // each axis and rolls 0.005 radians per frame, with its sound played once.
                if (RollerCoaster.CurrentCoasterPart.index > lstTrackBreakingStartPoints[currentTrackBreakIndex] - 300
                    && RollerCoaster.CurrentCoasterPart.index <= lstTrackBreakingStartPoints[currentTrackBreakIndex] - 100)
                {
                    if (!soundPlaying)
                    {
                        gameAudio.SoundName = "treefall1";
                        gameAudio.PlaySound();
                        soundPlaying = true;
                    }
                    lstBrokenTracks[currentTrackBreakIndex].body.Position -= new Vector3(0.015f, 0.015f, 0.015f);
                    lstBrokenTracks[currentTrackBreakIndex].body.EulerRotation += new Vector3(0, 0, 0.005f);
                    lstBrokenTracks[currentTrackBreakIndex].UpdateWorld();
                }
            }

            // A jump starts on release of J or a press of X, and not while one is already running.
            if ((keyboardDevice.WasKeyReleased(Keys.J) || Engine.GamePadDevice.WasButtonPressed(Buttons.X)) && !chair.isJumping)
            {
                chair.isJumping = true;
                jumpIndex = RollerCoaster.CurrentCoasterPart.index;
                startPoint = RollerCoaster.CurrentCoasterPart.index;
                endJumpIndex = jumpIndex + 100;
            }
            if (chair.isJumping)
            {
                // The first 50 frames rise 0.015 units each with Speed at 0.05, reaching 0.75; the
                // next 50 fall by the same step, and the jump ends when the height drops to 0.005
                // or the 100 frames are used up.
                if (!(jumpIndex > endJumpIndex - 50))
                {
                    totalHeight += (Yincr * player.Speed * 20);
                }
                else if (jumpIndex > (endJumpIndex - 50) && jumpIndex <= endJumpIndex)
                {
                    totalHeight -= (Yincr * player.Speed * 20);
                    if (totalHeight <= 0.005 || jumpIndex >= endJumpIndex)
                    {
                        chair.isJumping = false;
                        totalHeight = 0;
                        chairJumpFalling = true;
                        // Landing while the coaster is between the start and end of the last break
                        // reached kills the player and drops the chair below the track.
                        if (currentTrackBreakIndex > 0)
                        {
                            if (RollerCoaster.CurrentCoasterPart.index > lstTrackBreakingStartPoints[currentTrackBreakIndex - 1]
                            && RollerCoaster.CurrentCoasterPart.index < lstTrackBreakingEndPoints[currentTrackBreakIndex - 1])
                            {
                                chair.body.Position = new Vector3(RollerCoaster.CurrentPosition.X, RollerCoaster.CurrentPosition.Y - Ydecr, RollerCoaster.CurrentPosition.Z);
                                player.health = 0;
                            }
                        }

                        Engine.GameSound.SoundName = "chair_soung";
                        Engine.GameSound.PlaySound();
                    }
                }
                // Counts frames, not track progress, so the jump's length in track distance grows
                // with coaster speed.
                jumpIndex++;
                if (player.health > 0)
                    chair.body.Position = new Vector3(RollerCoaster.CurrentPosition.X, RollerCoaster.CurrentPosition.Y + totalHeight, RollerCoaster.CurrentPosition.Z);

            }
            else
            {
                chair.body.Position = RollerCoaster.CurrentPosition;
            }
            // Riding on the track inside the last reached break's span is fatal; only a jump that
            // is still in the air carries the chair across.
            if (currentTrackBreakIndex > 0 && !chair.isJumping)
            {
                if (RollerCoaster.CurrentCoasterPart.index > lstTrackBreakingStartPoints[currentTrackBreakIndex - 1]
                            && RollerCoaster.CurrentCoasterPart.index < lstTrackBreakingEndPoints[currentTrackBreakIndex - 1])
                {
                    chair.body.Position = new Vector3(RollerCoaster.CurrentPosition.X, RollerCoaster.CurrentPosition.Y - Ydecr, RollerCoaster.CurrentPosition.Z);
                    player.health = 0;
                }

            }
            // The break index moves on when the coaster reaches a break's start, so from then on
            // currentTrackBreakIndex - 1 names the span being crossed.
            if (currentTrackBreakIndex < lstTrackBreakingStartPoints.Count)
            {
                // The break index advances once the coaster reaches a break's start point. Past
                // the last break it equals Count, so index - 1 still covers the final span.
                if (!(lstTrackBreakingStartPoints[currentTrackBreakIndex] - RollerCoaster.CurrentCoasterPart.index > 0))
                {
                    currentTrackBreakIndex++;

                    soundPlaying = false;
                }
            }
            // Chair rotation and camera follow the coaster only while alive; after death
            // UpDateScene moves the chair instead.
            if (player.health > 0)
            {
                chair.body.EulerRotation = RollerCoaster.CurrentRotation;
                chair.UpdateWorld();
                camera.Position = RollerCoaster.CurrentCameraPosition;
                camera.LookAt = RollerCoaster.CurrentCameraLookAt;
            }

            // The zombie's world matrix is rebuilt here every frame, which is what makes its
            // tumbling move-out in CheckZombieHit visible.
            zombie.body.AnimationSceneObject.World = Matrix.CreateRotationY(zombie.body.Rotation.Y) * Matrix.CreateRotationX(zombie.body.Rotation.X) * Matrix.CreateRotationZ(zombie.body.Rotation.Z) * Matrix.CreateScale(zombie.body.scale) * Matrix.CreateTranslation(zombie.body.position);

            player.UpDate();
            player.PlayerAvatar.Update();
            if (player.health > 0)
            {
                // A living player rides on the chair; the avatar is drawn at 0.325 scale.
                player.Position = chair.body.Position;
            }
            player.PlayerAvatar.world = Matrix.CreateRotationX(player.rotation.X) * Matrix.CreateRotationY(player.rotation.Y) * Matrix.CreateRotationZ(player.rotation.Z) * Matrix.CreateScale(0.325f) * Matrix.CreateTranslation(player.Position);
            // Relies on the SunBurn avatar having been created by AddAvatar before the ride
            // starts.
            avatarObject.World = player.PlayerAvatar.world;

            CheckLighting();

            if (gameEnvironmentTheme == EnvironmentTheme.Night)
            {
                // At night light 5 follows the chair one unit above it.
                rig.LightGroups[0].Lights[5].World = chair.sceneObject.World * Matrix.CreateTranslation(new Vector3(0, 1, 0));

                // The spotlight moves to the next break's point from 300 indices before its start;
                // once the start is reached the break index advances and the light stays put until
                // the next break comes near.
                if (currentTrackBreakIndex < lstTrackBreakingStartPoints.Count && RollerCoaster.CurrentCoasterPart.index > lstTrackBreakingStartPoints[currentTrackBreakIndex] - 300 && RollerCoaster.CurrentCoasterPart.index < lstTrackBreakingStartPoints[currentTrackBreakIndex] + 200)
                {
                    rig.LightGroups[0].Lights[6].World = Matrix.CreateTranslation(lstSpotLightPoints[currentTrackBreakIndex]);
                }
                // The final break is handled separately because the break index moves past the
                // last entry once its start is reached. This uses the twelfth spotlight point.
                if (RollerCoaster.CurrentCoasterPart.index > lstTrackBreakingStartPoints[lstTrackBreakingStartPoints.Count -1] - 300 && RollerCoaster.CurrentCoasterPart.index < lstTrackBreakingStartPoints[lstTrackBreakingStartPoints.Count - 1] + 200)
                {
                    rig.LightGroups[0].Lights[6].World = Matrix.CreateTranslation(lstSpotLightPoints[lstSpotLightPoints.Count-1]);
                }
            }

            CheckSnowBallHit();

            CheckTrunkHit();

            CheckSteadySnowBall();

            // Taking a junction deactivates the rock so it can be placed again on the new route.
            if (RollerCoaster.junctionTaken)
            {
                steadySnowBall.isActive = false;
                RollerCoaster.junctionTaken = false;
            }

            // The help window closes on a diversion or after 4 seconds.
            if (helpWindow.DisplayHelpWindow && (RollerCoaster.takeDiversion || checkMessageTime.CheckTimeCounter(4.0f)))
            {
                helpWindow.DisplayHelpWindow = false;
            }

            // On the main part the coaster slows to speed 1 over the last 600 track points.
            if (!(RollerCoaster.CurrentCoasterPart.index < RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count - 600))
            {
                if (RollerCoaster.CurrentCoasterPart.coasterPartIndex == 0)
                {
                    RollerCoaster.CurrentCoasterPart.speed = 1;
                }
            }

            // Reaching the last point the current speed can step to starts the fade; on part 0 the
            // next screen is the main scene, which ShowTransition treats as the end of the ride.
            if (!(RollerCoaster.CurrentCoasterPart.index < RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count - RollerCoaster.CurrentCoasterPart.speed))
            {
                gameState = GamePlayState.Transition;

                switch (RollerCoaster.CurrentCoasterPart.coasterPartIndex)
                {
                    case 0:
                        NextScreen = mainScene;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the stored medals for the player as digits, one per theme, and raises the current
        /// theme's digit if this ride's medal is higher. For example stored 111, Night and a medal
        /// of 3 give "131", saved as 131. The stored value must have three digits for the digit
        /// lookups to work.
        /// </summary>
        void UpdateScoreData()
        {
            HighScoreData data = (HighScoreData)GlobalVariablePool.GetValue("HighScoreData");
            medalsData = HighScores.GetCurrentMedal(levelManager.MenuSystem.PlayerName).ToString();
            switch (gameEnvironmentTheme)
            {
                case EnvironmentTheme.Day:
                    int storedMedal = int.Parse(medalsData.ToString()[0].ToString());
                    if (storedMedal < currentMedal)
                    {
                        medalsData = medalsData.ToString().Remove(0, 1);
                        medalsData = medalsData.Insert(0, currentMedal.ToString());
                    }
                    break;
                case EnvironmentTheme.Night:
                    storedMedal = int.Parse(medalsData.ToString()[1].ToString());
                    if (storedMedal < currentMedal)
                    {
                        medalsData = medalsData.ToString().Remove(1, 1);
                        medalsData = medalsData.Insert(1, currentMedal.ToString());
                    }
                    break;
                case EnvironmentTheme.Fog:
                    storedMedal = int.Parse(medalsData.ToString()[2].ToString());
                    if (storedMedal < currentMedal)
                    {
                        medalsData = medalsData.ToString().Remove(2, 1);
                        medalsData = medalsData.Insert(2, currentMedal.ToString());
                    }
                    break;
            }

            HighScores.SaveHighScore(levelManager.MenuSystem.PlayerName, int.Parse(medalsData));
        }

        /// <summary>
        /// Drives the single rock through the coaster part's rock list. When the next rock index is
        /// within 200 ahead, the rock appears 2 units above its track point and slides down 0.1
        /// units per frame, about 20 frames. Contact within 1 unit hides it, costs 2 health unless
        /// attacking, and moves on to the next rock.
        /// </summary>
        void CheckSteadySnowBall()
        {
            if (RollerCoaster.CurrentCoasterPart.lstSteadySnowBall.Count != 0 && RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex != RollerCoaster.CurrentCoasterPart.lstSteadySnowBall.Count &&
                RollerCoaster.CurrentCoasterPart.lstSteadySnowBall[RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex] - RollerCoaster.CurrentCoasterPart.index <= 200)
            {
                if (!steadySnowBall.isActive)
                {
                    steadySnowBall.isActive = true;
                    steadySnowBall.body.Visible = true;
                    steadySnowBall.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadow;
                    steadySnowBall.firstPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.lstSteadySnowBall[RollerCoaster.CurrentCoasterPart.currentSteadySnowBallIndex]];
                    steadySnowBall.body.Position = steadySnowBall.firstPosition + new Vector3(0, 2.0f, 0);
                    steadySnowBall.body.Scale = new Vector3(0.2f);

                    switch (RollerCoaster.CurrentCoasterPart.coasterPartIndex)
                    {
                        case 0:
                            // Inside these index ranges of part 0 the rock is smaller, set 0.2
                            // lower and given a dust burst, except at night.
                            if (RollerCoaster.CurrentCoasterPart.index > 20570 && RollerCoaster.CurrentCoasterPart.index < 22662
                                || RollerCoaster.CurrentCoasterPart.index > 41300 && RollerCoaster.CurrentCoasterPart.index < 43456
                                || RollerCoaster.CurrentCoasterPart.index > 53107 && RollerCoaster.CurrentCoasterPart.index < 55048)
                            {
                                steadySnowBall.body.Scale = new Vector3(0.15f);
                                steadySnowBall.firstPosition.Y -= 0.2f;
                                if (gameEnvironmentTheme != EnvironmentTheme.Night)
                                {
                                    for (int j = 0; j < 15; j++)
                                        rockInCaveBlast.AddParticle(steadySnowBall.firstPosition + new Vector3(0, 2.0f, 0), Vector3.Zero);
                                }
                            }
                            break;
                        case 1:
                            if (RollerCoaster.CurrentCoasterPart.index > 716)
                            {
                                steadySnowBall.body.Scale = new Vector3(0.15f);
                                steadySnowBall.firstPosition.Y -= 0.2f;
                                for (int j = 0; j < 15; j++)
                                    rockInCaveBlast.AddParticle(steadySnowBall.firstPosition + new Vector3(0, 2.0f, 0), Vector3.Zero);
                            }
                            break;
                        case 2: break;
                        case 3:
                            if (RollerCoaster.CurrentCoasterPart.index > 3652)
                            {
                                steadySnowBall.body.Scale = new Vector3(0.15f);
                                steadySnowBall.firstPosition.Y -= 0.2f;
                                for (int j = 0; j < 15; j++)
                                    rockInCaveBlast.AddParticle(steadySnowBall.firstPosition + new Vector3(0, 2.0f, 0), Vector3.Zero);
                            }
                            break;
                    }

                }
                else
                {
                    // The slide stops within 0.01 units of the track point.
                    if (Vector3.Distance(steadySnowBall.body.Position, steadySnowBall.firstPosition) >= 0.01f)
                    {
                        steadySnowBall.body.Position -= Vector3.Normalize(steadySnowBall.body.Position - steadySnowBall.firstPosition) * worldScale;
                    }

                    if (Vector3.Distance(chair.body.Position, steadySnowBall.body.Position) <= 1)
                    {
                        steadySnowBall.body.Visible = false;
                        steadySnowBall.isActive = false;
                        steadySnowBall.sceneObject.Visibility = ObjectVisibility.None;

                        if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Male)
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
                            player.health -= 2;
                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;
                        for (int j = 0; j < 20; j++)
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
                steadySnowBall.UpdateWorld();
            }
        }

        /// <summary>
        /// Clears the per-ride hazard counters and zombie flags; ResetMainScene calls it and then
        /// sets some of these values again.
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
        /// The rolling ball activates when the next snowball point is within 800 indices ahead, is
        /// placed on that track point, and moves back one index per frame while spinning, so ball
        /// and coaster close in on each other. Contact within 1 unit costs 5 health unless
        /// attacking; meeting the rock also destroys the ball. Either way the next point is used.
        /// </summary>
        void CheckSnowBallHit()
        {
            numOfParticles = 25;
            if (!snowBall.isActive)
            {
                if (CurrentSnowBallIndex < lstSnowPoints.Count)
                {
                    if (lstSnowPoints[CurrentSnowBallIndex] - RollerCoaster.CurrentCoasterPart.index <= 800)
                    {
                        snowBall.isActive = true;
                        snowBall.body.Visible = true;
                        snowBall.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadow;
                        snowBall.currentPosIndex = lstSnowPoints[CurrentSnowBallIndex];
                    }
                }
            }
            else
            {
                snowBall.body.Position = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[snowBall.currentPosIndex] + new Vector3(0, 0.5f, 0);
                snowBall.body.EulerRotation -= new Vector3(0.05f, 0, 0);

                // The ball stops at index 0 rather than going past the start of the track.
                if (snowBall.currentPosIndex > 0)
                    snowBall.currentPosIndex--;

                if (Vector3.Distance(chair.body.Position, snowBall.body.Position) <= 1)
                {
                    snowBall.body.Visible = false;
                    snowBall.isActive = false;
                    snowBall.sceneObject.Visibility = ObjectVisibility.None;

                    if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Male)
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
                        // Only an unprotected hit marks the player as hit by a snowball and costs
                        // health; the ball is destroyed either way.
                        player.isHitwithSnowBall = true;
                        player.health -= 5;
                    }
                    LeftVibration = 0.2f;
                    RightVibration = 0.3f;
                    for (int j = 0; j < numOfParticles; j++)
                    {
                        heading = Vector3.Normalize(snowBall.body.Position - chair.body.Position) * 4;
                        Vector3 particlePosition = chair.body.Position + heading;
                        particlePosition = new Vector3(particlePosition.X, snowBall.body.Position.Y, particlePosition.Z);
                        snowBlastParticle3.AddParticle(particlePosition, Vector3.Zero);
                        snowBlastParticle1.AddParticle(particlePosition, Vector3.Zero);
                    }

                    CurrentSnowBallIndex++;
                }

                #region [ Snowball steadysnowball collision ]
                // A ball that rolls into the rock bursts there with a smaller blast.
                if (Vector3.Distance(steadySnowBall.body.Position, snowBall.body.Position) <= 1)
                {
                    snowBall.isActive = false;
                    snowBall.body.Visible = false;
                    snowBall.sceneObject.Visibility = ObjectVisibility.None;
                    for (int j = 0; j < 3; j++)
                    {
                        Vector3 particlePosition = steadySnowBall.body.Position;
                        snowBlastParticle3.AddParticle(particlePosition, Vector3.Zero);
                        snowBlastParticle1.AddParticle(particlePosition, Vector3.Zero);
                    }
                    CurrentSnowBallIndex++;
                }
                #endregion
                snowBall.UpdateWorld();
            }

        }

        /// <summary>
        /// The zombie activates when its point is within 600 indices ahead: it is placed 1.15 units
        /// above the track point on its stand, turned to face along the track using the next point,
        /// and the point light moves to it. Contact, within 0.5 units of its spot or 5 track
        /// indices, kills the player outright unless attacking, in which case the zombie is knocked
        /// away.
        /// </summary>
        void CheckZombieHit()
        {
            numOfParticles = 30;
            if (!zombie.isActive)
            {
                if (currentZombieIndex < lstZombiePoints.Count)
                {
                    if (lstZombiePoints[currentZombieIndex] - RollerCoaster.CurrentCoasterPart.index <= 600)
                    {
                        zombie.isActive = true;
                        zombie.body.Visible = true;
                        if (zombie.isPresent)
                        {
                            zombie.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadow;
                            zombie.body.AnimationSceneObject.Visibility = ObjectVisibility.RenderedAndCastShadow;
                        }
                        zombie.currentPosIndex = lstZombiePoints[currentZombieIndex];
                        zombieStand.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadow;
                        zombie.firstPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[zombie.currentPosIndex] + new Vector3(0, 0.65f, 0);
                        zombie.body.position = zombie.firstPosition + new Vector3(0, 0.5f, 0);
                        zombieStand.body.Position = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[zombie.currentPosIndex];
                        // Both facing angles use the track point after the zombie's, so
                        // currentPosIndex + 1 must be inside extendedTrackPoints.
                        zombieStand.body.EulerRotation = new Vector3(0, Util.AngleTo(zombieStand.body.Position, RollerCoaster.CurrentCoasterPart.extendedTrackPoints[zombie.currentPosIndex + 1]).Y, 0);
                        zombie.body.Rotation = new Vector3(0, -Util.AngleTo(zombieStand.body.Position, RollerCoaster.CurrentCoasterPart.extendedTrackPoints[zombie.currentPosIndex + 1]).Y, MathHelper.ToRadians(180));
                        pointLight.Position = zombieStand.body.Position;

                        if (!helpWindow.DisplayHelpWindow && zombieCountforHelpwindow < 1)
                        {
                            helpWindow.TextureBackgound = messagebox1;
                            helpWindow.SetParameters("", helpWindowPosition, Color.White, Color.White);
                            helpWindow.DisplayHelpWindow = true;
                            zombieCountforHelpwindow++;
                        }
                        if (helpWindow.DisplayHelpWindow && checkMessageTime.CheckTimeCounter(2.0f))
                        {
                            helpWindow.DisplayHelpWindow = false;
                        }
                    }
                }
            }
            else
            {
                zombieStand.UpdateWorld();
                pointLight.World = Matrix.CreateTranslation(pointLight.Position);
                diff = RollerCoaster.CurrentCoasterPart.speed > 3 ? RollerCoaster.CurrentCoasterPart.speed : 3;

                if ((Vector3.Distance(chair.body.Position, zombie.firstPosition) <= 0.5f || Math.Abs(zombie.currentPosIndex - RollerCoaster.CurrentCoasterPart.index) <= 5) && !zombie.isHited) {
                    if (zombie.isPresent)
                    {
                        if (player.PlayerAvatar.avatarDescription.BodyType == AvatarBodyType.Male)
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
                        // Without an attack the player dies at once; with one the zombie is
                        // knocked 400 track indices ahead and a few units sideways.
                        if (!player.isAttacking)
                        {
                            player.health = 0;
                            isHitWithZombie = true;
                            zombie.isActive = false;
                            gameAudio.SoundName = "laugh2";
                            gameAudio.PlaySound();
                        }
                        else
                        {
                            zombie.isHited = true;
                            zombie.moveOutPosition = RollerCoaster.CurrentCoasterPart.extendedTrackPoints[RollerCoaster.CurrentCoasterPart.index + 400] + new Vector3(RandomVarClass.GetRandomInt(-5, 5), 0, 0);
                            gameAudio.SoundName = "zombie_die_sound_2";
                            gameAudio.PlaySound();
                        }

                        LeftVibration = 0.2f;
                        RightVibration = 0.3f;

                        for (int j = 0; j < numOfParticles; j++)
                        {
                            heading = Vector3.Normalize(zombie.body.position - chair.body.Position) * 2;
                            Vector3 particlePosition = chair.body.Position + heading;
                            particlePosition = new Vector3(particlePosition.X, zombie.body.position.Y, particlePosition.Z);
                            // Blood particles appear only when the zombie was knocked away, not
                            // when it killed the player.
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
                }
                if (zombie.isHited)
                {
                    // Moves 0.1 units per frame towards the target while tumbling, then hides the
                    // zombie once within 1 unit.
                    if (Vector3.Distance(zombie.body.position, zombie.moveOutPosition) > 1.0f)
                    {
                        zombie.body.position += Vector3.Normalize(zombie.moveOutPosition - zombie.body.position) * worldScale;
                        zombie.body.Rotation += new Vector3(worldScale, 0f, 0.05f);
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
        /// Puts the ride back to its start: broken-track meshes return to the origin, hazard
        /// counters and trunk states reset, trunks are re-randomized, speed drops to 1, the camera
        /// offsets and vibration floor are set, and the theme's skybox, fog and exposure are
        /// applied.
        /// </summary>
        void ResetMainScene()
        {
            for (int j = 0; j < lstBrokenTracks.Count; j++)
            {
                lstBrokenTracks[j].body.Position = Vector3.Zero;
                lstBrokenTracks[j].body.EulerRotation = Vector3.Zero;
                lstBrokenTracks[j].UpdateWorld();
            }
            helpWindow.Visible = true;
            ResetParams();
            Engine.GamePadDevice.SetVibration(0f, 0f);
            RollerCoaster.CurrentCoasterPart.index = 0;
            RollerCoaster.CurrentCoasterPart.speed = 1;
            snowBallCountforHelpWindow = 0;
            // This overrides the 0 set by ResetParams, so each ride starts from the second entry
            // of lstSnowPoints.
            CurrentSnowBallIndex = 1;
            currentJunctionPoint = 0;
            pressXActive = false;
            player.AssignParent(mainScene.Screen);
            fps.AssignParents(Engine.BackgroundScreen);
            mountain.AssignParent(mainScene.Screen);
            for (int j = 0; j < 3; j++)
            {
                sideMountains[j].AssignParent(mainScene.Screen);
            }
            fps.AssignParents(Engine.BackgroundScreen);

            RollerCoaster.camOffset = new Vector3(0f, 0.7f, 1.4f);
            RollerCoaster.camLookOffset = new Vector3(0, 0.4f, -3);
            
            // Reads the existing SunBurn avatar's renderer, so an avatar must already have been
            // added.
            if (player != null && player.PlayerAvatar != null && avatarObject.Renderer.IsDisposed)
                AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);

            player.PlayerAvatar.CurrentAnimationType = AnimationType.Idle;
            player.UpdatePlayerAvatarWorld();

            player.Reset();
            mainScene.Reset();

            foreach (TreeTrunk trunk in lstTrunks)
            {
                trunk.body.Position = trunk.firstPosition;
                trunk.body.EulerRotation = trunk.firstEulerRotation;
                trunk.body.Visible = true;
                trunk.sceneObject.Visibility = ObjectVisibility.RenderedAndCastShadow;
                trunk.isActive = false;
                trunk.isHited = false;
                trunk.isFixed = RandomVarClass.GetRandomInt(0, 11) < 7 ? false : true;
                trunk.speed = 0.005f;
            }

            snowBall.isActive = false;
            highestReached = false;
            transitionAlpha = 0.0f;
            endScreenInputDelay = 0.15f;
            
            steadySnowBall.isActive = false;
            

            // Gives the ride a vibration floor of 0.1 with a 0.3 second decay interval.
            leftVibrationLimit = worldScale;
            rightVibrationLimit = worldScale;
            vibrationTime = 0.3f;

            checkMessageTime.Reset();
            checkPaticleTime.Reset();
            checkVibrationTime.Reset();
            checkDeathTime.Reset();

            player.PlayerAvatar.loop = true;

            // Fog keeps the day skybox and turns on fog; Night switches to the night cube map and
            // turns off fog, exposure and bloom; any other theme uses the day cube without fog.
            if (gameEnvironmentTheme == EnvironmentTheme.Fog)
            {
                skybox.ChangeTextureCube(cubeTex);
                environment.FogEnabled = true;
                environment.ExposureAmount = 1;
            }
            else if (gameEnvironmentTheme == EnvironmentTheme.Night)
            {
                skybox.ChangeTextureCube(nightCubeTex);
                rig.LightGroups[0].Lights[0].Intensity = 0.2f;
                rig.LightGroups[0].Lights[1].Intensity = 0.2f;
                rig.LightGroups[0].Lights[2].Intensity = 0.2f;
                rig.LightGroups[0].Lights[3].Intensity = 0.2f;
                environment.FogEnabled = false;
                environment.ExposureAmount = 0;
                environment.BloomAmount = 0;
            }
            else
            {
                skybox.ChangeTextureCube(cubeTex);
                environment.FogEnabled = false;
                environment.ExposureAmount = 1;
            }
        }

        /// <summary>
        /// Zeroes the floors, interval and current motor values at the end of a ride;
        /// UpdateVibration runs only from UpDateMainScene, so nothing raises them again until
        /// ResetMainScene.
        /// </summary>
        void ResetVibrationConditions()
        {
            leftVibrationLimit = 0;
            rightVibrationLimit = 0;
            vibrationTime = 0;
            LeftVibration = 0;
            RightVibration = 0;
            Engine.GamePadDevice.SetVibration(0f, 0f);
        }

        #region [ Avatar Methods]
        public void AddAvatar(AvatarRenderer avatarRenderer, AvatarDescription avatarDescription)
        {
            // The previous avatar is removed first so only one is ever submitted to the avatar
            // manager.
            if (avatarObject != null) sceneInterface.AvatarManager.Remove(avatarObject);
            avatarObject = new Avatar(avatarRenderer, avatarDescription);
            avatarObject.ObjectVisibility = ObjectVisibility.RenderedAndCastShadow;
            sceneInterface.AvatarManager.Submit(avatarObject);
        }

        #endregion

        #endregion

        #region [ Drawing of the scene ]
        /// <summary>
        /// Draws in layers: the SunBurn 3D scene when a ride, intro or end screen is showing, then
        /// one sprite batch for video, loading screen, backgrounds, progress bar, fade, menus, help
        /// and trial text, then particles, and finally render states are set back for the next
        /// frame's 3D pass.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Until the splash finishes, only the components, including the splash itself, are
            // drawn.
            if (!SplashScreenGameComponent.DisplayComplete)
            {
                base.Draw(gameTime);
                return;
            }

            #region [ Begin drawing when window is deactive ]
            if (!IsActive)
            {
                Engine.GraphicsDevice.Clear(Color.DarkSlateGray);
                base.Draw(gameTime);
            }
            #endregion [ Begin drawing when window is deactive ]

            #region [ Drawing of the immersible game objects ]
            if (level1[1].Visible && Engine.StateOfGame == StateOfGame.Running && player != null && (gameState == GamePlayState.Run || gameState == GamePlayState.IntroScreen || gameState == GamePlayState.End)
                && player.PlayerAvatar != null && avatarObject != null)
            {
                #region [ Render the Scene ]

                if (player != null && player.PlayerAvatar != null && avatarObject.Renderer.IsDisposed)
                    AddAvatar(player.PlayerAvatar.avatarRenderer, player.PlayerAvatar.avatarDescription);

                sceneState.BeginFrameRendering(camera.ViewMatrix, camera.ProjectionMatrix, gameTime, environment);
                sceneInterface.BeginFrameRendering(sceneState);

                // The Fog theme draws no skybox and relies on the environment's fog.
                if (gameEnvironmentTheme == EnvironmentTheme.Day || gameEnvironmentTheme == EnvironmentTheme.Night) skybox.Draw();
                sceneInterface.RenderManager.Render();
                sceneInterface.EndFrameRendering();
                sceneState.EndFrameRendering();
            }

            #endregion [ Render the Scene ]
            #endregion
                        
            #region [ Draw textures and fonts to the main window ]
            Engine.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            #region [ Draw logo vidoe ]
            if (gameState == GamePlayState.FlashScreen)
            {
                if (videoPlayer.State == MediaState.Playing)
                {
                    Engine.SpriteBatch.Draw(videoPlayer.GetTexture(), rectangle, Color.White);
                }
            }
            #endregion

            #region [ Loading Window is displayed ]
            if (isLoadingContent)
            {
                Engine.SpriteBatch.Draw(backGroundTexture, rectangle, Color.White);
                Engine.SpriteBatch.DrawString(menuFont, threadMessage, loadingTextPos, Color.White);
                // The spinner is drawn rotated about pixel (128, 128) of its texture at 0.3 scale.
                Engine.SpriteBatch.Draw(loadingTex, new Vector2(725, 340), null, Color.WhiteSmoke, RotationAngle * 0.01f, new Vector2(128, 128), 0.3f, SpriteEffects.None, 0);
                RotationAngle += 5;
            }
            #endregion [ Loading Window is displayed ]

            #region [ Game Screen Backgrounds are drawn ]
            if (level1[1].Visible)
            {
                #region [ IntroScreen ]
                if (gameState == GamePlayState.IntroScreen)
                {
                    #region [ Other Items ]
                    textColorTimer += 0.05f;
                    if (textColorTimer >= 1.0f)
                    {
                        if (textColor == Color.Red)
                            textColor = Color.Yellow;
                        else
                            textColor = Color.Red;
                        textColorTimer = 0f;
                    }
                    if (MoveInX < 30)
                    {
                        MoveInX++;
                    }
                    else
                    {
                        MoveInX = 0;
                    }
                    if (gameEnvironmentTheme == EnvironmentTheme.Day)
                    {
                        Engine.SpriteBatch.Draw(introBackgroundTexDay, new Vector2(), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), Color.AliceBlue);
                    }
                    else if (gameEnvironmentTheme == EnvironmentTheme.Night)
                    {
                        Engine.SpriteBatch.Draw(introBackgroundTexNight, new Vector2(), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), Color.AliceBlue);
                    }
                    else if (gameEnvironmentTheme == EnvironmentTheme.Fog)
                    {
                        Engine.SpriteBatch.Draw(introBackgroundTexFog, new Vector2(), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), Color.AliceBlue);
                    }
                    // The title is tinted with textColor, which the timer above flips between red
                    // and yellow.
                    Engine.SpriteBatch.Draw(introTextTexture, new Vector2(687, 41), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), textColor, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                    Engine.SpriteBatch.Draw(ArrowTexture, new Vector2(850 + MoveInX, 400), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), Color.Green, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 1);
                    Engine.SpriteBatch.DrawString(screenFont, "", new Vector2(440, 180), Color.White);
                    #endregion [ Other Items ]

                    #region [ Draw animated Avatar]
                    player.PlayerAvatar.Draw();
                    #endregion
                }
                #endregion

                #region [ EndScreen ]

                else if (gameState == GamePlayState.End)
                {
                    textColorTimer += 0.05f;
                    if (textColorTimer >= 1.0f)
                    {
                        if (textColor == Color.Red)
                            textColor = Color.Yellow;
                        else
                            textColor = Color.Red;
                        textColorTimer = 0f;
                    }
                    if (gameEnvironmentTheme == EnvironmentTheme.Day)
                    {
                        Engine.SpriteBatch.Draw(introBackgroundTexDay, new Vector2(), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), Color.AliceBlue);
                    }
                    else if (gameEnvironmentTheme == EnvironmentTheme.Night)
                    {
                        Engine.SpriteBatch.Draw(introBackgroundTexNight, new Vector2(), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), Color.AliceBlue);
                    }
                    else if (gameEnvironmentTheme == EnvironmentTheme.Fog)
                    {
                        Engine.SpriteBatch.Draw(introBackgroundTexFog, new Vector2(), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), Color.AliceBlue);
                    }
                    Engine.SpriteBatch.Draw(introTextTexture, new Vector2(687, 41), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), textColor, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                    Engine.SpriteBatch.DrawString(screenFont, "", new Vector2(440, 180), Color.White);
                    buttonTexRect.X = 530;
                    buttonTexRect.Y = 620;
                    buttonTexRect.Width = 40;
                    buttonTexRect.Height = 40;
                    Engine.SpriteBatch.Draw(buttonTexture_A, buttonTexRect, Color.White);
                    Engine.SpriteBatch.DrawString(menuFont, "Try Again", new Vector2(580, 615), Color.Red);

                    buttonTexRect.X = 780;
                    buttonTexRect.Y = 620;
                    buttonTexRect.Width = 40;
                    buttonTexRect.Height = 40;
                    Engine.SpriteBatch.Draw(buttonTexture_B, buttonTexRect, Color.White);
                    Engine.SpriteBatch.DrawString(menuFont, "Back to Menu", new Vector2(830, 615), Color.Red);

                    #region [ Draw animated Avatar]
                    player.PlayerAvatar.Draw();

                    #endregion

                }
                #endregion

                #region [ Run State]
                else if (gameState == GamePlayState.Run)
                {
                    Engine.SpriteBatch.Draw(totalPath, totalPathRect, Color.White);
                    // Integer arithmetic: the track length is first divided by the bar's pixel
                    // width, then the index by that result. With 60000 points and a 1200-pixel
                    // bar, the divisor is 50 and index 30000 gives 600 pixels, half the bar. The
                    // track needs at least as many points as the bar has pixels, or the divisor
                    // becomes 0.
                    currentPathRect.Width = RollerCoaster.CurrentCoasterPart.index / (RollerCoaster.CurrentCoasterPart.extendedTrackPoints.Count / (Engine.SafeArea.Width - 80));

                    Engine.SpriteBatch.Draw(currentPath, currentPathRect, Color.Red);
                    Engine.SpriteBatch.Draw(flagtext, flagEndRect, Color.Green);
                }
                #endregion

                if (isDrawTrasitionTexture)
                {
                    // Full-screen overlay tinted with the fade color set in Update.
                    Engine.SpriteBatch.Draw(transitionTexture, new Vector2(), new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), bgcolor, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                }
            }
            #endregion [ Game Screen Backgrounds are drawn ]

            #region [ Draw main Menu ]
            // The menu is drawn over the ride as well when the level manager is in menu state, as
            // with the pause menu.
            if (!isLoadingContent && ((gameState == GamePlayState.Menu || gameState == GamePlayState.Run || gameState == GamePlayState.StartScreen || gameState == GamePlayState.IntroScreen) &&
                levelManager.levelManagerState == LevelManagerState.Menu))
            {
                levelManager.MenuSystem.Draw();
            }
            #endregion [ Draw main Menu ]

            #region [ Draw exit message at gamescreen ]
            if (LevelManager.confirmExit)
            {
                levelManager.Draw();
            }
            #endregion
            #region [ Draw GameScreens ]
            if (CurrentScene != null)
            {
                if (Engine.StateOfGame == StateOfGame.Running && gameState == GamePlayState.Run)
                {
                    // The player is drawn only while alive, so the dead avatar is not drawn during
                    // the fall.
                    if (player.health > 0) 
                        player.Draw();
                }
            }
            #endregion

            #region [ Draw Helpwindow ]
            if (helpWindow != null && Engine.StateOfGame == StateOfGame.Running && gameState == GamePlayState.Run && helpWindow.parent.Visible)
            {
                helpWindow.Draw();
            }
            #endregion [ Draw Helpwindow ]

            #region [ Draw message about trail version ]

            // The trial messages appear only on the open main menu and Theme screens.
            if (Guide.IsTrialMode && levelManager.MenuSystem.ActiveScreen == levelManager.MenuSystem.MenuScreens[0] && gameState == GamePlayState.Menu && levelManager.MenuSystem.ActiveScreen.windowState == WindowState.Open)
            {
                Engine.SpriteBatch.DrawString(menuFont, trailModeMsg, new Vector2(200, 500), Color.YellowGreen);
            }
            if (Guide.IsTrialMode && levelManager.MenuSystem.ActiveScreen == levelManager.MenuSystem.MenuScreens[11] && gameState == GamePlayState.Menu && levelManager.MenuSystem.ActiveScreen.windowState == WindowState.Open)
            {
                Engine.SpriteBatch.DrawString(menuFont, trailModeMsg1, new Vector2(200, 500), Color.YellowGreen);
            }
            #endregion [ Draw message about trail version ]
            Engine.SpriteBatch.End();
            #endregion [ Draw textures and fonts to the main window ]

            #region [ Drawing of the animated 3D miscellaneous stuffs ]

            #region [ Drawing Particles ]
            // Particles are drawn after the sprite batch ends so they go into the 3D view rather
            // than the 2D overlay.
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
            #endregion [ Drawing Particles ]

            #endregion [ Drawing of the animated 3D miscellaneous stuffs ]
            #region [ Drawing back to default setting to draw 3d objects of the next frame ]

            // The sprite batch and point-sprite particles change these render and sampler states;
            // they are reset so the next frame's 3D scene draws with depth testing on and blending
            // off.
            Engine.GraphicsDevice.RenderState.PointSpriteEnable = false;
            Engine.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            Engine.GraphicsDevice.RenderState.DepthBufferEnable = true;
            Engine.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            Engine.GraphicsDevice.RenderState.AlphaTestEnable = false;
            Engine.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            Engine.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            #endregion
            base.Draw(gameTime);
        }
        #endregion

    }
}
