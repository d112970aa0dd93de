/*
 * Tests library features that no game calls, through a Game whose frame is Engine.Update, then
 * Engine.Draw, then the drawn callback, so a test can run its own per-frame step after the engine
 * has drawn. The constructor first runs Dispose to clear static state left by earlier tests. It
 * then sets up the engine with camera, keyboard and font services and creates the "level" screen
 * the tests add objects to. Each test steps whole frames with Tick and checks positions with Near,
 * TerminalScreen lines, trigger states or private fields read by reflection.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ValdaLor;
using Xunit;

namespace ValdaLor.Tests
{
    /// <summary>
    /// The library's features that no game calls, called as a game would: one frame per Tick,
    /// the frame being Engine.Update and Engine.Draw (then what the caller draws itself).
    /// </summary>
    public class FeatureTests : IDisposable
    {
        class FeatureGame : Game
        {
            /// <summary>
            /// Starts as an empty delegate so Draw can always call it; a test assigns its own
            /// per-frame step.
            /// </summary>
            internal Action drawn = delegate { };

            protected override void Update(GameTime gameTime)
            {
                Engine.Update(gameTime);
            }

            protected override void Draw(GameTime gameTime)
            {
                Engine.Draw(gameTime, ComponentOfType.ThirdPass);
                drawn();
            }
        }

        readonly FeatureGame game = new FeatureGame();
        readonly GameScreen screen;

        public FeatureTests()
        {
            TerminalScreen.Output = TextWriter.Null;
            // Clears the shared state other tests may have left.
            Dispose();
            // The engine is set up only after the cleanup, so the services below are added to a
            // fresh setup.
            Engine.SetupEngine(new GraphicsDeviceManager(game));
            Engine.Services.AddService(typeof(Camera), new Camera(new Vector3(0, 0, 30), Vector3.Zero));
            Engine.Services.AddService(typeof(KeyboardDevice), new KeyboardDevice());
            SpriteFont font = Engine.Content.Load<SpriteFont>("Fonts/Default");
            // The FontManager is built from the default font loaded on the line above.
            Engine.Services.AddService(typeof(FontManager), new FontManager(ref font));
            // Tests hang their objects on this screen unless they build their own.
            screen = new GameScreen("level");
        }

        public void Dispose()
        {
            Engine.GameScreens.Clear();
            InputQueue.Reset();
            Engine.TriggerState = TriggerStates.None;
            Engine.TriggerJob = TriggerJob.Off;
            // Also resets flags and the terrain that the tests here set: the debug-sprite flag,
            // Util.TimeFlagStart, and Utilities.TerrainInfo, which the chase test assigns.
            Engine.DrawingSpriteVisible = false;
            Util.TimeFlagStart = false;
            Utilities.TerrainInfo = null;
        }

        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                game.Tick();
            }
        }

        static GameObject Ball(Vector3 position, GameScreen parent)
        {
            Model model = Engine.Content.Load<Model>("Content/ball");
            GameObject ball = new GameObject(ref model, position, BoundingBoxTypes.None, parent);
            // With BoundingBoxTypes.None the box size is set by hand to 2 on each axis.
            ball.BoundingBoxSize = new Vector3(2, 2, 2);
            return ball;
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // The failure message shows both vectors; 0.01 is the allowed distance.
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " expected, was " + actual);
        }

        [Fact]
        public void AgentParksItsObjectAndBringsItBackWithItsCirclingRestarted()
        {
            GameObject ball = Ball(new Vector3(5, 0, 0), screen);
            BasicSelfMovement circling = new BasicSelfMovement(ball);
            circling.CirclingPoint = new Vector3(5, 0, 0);
            circling.CirclingSpeed = 0.1f;
            circling.CirclingOn = true;
            // The ball circles for five frames before the Agent takes it.
            Frames(5);
            Vector3 outPosition = new Vector3(100, 0, 0);
            Agent agent = new Agent(ball, ref outPosition);
            // Building the Agent moves the ball to the parking position at once.
            Assert.Equal(outPosition, ball.Position);

            agent.Update();
            Frames(1);
            // One frame after agent.Update the ball is one 0.1 step along a radius-5 circle, about
            // (4.975, 0, 0.499). So the angle from the five earlier frames was not kept.
            Near(new Vector3(5 * (float)Math.Cos(0.1), 0, 5 * (float)Math.Sin(0.1)), ball.Position);
            screen.Visible = false;
            // Once the screen is hidden, Update parks the ball again and marks it not alive.
            agent.Update();
            Assert.Equal(outPosition, ball.Position);
            Assert.False(ball.Alive);
        }

        [Fact]
        public void ChaserClosesInEvaderBacksOffAndWalkerKeepsToTheTerrain()
        {
            // A ramp: each column's red value is ten times its x, so the height is x.
            Texture2D map = new Texture2D(Engine.GraphicsDevice, 16, 8);
            // Pixel i gets red (i % 16) * 10, so each column's red is ten times its x. The largest
            // value, 150, still fits in a byte.
            map.SetData(Enumerable.Range(0, 16 * 8).Select(i => new Color((byte)(i % 16 * 10), 0, 0)).ToArray());
            Utilities.TerrainInfo = new Terrain(map, map, screen);
            // Sampled at x = 0, 3 and 15 with z = -5, the heights round to 0, 3 and 15 at three
            // decimals.
            Assert.Equal(new[] { 0f, 3f, 15f }, new[] { 0, 3, 15 }.Select(x => (float)Math.Round(Utilities.TerrainInfo.GetHeightAt(x, -5), 3)));
            GameObject target = Ball(new Vector3(10, 0, 0), screen);
            GameObject chaser = Ball(Vector3.Zero, screen);
            GameObject evader = Ball(new Vector3(10, 0, -3), screen);
            GameObject walker = Ball(new Vector3(3, 7, -3), screen);
            walker.MoveOnTerrain = true;
            // A first argument of 1 makes each mover advance one unit in the first frame, as the
            // Near checks below show.
            new BasicFreeMovement(chaser, target, BehaviourState.Chasing).SetParameters(1, 0.1f, BoundaryConditionState.None);
            new BasicFreeMovement(evader, target, BehaviourState.Evade).SetParameters(1, MathHelper.Pi, BoundaryConditionState.None);
            new BasicFreeMovement(walker, target, BehaviourState.Chasing).SetParameters(1, 0.1f, BoundaryConditionState.None);
            // With no target the chaser heads for its last chase point, the origin at first.
            GameObject homing = Ball(new Vector3(0, 0, 5), screen);
            new BasicFreeMovement(homing, BehaviourState.Chasing).SetParameters(1, 0.1f, BoundaryConditionState.None);

            Frames(1);
            // The chaser goes from the origin one unit toward the target at (10,0,0), which gives
            // (1,0,0).
            Near(new Vector3(1, 0, 0), chaser.Position);
            // With no target, homing goes from (0,0,5) one unit toward the origin, which gives
            // (0,0,4).
            Near(new Vector3(0, 0, 4), homing.Position);
            // The evader at (10,0,-3) moves one unit straight away from the target, which gives
            // (10,0,-4).
            Near(new Vector3(10, 0, -4), evader.Position);
            // Snapped to the ramp each frame, the walker climbs as it closes in.
            float height = walker.Position.Y;
            Frames(4);
            // Over four more frames the walker's height must rise by more than 1 as it moves up
            // the ramp.
            Assert.True(walker.Position.Y > height + 1);
        }

        [Fact]
        public void FiredShotLeavesAlongTheLaunchersYawUntilItsBoundaryKillsIt()
        {
            GameObject launcher = Ball(Vector3.Zero, screen);
            // The launcher's yaw is a quarter turn.
            launcher.EulerRotation = new Vector3(0, MathHelper.Pi / 2, 0);
            GameObject shot = Ball(new Vector3(1, 0, 0), screen);
            shot.SetBoundaryPoints(new Vector3(-5, -5, -5), new Vector3(5, 5, 5));
            BasicFreeMovement flight = new BasicFreeMovement(shot, launcher, BehaviourState.FireAway);
            flight.SetParameters(2, 0, BoundaryConditionState.Death);
            Frames(2);
            // Before Fire the shot stays where it is for two frames.
            Assert.Equal(new Vector3(1, 0, 0), shot.Position);

            flight.Fire();
            Frames(1);
            // Fire starts the shot at the launcher's position, not its own (1,0,0). One frame at
            // speed 2 along the yaw then gives (0,0,-2).
            Near(new Vector3(0, 0, -2), shot.Position);
            Frames(3);
            // At 2 units a frame, z reaches -6 on the third frame, past the boundary at -5, and
            // the Death condition hides the shot.
            Assert.False(shot.Visible);
        }

        [Fact]
        public void SelfMovementWalksItsPathPointByPointAndEnds()
        {
            GameObject ball = Ball(Vector3.Zero, screen);
            BasicSelfMovement path = new BasicSelfMovement(ball, SelfMovementTypes.MoveInPath);
            // One unit per frame along the path.
            path.MoveOutIncrement = 1;
            path.SetMoveInPositions(new Vector3(2, 0, 0), new Vector3(2, 0, 2));
            // The path is reset so the walk starts from the first point.
            path.MoveInPathReset();

            Frames(4);
            // After four frames the ball has passed (2,0,0) and is halfway to (2,0,2), and the
            // path is still active.
            Near(new Vector3(2, 0, 1), ball.Position);
            Assert.True(path.MoveInPathActive);
            Frames(2);
            Assert.Equal(new Vector3(2, 0, 2), ball.Position);
            // Reaching the last point sets the ball on it exactly and ends the path.
            Assert.False(path.MoveInPathActive);
        }

        [Fact]
        public void CameraScriptMovesOutThenCirclesHalfATurnAndEnds()
        {
            Camera camera = new Camera(new Vector3(0, 0, 30), Vector3.Zero);
            CameraScripting1 script = new CameraScripting1(camera);
            // Script steps run in the order given: move out, then circle.
            script.AddScriptingTypes(SelfCameraMovementTypes.Moveout, SelfCameraMovementTypes.Circling);
            script.AddParametersForMoveOut(new Vector3(0, 0, 20), 1);
            script.AddParametersForCircling(Vector3.Zero, new Vector3(0, 0, 20), 0.1f, false, true);
            script.SetScriptingActive();
            // The script is advanced from the draw callback, once per frame after Engine.Draw.
            game.drawn = script.UpdateCameraScripting;

            Frames(10);
            // After ten frames the camera has moved from z 30 to z 20 and the script has switched
            // to circling.
            Assert.Equal(new Vector3(0, 0, 20), camera.Position);
            Assert.Equal(SelfCameraMovementTypes.Circling, script.CurrentScriptingStructure.currentScriptingType);
            Frames(40);
            Assert.False(script.ScriptingActive);
            // The circling ends after half a turn about the origin from (0,0,20), which leaves x
            // between -20 and -19.9.
            Assert.InRange(camera.Position.X, -20f, -19.9f);
        }

        [Fact]
        public void FollowCameraTrailsItsObjectAndHoldsAtACollisionTarget()
        {
            GameObject car = Ball(Vector3.Zero, screen);
            FPSCamera camera = new FPSCamera(screen);
            camera.AssignCameraTo(car);
            Frames(2);
            // The camera sits 50 behind the car and 3 above it, looking 15 ahead along x.
            Assert.Equal(new Vector3(-50, 3, 0), camera.Position);
            Assert.Equal(new Vector3(15, 3, 0), camera.LookAt);

            // The collision target is placed exactly where the camera sits.
            camera.AddCollisionTargets(Ball(new Vector3(-50, 3, 0), screen));
            car.Position = new Vector3(20, 0, 0);
            Frames(1);
            // When the car moves to x 20, the camera holds at the target instead of following to x
            // -30.
            Assert.Equal(new Vector3(-50, 3, 0), camera.Position);
        }

        [Fact]
        public void MouseGivesItsMoveFromTheCentreAndRaisesItsButtonEvents()
        {
            MouseDevice mouse = new MouseDevice();
            string events = "";
            mouse.ButtonPressed += (sender, e) => events += "pressed " + e.Object + ";";
            mouse.ButtonHeld += (sender, e) => events += "held " + e.Object + ";";
            mouse.ButtonReleased += (sender, e) => events += "released " + e.Object + ";";
            Mouse.SetPosition(700, 400);
            // The right button is held for two frames.
            Mouse.Press("Right", 2);
            Frames(1);
            // The cursor is 60 and 40 from (640, 360), which gives a Delta of (60, 40). Afterward
            // the cursor is put back at x 640.
            Assert.Equal(new Vector2(60, 40), mouse.Delta);
            Assert.Equal(640, Mouse.GetState().X);
            Frames(2);
            Assert.Equal(Vector2.Zero, mouse.Delta);
            // Pressed, held and released are each raised once, in that order.
            Assert.Equal("pressed Right;held Right;released Right;", events);

            // Without centring, Position follows the cursor.
            mouse.ResetMouseAfterUpdate = false;
            Mouse.SetPosition(100, 50);
            Frames(1);
            // Without recentring, the position reported is the cursor's own.
            Assert.Equal(new Vector2(100, 50), mouse.Position);
        }

        [Fact]
        public void PickingPicksTheObjectUnderTheCursorWhenAClickEnds()
        {
            GameObject ball = Ball(Vector3.Zero, screen);
            Picking picking = new Picking(game, screen);
            // The cursor is at (640, 360), the point the test treats as the centre, over the ball
            // at the origin.
            Mouse.SetPosition(640, 360);
            Mouse.Press("Left", 1);
            Frames(1);
            // Nothing is picked during the press frame. The pick appears the frame after the click
            // ends.
            Assert.Null(picking.GetSelectedObject());
            Frames(1);
            Assert.Same(ball, picking.GetSelectedObject());
            Mouse.SetPosition(100, 100);
            Mouse.Press("Left", 1);
            Frames(1);
            picking.GetSelectedObject();
            Frames(1);
            // A click over empty space clears the earlier pick.
            Assert.Null(picking.GetSelectedObject());

            // A ball nearer the camera, later in the list, hides the first one and is picked.
            GameObject nearer = Ball(new Vector3(0, 0, 10), screen);
            Mouse.SetPosition(640, 360);
            Mouse.Press("Left", 1);
            Frames(1);
            picking.GetSelectedObject();
            Frames(1);
            Assert.Same(nearer, picking.GetSelectedObject());
        }

        [Fact]
        public void DialogWrapsItsMessageInItsBoxAndHidesAfterItsSeconds()
        {
            // The ninety frames run before the dialog exists.
            Frames(90);
            Texture2D box = new Texture2D(Engine.GraphicsDevice, 300, 200);
            Dialog dialog = new Dialog("Collect every gem before the timer runs out", Color.White, ref box, new Vector2(100, 100), 1, screen);
            dialog.UseTimeCounter = true;
            Frames(1);
            // The message wraps to fit the 300-wide box. Every line but the last keeps its
            // trailing space.
            Assert.Equal(new[] { "Collect every gem ", "before the timer ", "runs out" }, TerminalScreen.Lines);
            Frames(59);
            // Shown for one second: still visible after 60 frames.
            Assert.True(dialog.ShowHelp);
            Frames(2);
            // Gone by frame 62, together with the text it drew.
            Assert.False(dialog.ShowHelp);
            Assert.Empty(TerminalScreen.Lines);
        }

        [Fact]
        public void DrawMenuMovesItsHighlightRoundTheItems()
        {
            DrawMenu menu = new DrawMenu(screen);
            menu.Add("Play");
            menu.Add("Options");
            menu.Add("Quit");
            menu.SelectPrevious();
            // Previous from the first item wraps round to the last.
            Assert.Equal("Quit", menu.SelectedItem());
            menu.SelectNext();
            menu.SelectNext();
            // Two Next moves from Quit go to Play and then to Options.
            Assert.Equal("Options", menu.SelectedItem());
            Frames(1);
            // Drawing lists the items in the order they were added.
            Assert.Equal(new[] { "Play", "Options", "Quit" }, TerminalScreen.Lines);

            // With the highlighted entry removed, Next highlights the first and Previous the last.
            menu.Remove("Options");
            menu.SelectNext();
            Assert.Equal("Play", menu.SelectedItem());
            menu.Remove("Play");
            menu.SelectPrevious();
            Assert.Equal("Quit", menu.SelectedItem());
            menu.Remove("Quit");
            menu.SelectNext();
            menu.SelectPrevious();
            // With no items left, both moves leave an empty selection.
            Assert.Equal(string.Empty, menu.SelectedItem());

            DrawMenu plain = new DrawMenu();
            plain.Add("Back");
            // A menu built without a screen still selects its first item without any move.
            Assert.Equal("Back", plain.SelectedItem());
        }

        [Fact]
        public void TextPagesAndDebugSpritesShowWhatIsAddedToThem()
        {
            Texture2D page = Engine.Content.Load<Texture2D>("Content/page");
            DrawingScreen credits = new DrawingScreen(ref page, screen);
            credits.AddHeading("Credits");
            credits.AddText("Made by the team");
            credits.AddFooter("Thanks for playing");
            credits.BackEnabled = true;
            DrawingSprites debug = new DrawingSprites(screen);
            debug.Add("Speed: ", "12", false);
            debug.Add("Lap", "2/3");
            // The second entry with the same key replaces 12 with 14.
            debug.Add("Speed: ", "14", false);
            Engine.DrawingSpriteVisible = true;
            // The debug sprites are drawn from the callback after the engine has drawn.
            game.drawn = debug.DrawScreen;

            Frames(1);
            // The page draws its texture, heading, text and footer. BackEnabled adds the B button
            // and "Back". The debug sprites draw "Speed: 14", and the Lap entry, added without the
            // third argument, shows only "2/3".
            Assert.Equal(new[] { "[Content/page]", "Credits", "Made by the team", "Thanks for playing", "[Content/Buttons/B]", "Back", "Speed: 14", "2/3" }, TerminalScreen.Lines);
        }

        [Fact]
        public void GraphicsHudShowsItsEntriesAndStopsBlinkingAfterItsCount()
        {
            GraphicsHUD hud = new GraphicsHUD(2);
            hud.ParentTexture = Engine.Content.Load<Texture2D>("Content/hud");
            Texture2D heart = Engine.Content.Load<Texture2D>("Content/heart");
            hud.AddEntry("Lives", ref heart, "3");
            hud.AddEntry("Score", "0", Color.White);
            hud.ChangeValue("Score", "250");
            hud.Entries["Lives"].Blink = true;
            // One blink is allowed.
            hud.Entries["Lives"].NoOfBlink = 1;

            Frames(30);
            // After 30 frames the single blink is done and Blink has been switched off.
            Assert.False(hud.Entries["Lives"].Blink);
            // Lives shows its heart texture and value but not its name. Score shows its name and
            // the changed value.
            Assert.Equal(new[] { "[Content/hud]", "[Content/heart]", "3", "Score", "250" }, TerminalScreen.Lines);
        }

        [Fact]
        public void HudRaisesTimeOverThenLivesOver()
        {
            // The HUD shows this pool variable as the score.
            GlobalVariablePool.Add<int>("feature score", 40);
            HUD hud = new HUD(3, 2, "feature score", screen);
            Frames(30);
            // After 30 frames no trigger has been raised yet, and the score 40 is drawn.
            Assert.Equal(TriggerStates.None, Engine.TriggerState);
            Assert.Contains("40", TerminalScreen.Lines);
            Frames(40);
            // By frame 70 the HUD has raised the time-over trigger.
            Assert.Equal(TriggerStates.LevelTimeOver, Engine.TriggerState);

            Engine.TriggerState = TriggerStates.None;
            hud.UpdateHUDTime(60);
            // With the trigger cleared and the time set back, lives at 0 raise lives-over on the
            // next frame.
            hud.UpdateHUD(0);
            Frames(1);
            Assert.Equal(TriggerStates.LevelLivesOver, Engine.TriggerState);
        }

        [Fact]
        public void MeshPartEffectKeepsThePartsTextureOnANewEffect()
        {
            Model model = Engine.Content.Load<Model>("Content/ball");
            ModelMeshPart part = model.Meshes[0].MeshParts[0];
            Texture2D skin = Engine.Content.Load<Texture2D>("Content/skin");
            // The skin is put on the part's own effect before the wrapper reads the part.
            TexturedEffect.SetTextureToEffect(part.Effect, skin);
            MeshPartEffect wrapper = new MeshPartEffect();
            wrapper.CreateFromMeshPart(part);
            wrapper.Prepare3DDraw(Matrix.Identity);

            Effect glow = Engine.Content.Load<Effect>("Content/glow");
            wrapper.Effect = glow;
            // Setting the wrapper's effect replaces the part's effect, and the new effect gets the
            // old texture.
            Assert.Same(glow, part.Effect);
            Assert.Same(skin, TexturedEffect.GetTextureFromEffect(glow));
        }

        [Fact]
        public void EmitterLaysParticlesAlongItsPathAtItsRate()
        {
            ParticleSystem trail = new ParticleSystem("Particles/Trail");
            // The emitter lays 50 particles a second and starts at the origin.
            ParticleEmitter emitter = new ParticleEmitter(trail, 50, Vector3.Zero);
            for (int i = 1; i <= 5; i++)
            {
                Frames(1);
                // Each frame the emitter moves one unit along x.
                emitter.Update(Engine.GameTime, new Vector3(i, 0, 0));
            }
            IList laid = (IList)typeof(ParticleSystem).GetField("particles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trail);
            // One particle is laid every 0.02 s. Five updates of 1/60 s each cover about 0.083 s,
            // which fits four particles: at 0.02, 0.04, 0.06 and 0.08 s.
            Assert.Equal(4, laid.Count);
            // The first particle lies 0.02 s along a path of 1 unit per 1/60 s, so at 60 × 0.02 =
            // 1.2.
            Near(new Vector3(1.2f, 0, 0), (Vector3)laid[0].GetType().GetField("Position").GetValue(laid[0]));
            // The particle's velocity is the emitter's own speed of 60 units a second.
            Near(new Vector3(60, 0, 0), (Vector3)laid[0].GetType().GetField("Velocity").GetValue(laid[0]));
        }

        [Fact]
        public void RingSpawnsParticlesOnItsCircleThatDieForGood()
        {
            ParticleRing ring = new ParticleRing(Engine.Content.Load<Effect>("Content/ring"), 20, Vector3.Zero, Vector3.Zero, screen);
            ring.PointOnCircle = new Vector3(10, 0, 0);
            ring.RingWidth = 0;
            ring.SetBoundaryPoints(new Vector3(-50, -50, -50), new Vector3(50, 50, 50));
            // Width 0 with 20 points to activate puts all 20 points on the radius-10 circle at
            // once.
            ring.PointsToActivateOnce = 20;
            Frames(2);
            Assert.Equal(20, ring.TotalNumberOfLivePoints);
            Assert.All(ring.drawVertices, v => Assert.InRange(v.Position.Length(), 9.99f, 10.01f));
            // The declared stride is the vertex's own size.
            Assert.Equal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(ParticleRing.VertexPointSprite)), ParticleRing.VertexPointSprite.SizeInBytes);
            Frames(700);
            // After 700 frames every point has died and none has come back.
            Assert.Equal(0, ring.TotalNumberOfLivePoints);
        }

        [Fact]
        public void ShadowLightSitsAboveTheMiddleOfTheHeightmap()
        {
            Texture2D map = new Texture2D(Engine.GraphicsDevice, 128, 96);
            ShadowClass shadow = new ShadowClass(new Terrain(map, map, screen), screen);
            GameObject hidden = Ball(Vector3.Zero, screen);
            hidden.Visible = false;
            Frames(1);
            // The light sits 300 up over the middle of the 128 × 96 map: x = 128 / 2 and z = -96 /
            // 2.
            Assert.Equal(new Vector3(64, 300, -48), shadow.LightPosition);
            // The shadow passes leave a hidden object hidden.
            Assert.False(hidden.Visible);
        }

        [Fact]
        public void SystemLinkPeersSeeEachOthersMoves()
        {
            // One profile is signed in.
            Guide.ShowSignIn(1, false);
            Model arrow = Engine.Content.Load<Model>("Content/arrow");
            GameScreen hostScreen = new GameScreen("host");
            PeertoPeerNetwork host = new PeertoPeerNetwork(arrow, arrow, hostScreen);
            // Before any session there is nothing to hook yet.
            host.UpdateLevel(hostScreen);
            Keyboard.Press(Keys.A, 1);
            // Each peer is brought up with a single key press and two frames.
            Frames(2);
            GameScreen guestScreen = new GameScreen("guest");
            PeertoPeerNetwork guest = new PeertoPeerNetwork(arrow, arrow, guestScreen);
            Keyboard.Press(Keys.B, 1);
            Frames(2);

            Keyboard.Press(Keys.Right, 5);
            // Right is held for five frames.
            Frames(10);
            float[] moved = { 5, 15 };
            Assert.Equal(moved, hostScreen.components.OfType<GameObject>().Select(g => g.Position.X).OrderBy(x => x));
            // Both screens hold the same two X positions, 5 and 15, so each peer's move reached
            // the other.
            Assert.Equal(moved, guestScreen.components.OfType<GameObject>().Select(g => g.Position.X).OrderBy(x => x));

            // Hooked again through UpdateTag and UpdateLevel, a peer still makes one object per
            // newcomer and hears once that the host ended the session.
            host.UpdateTag(arrow, hostScreen);
            guest.UpdateLevel(guestScreen);
            // Objects on the host screen before a third peer joins.
            int hostObjects = hostScreen.components.OfType<GameObject>().Count();
            new PeertoPeerNetwork(arrow, arrow, new GameScreen("third"));
            Keyboard.Press(Keys.B, 1);
            Frames(2);
            // The host makes exactly one object for the newcomer.
            Assert.Equal(hostObjects + 1, hostScreen.components.OfType<GameObject>().Count());
            host.Dispose();
            Frames(1);
            // Once the host is disposed, the end of the session is written to the terminal.
            Assert.Contains("HostEndedSession", TerminalScreen.Lines);
        }

        [Fact]
        public void TimerFiresOnceItsSecondsPassThenStartsAgain()
        {
            YTimer timer = new YTimer();
            Frames(1);
            // Interval of one second: it has not fired after one frame.
            Assert.False(timer.CheckTimeCounter(1));
            Frames(30);
            // After 31 frames the counter is about half a second.
            Assert.Equal(0.5f, timer.CheckTimeCounterValue(1), 2);
            Frames(31);
            Assert.True(timer.CheckTimeCounter(1));
            // After 62 frames it fires once, and the check that fires it starts the count again.
            Assert.False(timer.CheckTimeCounter(1));

            // A second timer keeps its own interval while the first fires and starts again.
            YTimer other = new YTimer();
            // The second timer counts two seconds from its own start.
            Assert.False(other.CheckTimeCounter(2));
            Frames(61);
            // The first timer fires again 61 frames after it restarted.
            Assert.True(timer.CheckTimeCounter(1));
            Frames(61);
            // After 122 frames the two-second timer fires.
            Assert.True(other.CheckTimeCounter(2));
        }

        [Fact]
        public void HelpWindowShowsItsTextAndHidesWhenTurnedOff()
        {
            SpriteFont font = Engine.Content.Load<SpriteFont>("Fonts/Default");
            HelpWindow help = new HelpWindow("Content/help", ref font, screen);
            help.WindowSize = new Rectangle(100, 100, 200, 50);
            help.WindowText = "Jump with X";
            help.DisplayHelpWindow = true;
            Frames(1);
            // The window draws its texture and then its text.
            Assert.Equal(new[] { "[Content/help]", "Jump with X" }, TerminalScreen.Lines);
            help.DisplayHelpWindow = false;
            Frames(1);
            // Turning the window off clears what it drew by the next frame.
            Assert.Empty(TerminalScreen.Lines);
        }
    }
}
