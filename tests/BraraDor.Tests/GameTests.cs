/*
 * Plays BraraDor's Game2 frame by frame from key and pad presses, then checks the text the game
 * draws, the game's named fields and engine statics. Each test builds its own game through
 * ToMainMenu and chains StartRide and ride actions after it; the crash test instead runs a
 * CatchException window on its own. Key and Pad press and then run a fixed number of frames.
 * TickUntil ticks one frame at a time until a condition holds, or fails after 20 seconds of wall
 * time. Ride state is static and survives a game, so Dispose puts RollerCoaster.takeDiversion
 * back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ValdaLor;
using Xunit;
using GameTesting;

namespace BraraDor.Tests
{
    /// <summary>
    /// What a player does in BraraDor, each played on a new Game2 through Run() with the stand-in's input.
    /// </summary>
    public class GameTests : GameDriver<Game2>
    {
        /// <summary>
        /// Set by the Exiting handlers that ToMainMenu and the crash test attach. xUnit makes a new
        /// class instance per test, so it starts false each time.
        /// </summary>
        bool exited;

        /// <summary>
        /// The flag is static, so without this reset it would carry into the next test's new Game2.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            RollerCoaster.takeDiversion = false;
        }

        Player Player
        {
            get { return (Player)this["player"]; }
        }

        List<CoasterPart> Parts
        {
            get { return ((RollerCoaster)this["rollerCoaster"]).CoasterParts; }
        }

        /// <summary>
        /// Ticks until done, failing after 20 s.
        /// </summary>
        void TickUntil(Func<bool> done)
        {
            // done is checked before each tick, so a condition that already holds costs no frame.
            // The limit is wall-clock time, not a frame count, and the failure message carries the
            // current screen text to show where the game stopped.
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 20, "timed out; screen: " + TerminalScreen.Text);
                game.Tick();
            }
        }

        /// <summary>
        /// A key press, then time for the menus to act and slide (a screen change takes ~120 frames).
        /// </summary>
        void Key(Keys key, int frames = 130)
        {
            // The frame count is run whatever happens. Short counts such as 1 or 5 are used where
            // a TickUntil or an assertion follows at once, and the default of 130 leaves about 10
            // frames of margin over a screen change.
            Keyboard.Press(key);
            Run(frames);
        }

        void Pad(Buttons button, int frames = 130)
        {
            GamePad.Press(button);
            Run(frames);
        }

        void ToMainMenu()
        {
            // This class has no constructor, so every test that plays builds its Game2 here first.
            game = new Game2();
            game.Exiting += (s, e) => exited = true;
            Run(70);
            Assert.Contains("Matterhorn Ride\n[Content/Buttons/Start]\nStart\n[Content/Buttons/Back]\nExit", TerminalScreen.Text);
            Key(Keys.Enter);
            Assert.Contains("Main Menu", TerminalScreen.Text);
        }

        /// <summary>
        /// Play Game, the intro (loaded on the loader thread the first time), the walk to the offer,
        /// then the answer.
        /// </summary>
        void StartRide(Keys answer)
        {
            // Play Game is the main menu's first entry, so Enter alone picks it. One frame is
            // enough because TickUntil then runs the game through the load.
            Key(Keys.Enter, 1);
            TickUntil(() => TerminalScreen.Text.Contains("intro_screen_v003"));
            // Unlike Pad, this press runs no frames itself; TickUntil below ticks the game while
            // the avatar walks on to the offer.
            GamePad.Press(Buttons.DPadRight, 170);
            TickUntil(() => State == "AskForLanvaVik");
            Run(120);
            // Keys.N refuses the offer, as RidePunch shows by HasLanvaVik staying false.
            Key(answer, 5);
            Assert.Equal("Run", State);
        }

        [Fact]
        public void StartPageMainMenuAndQuitPrompt()
        {
            ToMainMenu();
            Assert.Contains("Play Game\nOptions\nCredits", TerminalScreen.Text);
            // Escape leaves the main menu for the title page. There the pad's B asks to quit, Back
            // closes the prompt without quitting, and Start returns to the main menu.
            Key(Keys.Escape);
            Pad(Buttons.B);
            Assert.Contains("Do You Want to Quit?", TerminalScreen.Text);
            Pad(Buttons.Back);
            Assert.DoesNotContain("Quit", TerminalScreen.Text);
            Pad(Buttons.Start);
            Assert.Contains("Main Menu", TerminalScreen.Text);
            // Two Escapes from the main menu reach the quit prompt again; exited stays false until
            // Enter answers it.
            Key(Keys.Escape);
            Key(Keys.Escape, 10);
            Assert.False(exited);
            Key(Keys.Enter, 10);
            Assert.True(exited);
        }

        [Fact]
        public void OptionsHowToPlayControlsSettingsAndCredits()
        {
            ToMainMenu();
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("How to Play\nControls\nSettings", TerminalScreen.Text);
            Key(Keys.Enter);
            Assert.Contains("Merry, Inc. is a fun-filled", TerminalScreen.Text);
            Key(Keys.Enter);
            Assert.Contains("gold coins", TerminalScreen.Text);
            Key(Keys.Enter);
            Assert.Contains("Have Merry!", TerminalScreen.Text);
            // Three Escapes step back out of the How to Play pages.
            Key(Keys.Escape);
            Key(Keys.Escape);
            Key(Keys.Escape);
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("[Content/Buttons/ControllerHelp]", TerminalScreen.Text);
            Key(Keys.Escape);
            Key(Keys.Down, 10);
            Key(Keys.Down, 10);
            Key(Keys.Enter);
            // Settings rows change in place with no screen change, so 10 frames per key are
            // enough. The assertion checks the text, and the next two check that the toggles took
            // effect on MediaPlayer and the engine's sound.
            Key(Keys.Left, 10);
            Key(Keys.Down, 10);
            Key(Keys.Right, 10);
            Key(Keys.Down, 10);
            Key(Keys.Right, 10);
            Key(Keys.Down, 10);
            Key(Keys.Left, 10);
            Assert.Contains("BackGround Music\nOFF\nBackGround Volume\n<|||||>\nAudioEffect Sound\nOFF\nAudioEffect Volume\n<|||>", TerminalScreen.Text);
            Assert.True(MediaPlayer.IsMuted);
            Assert.Equal(SoundStatus.Off, Engine.GameSound.SoundState);
            Key(Keys.Escape);
            Key(Keys.Escape);
            Key(Keys.Up);
            Key(Keys.Enter);
            Assert.Contains("Credits\n", TerminalScreen.Text);
            Assert.Contains("Designed by:", TerminalScreen.Text);
        }

        [Fact]
        public void PlayGameLoadsThenIntroWalkOfferAndRide()
        {
            ToMainMenu();
            Key(Keys.Y, 10);
            // This is the game's first Play Game, so the Loading screen comes before the intro;
            // the replay in the death test checks that it doesn't come again.
            Key(Keys.Enter, 1);
            TickUntil(() => TerminalScreen.Text.Contains("Loading ...."));
            TickUntil(() => TerminalScreen.Text.Contains("intro_screen_v003"));
            // The keyboard's Right, even over 200 frames, leaves the game on the intro; the D-pad
            // is what walks it on.
            Key(Keys.Right, 200);
            Assert.Equal("IntroScreen", State);
            GamePad.Press(Buttons.DPadRight, 170);
            TickUntil(() => TerminalScreen.Text.Contains("Dare to Refuse the Offer"));
            Assert.Contains("[Content/Textures/GirlMessage]", TerminalScreen.Text);
            // Pad A accepts the offer. Substring(16) compares the background sound's name from its
            // 17th character on.
            Pad(Buttons.A, 5);
            Assert.Equal("Run", State);
            Assert.True(Player.HasLanvaVik);
            Assert.Equal("Coaster", ((Sound)Engine.GameSound).BackGroundSound.Substring(16));
        }

        [Fact]
        public void RidePunchHitsCameraLanvaVikAndDiversion()
        {
            ToMainMenu();
            StartRide(Keys.N);
            Assert.False(Player.HasLanvaVik);
            Assert.Equal(Gamer.SignedInGamers[PlayerIndex.One].Gamertag, Player.PlayerAvatar.Name);
            TickUntil(() => TerminalScreen.Text.Contains("Press (A) to Punch"));
            // The first hit costs 10: health goes from 100 to 90.
            TickUntil(() => Player.health < 100);
            Assert.Equal(90f, Player.health);
            // A is pressed only on ticks where the player's isPlaying field is false. The loop
            // ends once isAttacking is set, and the next wait lets the attack finish.
            TickUntil(() =>
            {
                if (!(bool)Get(Player, "isPlaying"))
                    GamePad.Press(Buttons.A, 1);
                return Player.isAttacking;
            });
            TickUntil(() => !Player.isAttacking);
            // During the ride, Y gives the LanvaVik that the refused offer withheld.
            Key(Keys.Y, 6);
            Assert.True(Player.HasLanvaVik);
            // L and B each set the static RollerCoaster.camOffset to a fixed value, which is
            // compared exactly.
            Key(Keys.L, 2);
            Assert.Equal(new Vector3(-1.5f, 0.1f, 0), RollerCoaster.camOffset);
            Key(Keys.B, 2);
            Assert.Equal(new Vector3(0, 0.8f, 1.3f), RollerCoaster.camOffset);
            // The next hit costs 2, where the first cost 10.
            float health = Player.health;
            TickUntil(() => Player.health < health);
            Assert.Equal(health - 2f, Player.health);
            TickUntil(() => TerminalScreen.Text.Contains("Press (X) to take Diversion"));
            // J answers the diversion prompt from the keyboard, and the ride then leaves Parts[0]
            // for Parts[1].
            Key(Keys.J, 1);
            TickUntil(() => RollerCoaster.CurrentCoasterPart != Parts[0]);
            Assert.Same(Parts[1], RollerCoaster.CurrentCoasterPart);
        }

        /// <summary>
        /// Each junction's branch leads to its scene (junction 1 the ski field, 2 the gondola,
        /// 3 the cave), which ends in the end screen. The hazards are random and may use up the
        /// rider's health: a death also ends the scene in the end screen, so survival is not asserted.
        /// </summary>
        [Theory]
        [InlineData(0, "Scene3")]
        [InlineData(1, "Scene2")]
        [InlineData(2, "Scene1")]
        public void EachDiversionLeadsToItsSceneThenTheEndScreen(int junction, string scene)
        {
            ToMainMenu();
            StartRide(Keys.Y);
            // Putting the main part's index 590 points before the chosen junction (taken from the
            // game's lstJunctionPoints) skips the ride up to it, so the prompt comes soon.
            Parts[0].index = ((List<int>)this["lstJunctionPoints"])[junction] - 590;
            TickUntil(() => TerminalScreen.Text.Contains("Press (X) to take Diversion"));
            // Pad X takes the diversion. The wait below holds until the game's CurrentScene is the
            // expected scene object and the state is back to Run.
            Pad(Buttons.X, 1);
            TickUntil(() => this["CurrentScene"] == this[scene] && State == "Run");
            if (scene == "Scene1")
            {
                Enemy troll = (Enemy)this["caveTroll"];
                // Walks right and punches, 30 frames each, until the troll's currentEnemyBlock
                // leaves 0 or the rider's run ends.
                while ((int)Get(troll, "currentEnemyBlock") == 0 && State == "Run")
                {
                    Keyboard.Press(Keys.Right, 30);
                    Pad(Buttons.A, 30);
                }
                // The troll revived on its first spawn block and keeps track of it.
                Assert.Same(TerrainBlocks.Blocks[2], Get(troll, "currentBlock"));
                if (State == "Run")
                {
                    // Only a living rider is moved; X = 530 leaves a short walk right.
                    Player.Position.X = 530;
                    Keyboard.Press(Keys.Right, 200);
                }
            }
            else
            {
                // The ski field and the gondola need no input; the test just waits until a hazard
                // has hit once.
                TickUntil(() => Player.health < 100);
            }
            TickUntil(() => State == "Transition");
            // Alive in the cave, the rider leaves it past X = 540.
            Assert.True(scene != "Scene1" || Player.health <= 0 || Player.Position.X > 540);
            // Continue on the end screen follows the scene whether the rider lived or died.
            TickUntil(() => State == "End" && TerminalScreen.Text.Contains("Continue"));
            if (scene == "Scene3")
            {
                // A second ride to the ski field meets its snowballs from the first one again.
                TickUntil(() => State == "End" && Player.Position.X < -9 && (float)this["scale"] >= 0.2f);
                // Enter is pressed only after the end screen has settled: state End, the rider's X
                // below -9 and the game's scale field at 0.2 or more. The death test waits on the
                // same condition.
                Key(Keys.Enter);
                Assert.Contains("Main Menu", TerminalScreen.Text);
                StartRide(Keys.Y);
                // Repeats the first ride's index jump and X press so that the same scene is
                // entered a second time.
                Parts[0].index = ((List<int>)this["lstJunctionPoints"])[junction] - 590;
                TickUntil(() => TerminalScreen.Text.Contains("Press (X) to take Diversion"));
                Pad(Buttons.X, 1);
                TickUntil(() => this["CurrentScene"] == this[scene] && State == "Run");
                Assert.Equal(0, (int)this["skingSnowBallIndex"]);
            }
        }

        [Fact]
        public void DeathOrTrackEndShowsEndScreenThenMainMenuAndReplaySkipsLoading()
        {
            ToMainMenu();
            StartRide(Keys.N);
            // With the offer refused and no input given, the rider is left to lose all health.
            TickUntil(() => Player.health <= 0);
            TickUntil(() => State == "End" && Player.Position.X < -9 && (float)this["scale"] >= 0.2f);
            Assert.Contains("[Content/Buttons/A]\nContinue", TerminalScreen.Text);
            Key(Keys.Enter);
            Assert.Contains("Main Menu", TerminalScreen.Text);
            Key(Keys.Enter, 1);
            // The no-Loading assertion runs on every tick of the wait, so a Loading screen at any
            // point of the replay fails the test.
            TickUntil(() =>
            {
                Assert.DoesNotContain("Loading", TerminalScreen.Text);
                return TerminalScreen.Text.Contains("intro_screen_v003");
            });
            GamePad.Press(Buttons.DPadRight, 170);
            TickUntil(() => State == "AskForLanvaVik");
            Run(120);
            Key(Keys.Y, 5);
            Assert.Equal(100f, Player.health);
            // At 700 points short of the end of the main part's extended track, the ride reaches
            // the end with the rider alive.
            Parts[0].index = Parts[0].extendedTrackPoints.Count - 700;
            TickUntil(() => State == "End" && Player.Position.X < -9 && (float)this["scale"] >= 0.2f);
            Assert.True(Player.health > 0);
            // Pad A continues from this end screen, as Enter did from the death one.
            Pad(Buttons.A);
            Assert.Contains("Main Menu", TerminalScreen.Text);
        }

        [Fact]
        public void PauseMenuResumesOpensOptionsAndGoesBackToMenu()
        {
            ToMainMenu();
            StartRide(Keys.Y);
            // P opens the pause menu over the ride. Enter on its first entry, Resume, puts the
            // engine back in Game.
            Key(Keys.P);
            Assert.Contains("?\n[Content/Buttons/A]\nContinue\nResume\nOptions\nBack To Menu", TerminalScreen.Text);
            Assert.Equal(StateOfGame.Paused, Engine.StateOfGame);
            Key(Keys.Enter);
            Assert.Equal(StateOfGame.Game, Engine.StateOfGame);
            Assert.DoesNotContain("Resume", TerminalScreen.Text);
            // The pad's Start pauses just as P does.
            Pad(Buttons.Start);
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("How to Play\nControls\nSettings", TerminalScreen.Text);
            Key(Keys.Escape);
            Key(Keys.Up);
            Key(Keys.Enter);
            Assert.Contains("Main Menu", TerminalScreen.Text);
            // After Back To Menu the game's state is None.
            Assert.Equal("None", State);
        }

        [Fact]
        public void CrashScreenShowsTheExceptionAndOnlyPadBackClosesIt()
        {
            // The exception is thrown and caught, not only created, so it carries a stack trace
            // whose first frame is in this class; the crash screen's text has to show that frame.
            Exception exception;
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (Exception e)
            {
                exception = e;
            }
            // No Game2 is made here: the crash window is ticked by hand and disposed by the using
            // block.
            using (CatchException crash = new CatchException(exception))
            {
                crash.Exiting += (s, e) => exited = true;
                crash.Tick();
                Assert.Contains("**** CRASH LOG ****\nPress Back to Exit\nException: boom\nStack Trace:\n   at BraraDor.Tests.GameTests", TerminalScreen.Text);
                // Escape and the pad's B, over eight ticks, don't close the crash screen. The
                // pad's Back closes it within two ticks.
                Keyboard.Press(Keys.Escape);
                GamePad.Press(Buttons.B);
                for (int i = 0; i < 8; i++)
                    crash.Tick();
                Assert.False(exited);
                GamePad.Press(Buttons.Back);
                crash.Tick();
                crash.Tick();
                Assert.True(exited);
            }
        }
    }
}
