/*
 * Holds the game's global graphics objects, services, settings and screen stack, and runs the
 * per-frame update and draw over the screens. SetupEngine must run before GraphicsDevice,
 * SpriteBatch, Services or Content are used. It fixes a 1280x720 back buffer, creates the shared
 * batch, services and content, and installs an unblockable background screen. Update and Draw
 * filter GameScreens alike: the highest-index screen that blocks update, input or drawing removes
 * every screen below it unless that screen sets the matching override flag.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Reflection;

namespace ValdaLor
{
    public static class Engine
    {
        private static GraphicsDevice graphicsDevice;
        public static GamepadDevice GamePadDevice;
        public static GamepadDevice Player1;
        public static GamepadDevice Player2;
        public static KeyboardDevice KeyBoardDevice;
        private static SpriteBatch spriteBatch;
        private static Rectangle safeArea;
        private static Rectangle displayArea;
        public static Sound GameSound;
        private static GameTime engineGameTime;
        private static bool isInitialized;
        private static bool loggerEnabled;
        private static bool drawingSpriteVisible;
        private static bool hudEnabled;
        private static YServiceContainer services;
        private static YContentManager content;
        private static GameScreen backgroundScreen;
        private static GameScreen defaultScreen;
        /// <summary>
        /// Screen stack. Index order is update and draw order, and for blocking a higher index sits
        /// above lower ones.
        /// </summary>
        private static GameScreenCollection gameScreens = new GameScreenCollection();

        private static TriggerStates triggerState = TriggerStates.None;
        private static TriggerJob triggerJob = TriggerJob.Off;
        private static StateOfGame stateOfGame = StateOfGame.None;

        private static FpsCounter _fpsCounter;
        /// <summary>
        /// Default turn speed; changes go through TurnSpeed so that listeners hear of them.
        /// </summary>
        private static float turnSpeed = 0.02f;
        public static event EventHandler TurnSpeedChanged;

        public static bool HintEnabled = true;
        public static bool InvertY = false;
        public static bool VibrationOn = true;
        public static float Vibration = 0.2f;
        public static bool LockGamePaddevice = false;
        public static bool IsPaused = false;
        public static bool IsMutiPlayerOn = false;

        /// <summary>
        /// The setter always raises TurnSpeedChanged with a null sender, even when the value is
        /// unchanged.
        /// </summary>
        public static float TurnSpeed
        {
            get { return turnSpeed; }
            set
            {
                turnSpeed = value;
                if (TurnSpeedChanged != null)
                {
                    TurnSpeedChanged(null, new EventArgs());
                }
            }
        }
        public static FpsCounter FpsCounter
        {
            get { return _fpsCounter; }
        }


        private static GameWindow gameWindow;

        public static GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
            set { graphicsDevice = value; }
        }
        public static Rectangle SafeArea
        {
            get { return safeArea; }
            set { safeArea = value; }
        }
        public static Rectangle DiaplayArea
        {
            get { return displayArea; }
            set { displayArea = value; }
        }

        public static SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
            set { spriteBatch = value; }
        }

        public static GameScreenCollection GameScreens
        {
            get { return gameScreens; }
        }

        /// <summary>
        /// The GameTime last passed to Update or Draw; unset until the first frame.
        /// </summary>
        public static GameTime GameTime
        {
            get
            {
                return engineGameTime;
            }
        }

        public static bool IsInitialized
        {
            get
            {
                return isInitialized;
            }
            set
            {
                isInitialized = value;
            }
        }
        public static bool LoggerEnabled
        {
            get
            {
                return loggerEnabled;
            }
            set
            {
                loggerEnabled = value;
            }
        }
        public static bool DrawingSpriteVisible
        {
            get
            {
                return drawingSpriteVisible;
            }
            set
            {
                drawingSpriteVisible = value;
            }
        }

        public static bool HUDEnabled
        {
            get
            {
                return hudEnabled;
            }
            set
            {
                hudEnabled = value;
            }
        }

        public static YServiceContainer Services
        {
            get
            {
                return services;
            }
            set
            {
                services = value;
            }
        }

        public static YContentManager Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        public static GameScreen BackgroundScreen
        {
            get
            {
                return backgroundScreen;
            }
            set
            {
                backgroundScreen = value;
            }
        }

        public static GameScreen DefaultScreen
        {
            get
            {
                return defaultScreen;
            }
            set
            {
                defaultScreen = value;
            }
        }

        public static TriggerStates TriggerState
        {
            get
            {
                return triggerState;
            }
            set
            {
                triggerState = value;
            }
        }

        public static TriggerJob TriggerJob
        {
            get
            {
                return triggerJob;
            }
            set
            {
                triggerJob = value;
            }
        }

        /// <summary>
        /// Setting Paused calls EventManager.GuideOn every time, even if the state was already
        /// Paused; other values are only stored.
        /// </summary>
        public static StateOfGame StateOfGame
        {
            get { return stateOfGame; }
            set
            {
                stateOfGame = value;
                if (value == StateOfGame.Paused)
                {
                    EventManager.GuideOn();
                }
            }
        }

        /// <summary>
        /// Version of the running assembly in major.minor.build.revision form, read on each access.
        /// </summary>
        public static string Version
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString(); 
            }
        }

        /// <summary>
        /// The service passed in must be a GraphicsDeviceManager, because the cast result is used
        /// without a null check.
        /// </summary>
        public static void SetupEngine(IGraphicsDeviceService GraphicsDeviceService)
        {
            Engine.graphicsDevice = GraphicsDeviceService.GraphicsDevice;
            graphicsDeviceManager = GraphicsDeviceService as GraphicsDeviceManager;
            //1280X720( 720p) Native Res found in xbox360, please change resolution
            //with the files inside the engine
            graphicsDeviceManager.PreferredBackBufferWidth = 1280;
            graphicsDeviceManager.PreferredBackBufferHeight = 720;
            graphicsDeviceManager.ApplyChanges();

            // One batch shared by the engine and by components that draw through
            // Engine.SpriteBatch.
            spriteBatch = new SpriteBatch(GraphicsDeviceService.GraphicsDevice);
            isInitialized = true;
            // The content manager below is built over this container, which already holds the
            // graphics device service.
            services = new YServiceContainer();
            services.AddService(typeof(IGraphicsDeviceService), GraphicsDeviceService); 
            content = new YContentManager(services);

            // The background screen sets all three override flags, so a blocking screen above it
            // never removes it from update, input or draw. It also starts as DefaultScreen.
            backgroundScreen = new GameScreen("Engine.BackgroundScreen");
            backgroundScreen.OverrideUpdateBlocked = true;
            backgroundScreen.OverrideDrawBlocked = true;
            backgroundScreen.OverrideInputBlocked = true;

            defaultScreen = backgroundScreen;

            // TitleSafeArea is recentred in the viewport: a 1152x648 safe area on a 1280x720
            // viewport gives X = 64 and Y = 36.
            safeArea = GraphicsDevice.Viewport.TitleSafeArea;
            safeArea.Y = (GraphicsDevice.Viewport.Height - safeArea.Height) / 2;
            safeArea.X = (GraphicsDevice.Viewport.Width - safeArea.Width) / 2;
            EventManager.SetUp();
        }

        /// <summary>
        /// Reused across frames: cleared and refilled on every Update and Draw.
        /// </summary>
        private static List<GameScreen> updating = new List<GameScreen>();
        private static List<GameScreen> drawing = new List<GameScreen>();
        private static GraphicsDeviceManager graphicsDeviceManager;

        public static bool showMarketPlace = false;

        /// <summary>
        /// Updates each initialized screen left after update blocking. It then sets each screen's
        /// IsInputAllowed from a separate input-blocking pass.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            engineGameTime = gameTime;//Setting Engine gameTime to the received GameTime
            // Walking a copy means a screen that changes GameScreens during its Update does not
            // alter the list walked in this frame.
            updating.Clear();
            int count = gameScreens.Count;
            for (int i = 0; i < count; i++)
                updating.Add(gameScreens[i]);
            count = gameScreens.Count;
            // Only the highest-index screen with BlocksUpdate counts, because of the break.
            // Example: in [background, menu, popup] with popup blocking, menu is removed but
            // background stays, since its OverrideUpdateBlocked is set.
            for (int i = count - 1; i >= 0; i--)
            {
                if (gameScreens[i].BlocksUpdate)
                {
                    if (i > 0)
                    {
                        for (int j = i - 1; j >= 0; j--)
                        {
                            if (!gameScreens[j].OverrideUpdateBlocked)
                            {
                                updating.Remove(gameScreens[j]);//Remove draw and update order for triggers that should be set to false - based on the assigned BOOL in GameScreen per instance of a GameScreen and it's subsequent children.
                            }
                        }
                    }
                    break;
                }
            }
            // Screens not yet Initialized stay in the list but are skipped.
            int updatingCount = updating.Count;
            for (int i = 0; i < updatingCount; i++)
            {
                if (updating[i].Initialized)//Only when triggers are initialized.
                {
                    updating[i].Update();
                }
            }
            // The same filtering again, this time with BlocksInput and OverrideInputBlocked.
            updating.Clear();
            count = gameScreens.Count;
            for (int i = 0; i < count; i++)
                updating.Add(gameScreens[i]);
            count = gameScreens.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                if (gameScreens[i].BlocksInput)
                {
                    if (i > 0)
                    {
                        for (int j = i - 1; j >= 0; j--)
                        {
                            if (!gameScreens[j].OverrideInputBlocked)
                            {
                                updating.Remove(gameScreens[j]);//Remove draw and update order for triggers that should be set to false - based on the assigned BOOL in GameScreen per instance of a GameScreen and it's subsequent children.
                            }
                        }
                    }
                    break;
                }
            }
            // Input is allowed only to screens that survived the input pass and do not have
            // InputDisabled. This runs after this frame's updates.
            count = gameScreens.Count;
            for (int i = 0; i < count; i++)
            {
                if (!gameScreens[i].InputDisabled)//Only when triggers are set to accept input.
                {
                    gameScreens[i].IsInputAllowed = updating.Contains(gameScreens[i]);
                }
                else
                {
                    gameScreens[i].IsInputAllowed = false;
                }
            }
        }

        /// <summary>
        /// Draws each visible, initialized screen left after draw blocking, in index order, inside
        /// a single Begin and End of the shared batch. RenderType is passed on to each screen.
        /// </summary>
        public static void Draw(GameTime gameTime,ComponentOfType RenderType)
        {
            engineGameTime = gameTime;//Setting Engine gameTime to the received GameTime
            drawing.Clear();
            // Clears colour to black, depth to 1 and stencil to 0 before any screen draws.
            GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);
            // Immediate mode sends each sprite as it is drawn, so screen order is drawing order.
            // SaveStateMode.None means the batch does not restore the states it changed.
            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

            int count = gameScreens.Count;
            // Hidden screens are left out before blocking. A hidden screen that sets BlocksDraw
            // still hides those below it, because the block scan walks GameScreens, not this list.
            for (int i = 0; i < count; i++)
            {
                if (gameScreens[i].Visible)
                    drawing.Add(gameScreens[i]);
            }
            count = gameScreens.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                if (gameScreens[i].BlocksDraw)
                {
                    if (i > 0)
                    {
                        for (int j = i - 1; j >= 0; j--)
                        {
                            if (!gameScreens[j].OverrideDrawBlocked)
                            {
                                drawing.Remove(gameScreens[j]);//Remove draw and update order for triggers that should be set to false - based on the assigned BOOL in GameScreen per instance of a GameScreen and it's subsequent children.
                            }
                        }
                    }
                    break;
                }
            }
            int drawingCount = drawing.Count;
            for (int i = 0; i < drawingCount; i++)
            {
                if (drawing[i].Initialized)//Only when triggers are initialized.
                {
                    drawing[i].Draw(RenderType);
                }
            }
            SpriteBatch.End();


            #region AlphaBlending, Sampler and Culling Corrections
            // Sets back the states the sprite batch left changed. Drawing after this starts with
            // depth testing and writes on, point sprites, blending and alpha test off, and
            // wrapping texture addressing.
            GraphicsDevice.RenderState.PointSpriteEnable = false;
            GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            GraphicsDevice.RenderState.DepthBufferEnable = true;
            GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GraphicsDevice.RenderState.AlphaTestEnable = false;
            GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;

            GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            #endregion
        }
    }

}
