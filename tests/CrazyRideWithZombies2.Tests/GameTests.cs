/*
 * Plays the 002 Crazy Ride With Zombies through its Game2 one frame at a time, asserting on drawn
 * text, printed output, named fields and engine statics. The helpers chain title, intro and ride.
 * Key presses and then runs 130 frames without waiting for a screen to be active, so ToTitle adds
 * 70 frames after Exit shows. BackToMenu goes through the pause menu and is used both mid-ride and
 * after a test's first ride.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ValdaLor;
using Xunit;
using GameTesting;

namespace CrazyRideWithZombies.Tests
{
    /// <summary>
    /// What a player does in the 002 Crazy Ride With Zombies, each played on a new Game2 through Tick() with the stand-in's input.
    /// </summary>
    public class GameTests : GameDriver<Game2>
    {
        public GameTests()
        {
            game = new Game2();
        }

        Player Player
        {
            get { return (Player)this["player"]; }
        }

        static CoasterPart Part
        {
            get { return RollerCoaster.CurrentCoasterPart; }
        }

        /// <summary>
        /// A press, then time for the menu screen it opens to slide in and become active.
        /// </summary>
        void Key(Keys key)
        {
            Keyboard.Press(key);
            Run(130);
        }

        void ToTitle()
        {
            RunUntil(() => Shows("Exit"));
            // Key doesn't wait for the title page to take input, so these frames give it that
            // time.
            Run(70);
        }

        void ToIntro()
        {
            ToTitle();
            // Enter opens the main menu, Enter on Play Game opens the Theme page, and a bare Enter
            // picks Day.
            Key(Keys.Enter);
            Key(Keys.Enter);
            Keyboard.Press(Keys.Enter);
            RunUntil(() => State == "IntroScreen");
        }

        void ToRide()
        {
            ToIntro();
            Keyboard.Press(Keys.R);
            RunUntil(() => State == "Run");
        }

        /// <summary>
        /// Pause, then Back To Menu.
        /// </summary>
        void BackToMenu()
        {
            // Back To Menu is the pause menu's third entry, two Downs below Resume.
            Key(Keys.P);
            Key(Keys.Down);
            Key(Keys.Down);
            Key(Keys.Enter);
        }

        /// <summary>
        /// A rider attacks or meets the first zombie before any trunk falls; either plays a sound, which gives the
        /// game's Sound the cue CheckTrunkHit reads. An attack does that here before the index is moved ahead.
        /// </summary>
        void Attack()
        {
            GamePad.Press(Buttons.A);
            // Five frames let the press act before the caller moves the index.
            Run(5);
        }

        [Fact]
        public void Start_ShowsSplashLogoVideoThenTitlePage()
        {
            // The first tick draws the engine's splash, and the logo video still shows after 600
            // more frames.
            game.Tick();
            Assert.Contains("SunBurn splash", TerminalScreen.Text);
            RunUntil(() => Shows("[Content/LogoVideo/Comp 2]"));
            Run(600);
            Assert.Contains("[Content/LogoVideo/Comp 2]", TerminalScreen.Text);
            ToTitle();
            Assert.Equal(new[] { "[Content/Textures/background]", "Crazy Ride With Zombies", "[Content/Buttons/Start]", "Start", "[Content/Buttons/Back]", "Exit" }, TerminalScreen.Lines);
        }

        [Fact]
        public void Menus_OptionsPagesSettingsAndCredits()
        {
            ToTitle();
            Key(Keys.Enter);
            // In trial, Unlock FullGame is the main menu's last entry.
            Assert.Contains("Main Menu\n[Content/Buttons/A]\nSelect\n[Content/Buttons/B]\nBack\nPlay Game\nOptions\nCredits\nUnlock FullGame", TerminalScreen.Text);
            Key(Keys.Down);
            Key(Keys.Enter);
            Key(Keys.Enter);
            Assert.Contains("How To Play", TerminalScreen.Text);
            Assert.Contains("roller-coaster ride.", TerminalScreen.Text);
            Key(Keys.Enter);
            Assert.Contains("Ride safe!", TerminalScreen.Text);
            Key(Keys.Escape);
            Key(Keys.Escape);
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("[Content/Buttons/ControllerHelp]", TerminalScreen.Text);
            Key(Keys.Escape);
            Key(Keys.Down);
            Key(Keys.Down);
            Key(Keys.Enter);
            // Right on the first Settings row turns music OFF and mutes MediaPlayer.
            Key(Keys.Right);
            Assert.Contains("BackGround Music\nOFF", TerminalScreen.Text);
            Assert.True(MediaPlayer.IsMuted);
            Key(Keys.Escape);
            Key(Keys.Escape);
            Key(Keys.Down);
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("Credits\n[Content/Buttons/B]\nBack\nDesigned by:", TerminalScreen.Text);
        }

        [Fact]
        public void QuitPrompt_NoReturnsToTitle_YesExits()
        {
            bool exited = false;
            game.Exiting += delegate { exited = true; };
            ToTitle();
            // Escape asks to quit and a second Escape declines back to the title. A third Escape
            // and a bare Enter then quit within 10 frames.
            Key(Keys.Escape);
            Assert.Contains("Do You Want to Quit?", TerminalScreen.Text);
            Key(Keys.Escape);
            Assert.DoesNotContain("Do You Want to Quit?", TerminalScreen.Text);
            Assert.Contains("Crazy Ride With Zombies", TerminalScreen.Text);
            Key(Keys.Escape);
            Keyboard.Press(Keys.Enter);
            Run(10);
            Assert.True(exited);
        }

        [Fact]
        public void PlayGame_TrialLocksNightAndFog_LoadsIntro_WalkStartsRide()
        {
            ToTitle();
            Key(Keys.Enter);
            Key(Keys.Enter);
            Assert.Contains("Theme", TerminalScreen.Text);
            // In trial, two Downs on Theme leave the selection on Day.
            Key(Keys.Down);
            Key(Keys.Down);
            Assert.Equal(0, ((LevelManager)this["levelManager"]).MenuSystem.MenuScreens[11].selectedItem);
            Keyboard.Press(Keys.Enter);
            RunUntil(() => State == "IntroScreen");
            // The game's loaded flag is set by the time the intro shows, and the avatar plays
            // heavyCarrying there.
            Assert.True((bool)this["loaded"]);
            Assert.Contains("[Content/Textures/intro_screen_v003]", TerminalScreen.Text);
            Assert.Equal(AnimationType.heavyCarrying, Player.PlayerAvatar.CurrentAnimationType);
            // The D-pad walk starts the ride and puts the engine in Gameplay. After 30 frames the
            // index has moved and the intro is gone.
            GamePad.Press(Buttons.DPadRight, 200);
            RunUntil(() => State == "Run", 200);
            Assert.Equal(Engine.StateOfGame, StateOfGame.Gameplay);
            Run(30);
            Assert.True(Part.index > 0);
            Assert.DoesNotContain("[Content/Textures/intro_screen_v003]", TerminalScreen.Text);

            // The full game rides Night: the first rock, outside the caves, keeps the night's lights.
            BackToMenu();
            // With trial off, Down on Theme reaches Night. Attack runs before the index jumps to
            // 200 short of the first steady snowball, which the wait then expects to become active
            // within 10.
            Guide.SimulateTrialMode = false;
            Key(Keys.Enter);
            Key(Keys.Down);
            Keyboard.Press(Keys.Enter);
            RunUntil(() => State == "IntroScreen");
            Keyboard.Press(Keys.R);
            RunUntil(() => State == "Run");
            Attack();
            Part.index = Part.lstSteadySnowBall[0] - 200;
            RunUntil(() => (bool)Get(this["steadySnowBall"], "isActive"), 10);
            Assert.Equal(0.2f, ((SynapseGaming.LightingSystem.Lights.LightRig)this["rig"]).LightGroups[0].Lights[0].Intensity);
        }

        [Fact]
        public void Ride_UnattackedZombieKills_DeathEndScreenContinuesToMenu()
        {
            ToRide();
            RunUntil(() => Player.health <= 0f);
            // Without an attack, the first zombie near 2240 kills the rider.
            Assert.InRange(Part.index, 2230, 2250);
            RunUntil(() => State == "End", 400);
            // On the end screen the avatar comes to lie dead. Continue, after 10 frames, returns
            // to the main menu.
            RunUntil(() => Player.PlayerAvatar.CurrentAnimationType == AnimationType.downLyingDeadForward, 200);
            Assert.Contains("[Content/Buttons/A]\nContinue", TerminalScreen.Text);
            Run(10);
            Keyboard.Press(Keys.Enter);
            RunUntil(() => Shows("Main Menu"), 100);
            Assert.Equal("Menu", State);
        }

        [Fact]
        public void Ride_AttackKnocksZombie_HazardsCostHealth_JumpLifts()
        {
            ToRide();
            // With speed 2, A goes down at index 2150, which is 45 times the speed ahead of the
            // zombie at 2240.
            RunUntil(() => Part.index >= 2240 - 45 * Part.speed);
            GamePad.Press(Buttons.A);
            RunUntil(() => (bool)Get(this["zombie"], "isHited"), 100);
            Assert.Equal(100f, Player.health);
            RunUntil(() => Player.health < 100f, 1000);
            // The next hazard costs 2 (100 to 98).
            Assert.Equal(98f, Player.health);
            // J starts the chair's jump. After 30 frames the chair's body must be more than 0.2
            // above the track's current point.
            Keyboard.Press(Keys.J);
            Run(30);
            object chair = this["chair"];
            Assert.True((bool)Get(chair, "isJumping"));
            Assert.True(((GameObject)Get(chair, "body")).Position.Y > RollerCoaster.CurrentPosition.Y + 0.2f);
        }

        [Fact]
        public void EndOfTrack_AliveEndScreenWithProp_ContinueReturnsToMenu()
        {
            ToRide();
            Attack();
            Part.index = Part.extendedTrackPoints.Count - 700;
            RunUntil(() => State == "End", 1500);
            // At the end of the track the rider is alive and the whistle music plays. Continue
            // switches the music to rcBG2.
            Assert.StartsWith("BackgroundMusic/whistle", Engine.GameSound.BackGroundSound);
            RunUntil(() => Player.PlayerAvatar.CurrentAnimationType == AnimationType.standingUpVictoryDance, 200);
            Assert.Equal(100f, Player.health);
            Assert.Contains("[Content/Textures/intro_screen_v003]\n[Content/Textures/crazy_ride]\n[Content/Buttons/A]\nContinue", TerminalScreen.Text);
            Run(10);
            Keyboard.Press(Keys.Enter);
            RunUntil(() => Shows("Main Menu"), 100);
            Assert.Equal("BackgroundMusic/rcBG2", Engine.GameSound.BackGroundSound);
        }

        [Fact]
        public void Pause_ResumeContinuesRide_BackToMenuResets()
        {
            ToRide();
            Run(60);
            Key(Keys.P);
            Assert.Contains("[Content/Buttons/A]\nContinue\nResume\nOptions\nBack To Menu", TerminalScreen.Text);
            // This game's StateOfGame names the pause state paused. Resume returns it to Gameplay,
            // and the index has moved on since the pause.
            Assert.Equal(StateOfGame.paused, Engine.StateOfGame);
            int index = Part.index;
            Key(Keys.Enter);
            Assert.Equal(StateOfGame.Gameplay, Engine.StateOfGame);
            Assert.True(Part.index > index);
            BackToMenu();
            Assert.Contains("Main Menu", TerminalScreen.Text);
            Assert.Equal("Menu", State);
            // Back To Menu resets the ride index to 0.
            Assert.Equal(0, Part.index);
        }

        [Fact]
        public void PauseOnFirstIntro_ShowsMenu_BackToMenuThenRides()
        {
            ToIntro();
            Run(10);
            // P works on the intro before any ride. After Back To Menu, the usual steps still lead
            // into a ride.
            Key(Keys.P);
            Assert.Contains("Resume\nOptions\nBack To Menu", TerminalScreen.Text);
            Key(Keys.Down);
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("Main Menu", TerminalScreen.Text);
            Assert.Equal("Menu", State);
            Key(Keys.Enter);
            Key(Keys.Enter);
            Keyboard.Press(Keys.Enter);
            RunUntil(() => State == "IntroScreen");
            Keyboard.Press(Keys.R);
            RunUntil(() => State == "Run");
        }

        [Fact]
        public void Trial_PastIndex30000OpensMarketplaceOnce_RideCarriesOn()
        {
            StringWriter printed = new StringWriter();
            TerminalScreen.Output = printed;
            ToRide();
            Attack();
            // At 29000 trailOnce stays false. Past 30000 it is set and Marketplace is printed
            // exactly once over five frames, while the ride goes on in trial mode.
            Part.index = 29000;
            Run(5);
            Assert.False((bool)this["trailOnce"]);
            Part.index = 30001;
            Run(5);
            Assert.True((bool)this["trailOnce"]);
            Assert.Single(Regex.Matches(printed.ToString(), "Marketplace"));
            Assert.Equal("Run", State);
            Assert.True(Part.index > 30001);
            Assert.True(Guide.IsTrialMode);
        }
    }
}
