/*
 * Tests the engine core through a minimal Game whose Update and Draw only forward to Engine, so
 * each Tick runs one engine frame. Each test builds screens and Probe components that register
 * with their parent screen and write to a shared log. It then steps frames and checks the log
 * order, input edges, boundary clamping, animation hand-off, content disposal and drawing. The
 * constructor clears the static screens and input queue, sets up the engine and adds a Camera
 * service. Dispose clears screens and input again, because xUnit creates a new instance for each
 * test while the engine state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ValdaLor;
using Xunit;

namespace ValdaLor.Tests
{
    /// <summary>
    /// The engine core as the games drive it: a game whose frame is Engine.Update and Engine.Draw,
    /// one frame per Tick.
    /// </summary>
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// Each frame is one Engine.Update followed by one Engine.Draw in the ThirdPass, the same
        /// order the games use.
        /// </summary>
        class EngineGame : Game
        {
            protected override void Update(GameTime gameTime)
            {
                Engine.Update(gameTime);
            }

            protected override void Draw(GameTime gameTime)
            {
                Engine.Draw(gameTime, ComponentOfType.ThirdPass);
            }
        }

        /// <summary>
        /// Writes "name update" and "name draw" to a shared log.
        /// </summary>
        class Probe : Component
        {
            /// <summary>
            /// The test owns this list and every Probe appends to it, so the order of its entries
            /// is the order in which the engine called the components.
            /// </summary>
            readonly List<string> log;

            public Probe(string name, GameScreen parent, List<string> log)
                : base(parent)
            {
                // The name starts each log entry, so the probes in a test use different names to
                // tell their calls apart.
                Name = name;
                this.log = log;
            }

            public override void Update()
            {
                log.Add(Name + " update");
            }

            public override void Draw()
            {
                log.Add(Name + " draw");
            }
        }

        /// <summary>
        /// Only the marker interface differs from Probe. The draw-order test expects such
        /// components to be drawn after all the others on their screen.
        /// </summary>
        class Probe2D : Probe, I2DComponent
        {
            public Probe2D(string name, GameScreen parent, List<string> log)
                : base(name, parent, log)
            {
            }
        }

        readonly EngineGame game = new EngineGame();
        readonly List<string> log = new List<string>();

        public CoreTests()
        {
            TerminalScreen.Output = TextWriter.Null;
            // Static input and screens can survive from an earlier test, so they are cleared
            // before the engine is set up.
            InputQueue.Reset();
            Engine.GameScreens.Clear();
            Engine.SetupEngine(new GraphicsDeviceManager(game));
            // The water test reads this camera back through GetService and turns it each frame.
            Engine.Services.AddService(typeof(Camera), new Camera(new Vector3(0, 0, 30), Vector3.Zero));
        }

        public void Dispose()
        {
            Engine.GameScreens.Clear();
            InputQueue.Reset();
        }

        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // One Tick runs one EngineGame.Update and one EngineGame.Draw.
                game.Tick();
            }
        }

        [Fact]
        public void TopmostBlockingScreenStopsTheScreensBelowUnlessTheyOverride()
        {
            GameScreen below = new GameScreen("below");
            GameScreen overriding = new GameScreen("overriding");
            // The three Override flags let this screen keep updating, drawing and taking input
            // under a blocking screen.
            overriding.OverrideUpdateBlocked = true;
            overriding.OverrideDrawBlocked = true;
            overriding.OverrideInputBlocked = true;
            GameScreen blocking = new GameScreen("blocking");
            blocking.BlocksUpdate = true;
            blocking.BlocksDraw = true;
            blocking.BlocksInput = true;
            new Probe("below", below, log);
            new Probe("overriding", overriding, log);
            new Probe("blocking", blocking, log);

            // Screens are created bottom to top, so blocking is topmost.
            Frames(1);

            // below never appears in the log, while overriding runs under the blocking screen. All
            // updates come before any draw.
            Assert.Equal(new[] { "overriding update", "blocking update", "overriding draw", "blocking draw" }, log);
            // Input follows the same rule as update and draw.
            Assert.False(below.IsInputAllowed);
            Assert.True(overriding.IsInputAllowed);
            Assert.True(blocking.IsInputAllowed);
        }

        [Fact]
        public void ScreenUpdatesInitializedAndDrawsVisibleComponentsWith2DLast()
        {
            GameScreen screen = new GameScreen("screen");
            new Probe2D("hud", screen, log);
            new Probe("model", screen, log);
            new Probe("hidden", screen, log).Visible = false;
            new Probe("off", screen, log).Initialized = false;
            GameScreen hiddenScreen = new GameScreen("hidden screen");
            hiddenScreen.Visible = false;
            new Probe("unseen", hiddenScreen, log);

            // The expected log is traced next: "off" is not initialized, so it never appears.
            // "hidden" and the component on the invisible screen are updated but not drawn. The 2D
            // "hud" is updated first, in the order it was added, but drawn last.
            Frames(1);

            Assert.Equal(new[] { "hud update", "model update", "hidden update", "unseen update", "model draw", "hud draw" }, log);
        }

        [Fact]
        public void DisposingAScreenDisposesOnlyDisposableComponents()
        {
            GameScreen screen = new GameScreen("level");
            Probe kept = new Probe("kept", screen, log);
            // Only the component marked as not disposable must stay in the screen's list after
            // Dispose.
            kept.IsDisposable = false;
            new Probe("dropped", screen, log);

            screen.Dispose();

            Assert.Equal(new Component[] { kept }, screen.components);
        }

        [Fact]
        public void KeyIsReleasedOnTheFirstPollAfterItGoesUp()
        {
            KeyboardDevice keyboard = new KeyboardDevice();
            // Enter is held down for two frames.
            Keyboard.Press(Keys.Enter, 2);

            Frames(1);
            // The key is down in the first frame, and no release edge exists yet.
            Assert.True(keyboard.IsKeyDown(Keys.Enter));
            Assert.False(keyboard.WasKeyReleased(Keys.Enter));
            Frames(2);
            Assert.False(keyboard.IsKeyDown(Keys.Enter));
            // After two more frames the key is up, and the first poll after it went up reports the
            // release.
            Assert.True(keyboard.WasKeyReleased(Keys.Enter));
            Frames(1);
            // The release edge lasts for one poll only.
            Assert.False(keyboard.WasKeyReleased(Keys.Enter));
        }

        [Fact]
        public void ThumbstickEdgesSurviveASecondUpdateInTheSameFrame()
        {
            GamepadDevice pad = new GamepadDevice(PlayerIndex.One);
            GamePad.Press(Buttons.LeftThumbstickUp, 1);

            Frames(1);
            // 001 updates the pad by hand while paused, in the frame the engine updates it too.
            pad.Update();
            // The second Update in the same frame must not erase the press edge the engine's
            // update recorded.
            Assert.True(pad.IsConnected);
            Assert.True(pad.IsButtonDown(Buttons.LeftThumbstickUp));
            Assert.True(pad.WasButtonPressed(Buttons.LeftThumbstickUp));
            Frames(1);
            pad.Update();
            // The release edge also survives an extra Update in the frame where the stick comes
            // back.
            Assert.True(pad.WasButtonReleased(Buttons.LeftThumbstickUp));
        }

        [Fact]
        public void UpdateClampsPositionToTheBoundaryAndTellsTheSide()
        {
            Model model = Engine.Content.Load<Model>("Content/Models/chair_v001");
            GameObject chair = new GameObject(ref model, Vector3.Zero, BoundingBoxTypes.SphereBox, Engine.BackgroundScreen);
            // Boundary cube from -10 to 10 on every axis.
            chair.SetBoundaryPoints(new Vector3(-10, -10, -10), new Vector3(10, 10, 10));

            chair.Position = new Vector3(15, 0, 0);
            // Setting Position does not clamp; clamping waits for the next update.
            Assert.Equal(new Vector3(15, 0, 0), chair.Position);
            Frames(1);
            // After one frame x = 15 is clamped to 10, and the side reported is Right.
            Assert.Equal(new Vector3(10, 0, 0), chair.Position);
            Assert.Equal(BoundaryTypes.Right, chair.BoundryType);
            chair.Position = Vector3.Zero;
            Frames(1);
            // Back inside the cube, the reported side returns to None.
            Assert.Equal(BoundaryTypes.None, chair.BoundryType);
        }

        [Fact]
        public void ClipPlayedOnceGivesWayToTheNextClip()
        {
            Model model = Engine.Content.Load<Model>("Content/Player/cavetroll");
            Effect skin = Engine.Content.Load<Effect>("Content/Player/skinFX");
            GameScreen scene = new GameScreen("Scene1");
            AnimationGameObject troll = new AnimationGameObject(game, ref model, ref skin, Vector3.Zero, "Player/cavetroll", BoundingBoxTypes.BoundingBox, scene);
            troll.playAnimationInLoops("walk");
            // Setting a looping clip alone does not count as playing.
            Assert.False(troll.IsPlaying);

            troll.PlayAnimation("attack", "idle0");
            // attack is played once and is then followed by idle0. After 30 frames attack is still
            // playing.
            Frames(30);
            Assert.True(troll.IsPlaying);
            Assert.Equal("attack", troll.Action);
            Frames(91);
            // By frame 121 attack has ended and idle0 has become the action.
            Assert.False(troll.IsPlaying);
            Assert.Equal("idle0", troll.Action);
        }

        [Fact]
        public void ServicesGiveNullForATypeNeverAdded()
        {
            // This class registers only a Camera, so both lookups return null rather than
            // throwing.
            Assert.Null(Engine.Services.GetService(typeof(KeyboardDevice)));
            Assert.Null(Engine.Services.GetService<FontManager>());
        }

        [Fact]
        public void ContentDisposesWhatItLoadedOnUnloadAndOnDispose()
        {
            Texture2D first = Engine.Content.Load<Texture2D>("Content/page");
            Engine.Content.Unload();
            // Unload disposes what was loaded. The second load then gives a new texture, which
            // Dispose also disposes.
            Assert.True(first.IsDisposed);
            Texture2D second = Engine.Content.Load<Texture2D>("Content/page");
            Engine.Content.Dispose();
            Assert.True(second.IsDisposed);
        }

        [Fact]
        public void SphereDrawnAgainReleasesTheBuffersOfTheDrawBefore()
        {
            DrawBoundingBoxes.DrawBoundingSphere(new BoundingSphere(Vector3.Zero, 2));
            IndexBuffer first = Engine.GraphicsDevice.Indices;
            DrawBoundingBoxes.DrawBoundingSphere(new BoundingSphere(Vector3.Zero, 2));
            // The second draw disposes the index buffer of the first draw and leaves its own
            // buffer set on the device.
            Assert.True(first.IsDisposed);
            Assert.False(Engine.GraphicsDevice.Indices.IsDisposed);
        }

        [Fact]
        public void WaterReflectionStaysUprightWhicheverWayTheCameraLooks()
        {
            Camera camera = Engine.Services.GetService<Camera>();
            WaterClass water = new WaterClass(new GameScreen("lake"));
            FieldInfo reflection = typeof(WaterClass).GetField("reflectionViewMatrix", BindingFlags.NonPublic | BindingFlags.Instance);
            // The camera is turned to look along +x and then along +z, with one frame after each
            // turn.
            foreach (Vector3 direction in new[] { Vector3.Right, new Vector3(0, 0, 1) })
            {
                camera.LookAt = camera.Position + direction;
                Frames(1);
                // The reflection camera's up axis is the world's up.
                Assert.Equal(1, ((Matrix)reflection.GetValue(water)).M22, 3);
            }
        }
    }
}
