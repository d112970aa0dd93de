/*
 * Plays Crazy Ride With Zombies (001) through its Game2 one frame at a time, asserting on drawn
 * text, printed output, the game's named fields and the saved high-score file. The constructor
 * points XDG_DATA_HOME at a new temporary folder before making the game, so each test's saves
 * start empty; Dispose restores the variable and deletes the folder. The helpers build on each
 * other: title, then menu, then intro, then ride. Key waits for the active menu screen before
 * pressing, and AttackZombie times A by track index. Tests turn trial off through
 * Guide.SimulateTrialMode where they need the full game.
 */
using System;
using System.Collections.Generic;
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

namespace CrazyRideWithZombies.Tests
{
    /// <summary>
    /// What a player does in Crazy Ride With Zombies (001), each played on a new Game2 through Tick() with the stand-in's input.
    /// </summary>
    public class GameTests : GameDriver<Game2>
    {
        // Storage containers go under XDG_DATA_HOME: each test gets its own, empty.
        readonly string data = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// The variable's value before the test, which Dispose puts back. If it was unset this is
        /// null, and setting null removes the variable again.
        /// </summary>
        readonly string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public GameTests()
        {
            // Set before new Game2, so the game's storage goes under this test's folder from the
            // start.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            game = new Game2();
        }

        /// <summary>
        /// Engine and stand-in state is static and outlives a game: put back what a game changes.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            // Deletes the test's folder recursively, with every save in it.
            Directory.Delete(data, true);
        }

        Player Player
        {
            get { return (Player)this["player"]; }
        }

        /// <summary>
        /// Static because RollerCoaster.CurrentCoasterPart is static; it follows whichever part the
        /// ride is on.
        /// </summary>
        static CoasterPart Part
        {
            get { return RollerCoaster.CurrentCoasterPart; }
        }

        MenuSystem Menus
        {
            get { return ((LevelManager)this["levelManager"]).MenuSystem; }
        }

        /// <summary>
        /// A press, then time for the menu screen it opens to slide in and become active.
        /// </summary>
        void Key(Keys key)
        {
            // Waiting for Active first keeps a press from landing on a screen that is still
            // sliding in. The 130 frames after the press let the next screen come in.
            RunUntil(() => Menus.ActiveScreen.windowState == WindowState.Active);
            Keyboard.Press(key);
            Run(130);
        }

        void ToTitle()
        {
            // The title page is up once its Exit text shows.
            RunUntil(() => Shows("Exit"));
        }

        void ToMenu()
        {
            ToTitle();
            Key(Keys.Enter);
        }

        void ToIntro()
        {
            ToMenu();
            // Enter on Play Game opens the Theme page. The bare Enter after it skips Key's wait
            // and takes Day, the first entry, and the game loads into the intro.
            Key(Keys.Enter);
            Keyboard.Press(Keys.Enter);
            RunUntil(() => State == "IntroScreen");
        }

        void ToRide()
        {
            ToIntro();
            // R starts the ride from the intro without the walk.
            Keyboard.Press(Keys.R);
            RunUntil(() => State == "Run");
        }

        /// <summary>
        /// Presses A so that the attack's middle window holds when the chair meets zombie number
        /// <paramref name="n"/> (at track index <paramref name="at"/>).
        /// </summary>
        void AttackZombie(int at = 1000, int n = 0)
        {
            // A goes down at 45 times the part's speed ahead of at. For example, with speed 2 and
            // at = 1000, that is once the index reaches 910.
            RunUntil(() => Part.index >= at - 45 * Part.speed);
            GamePad.Press(Buttons.A);
            // The attack counts as done when the game's currentZombieIndex has moved past zombie n
            // to n + 1; the wait is given 100.
            RunUntil(() => (int)this["currentZombieIndex"] == n + 1, 100);
        }

        [Fact]
        public void Start_SplashLogoVideoThenTitlePage()
        {
            // The first tick draws the engine's splash, and the logo video still shows after 600
            // more frames before the title page.
            game.Tick();
            Assert.Contains("SunBurn splash", TerminalScreen.Text);
            RunUntil(() => Shows("[Content/LogoVideo/Comp 2]"));
            Run(600);
            Assert.Contains("[Content/LogoVideo/Comp 2]", TerminalScreen.Text);
            ToTitle();
            Assert.Equal(new[] { "[Content/Textures/background]", "Crazy Ride With Zombies", "[Content/Buttons/Start]", "Start", "[Content/Buttons/Back]", "Exit" }, TerminalScreen.Lines);
        }

        [Fact]
        public void Title_EnterSignsInToMainMenu_EscAsksToQuit()
        {
            bool exited = false;
            game.Exiting += delegate { exited = true; };
            StringWriter printed = new StringWriter();
            // Printed output is captured so that sign-in can be checked for the absence of a
            // profile message.
            TerminalScreen.Output = printed;
            ToTitle();
            // Escape on the title asks to quit and a second Escape declines. Enter then signs in
            // and opens the main menu.
            Key(Keys.Escape);
            Assert.Contains("Do You Want to Quit?", TerminalScreen.Text);
            Key(Keys.Escape);
            Assert.DoesNotContain("Do You Want to Quit?", TerminalScreen.Text);
            Key(Keys.Enter);
            Assert.Equal("Menu", State);
            Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
            Assert.NotNull(LevelManager.device);
            Assert.DoesNotContain("No profile selected", printed.ToString());
            Assert.Contains("Main Menu\n[Content/Buttons/A]\nSelect\n[Content/Buttons/B]\nBack\nPlay Game\nOptions\nCredits\nHall of Fame\nUnlock FullGame\nTrial mode doesn't save your game data", TerminalScreen.Text);
            // Escape goes from the main menu to the title and again to the quit prompt. A bare
            // Enter answers it, and the game exits within 10 frames.
            Key(Keys.Escape);
            Key(Keys.Escape);
            Assert.Contains("Do You Want to Quit?", TerminalScreen.Text);
            Keyboard.Press(Keys.Enter);
            Run(10);
            Assert.True(exited);
        }

        [Fact]
        public void Menus_OptionsPagesSettingsCreditsHallOfFame()
        {
            ToMenu();
            Key(Keys.Down);
            Key(Keys.Enter);
            Key(Keys.Enter);
            Assert.Contains("How To Ride", TerminalScreen.Text);
            Assert.Contains("roller-coaster ride.", TerminalScreen.Text);
            Key(Keys.Enter);
            Assert.Contains("Ride safe!", TerminalScreen.Text);
            Key(Keys.Escape);
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("[Content/Buttons/ControllerHelp]", TerminalScreen.Text);
            Key(Keys.Escape);
            Key(Keys.Up);
            Key(Keys.Enter);
            // On Settings, Right on each of the first three rows gives music OFF, a volume bar and
            // effects OFF. The asserts check both the screen and the player and engine it changed.
            Key(Keys.Right);
            Key(Keys.Down);
            Key(Keys.Right);
            Key(Keys.Down);
            Key(Keys.Right);
            Assert.Contains("BackGround Music\nOFF\nBackGround Volume\n<|||||>\nAudioEffect Sound\nOFF", TerminalScreen.Text);
            Assert.True(MediaPlayer.IsMuted);
            Assert.Equal(SoundStatus.Off, Engine.GameSound.SoundState);
            Key(Keys.Escape);
            Key(Keys.Escape);
            Key(Keys.Down);
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("Credits\n[Content/Buttons/B]\nBack\nDesigned by:", TerminalScreen.Text);
            Key(Keys.Escape);
            Key(Keys.Up);
            Key(Keys.Up);
            Key(Keys.Enter);
            // In trial, Player1's Hall of Fame row shows an empty medal.
            Assert.Contains("Hall of Fame..\n[Content/Buttons/B]\nBack\nDay      Night      Fog\nPlayer1\n[Content/MedalTextures/EmptyMedal]", TerminalScreen.Text);
        }

        [Fact]
        public void PlayGame_TrialLocksNightAndFog_LoadsIntro_RStartsRide()
        {
            ToMenu();
            Key(Keys.Enter);
            Assert.Contains("Theme\n[Content/Buttons/A]\nSelect\n[Content/Buttons/B]\nBack\nDay\nNight\nFog\nUnlock to play Night & Fog modes", TerminalScreen.Text);
            Key(Keys.Down);
            // Night is locked in trial, so Down leaves the Theme page's selection
            // (MenuScreens[11]) on Day, index 0.
            Assert.Equal(0, Menus.MenuScreens[11].selectedItem);
            Keyboard.Press(Keys.Enter);
            RunUntil(() => State == "IntroScreen");
            Assert.Equal("[Content/Textures/intro_screen_day]\n[Content/Textures/crazy_ride]\n[Content/Textures/right_arrow]", TerminalScreen.Text);
            Keyboard.Press(Keys.R);
            RunUntil(() => State == "Run", 10);
            Run(30);
            // After 30 frames of Run the index has moved and only the start flag is drawn.
            Assert.True(Part.index > 0);
            Assert.Equal("[Content/Textures/start_flag]", TerminalScreen.Text);
        }

        [Fact]
        public void PadRightWalksAvatarOffIntro()
        {
            ToIntro();
            // The pad's Right makes the avatar walk, and the walk off the intro starts the ride
            // within 200 frames.
            GamePad.Press(Buttons.DPadRight, 200);
            Run(20);
            Assert.Equal(AnimationType.Walk, Player.PlayerAvatar.CurrentAnimationType);
            RunUntil(() => State == "Run", 200);
        }

        [Fact]
        public void Ride_AttackKnocksZombie_HazardsCostHealth_JumpClearsBreak()
        {
            ToRide();
            // The first zombie, at the default index 1000, is knocked without costing health; the
            // second, at 2240, is knocked too.
            AttackZombie();
            Assert.True((bool)Get(this["zombie"], "isHited"));
            Assert.Equal(100f, Player.health);
            AttackZombie(2240, 1);
            Assert.True((bool)Get(this["zombie"], "isHited"));
            // The snowballs come next. The first hit costs 5 (100 to 95), with the game's snowball
            // index at 2, and the next costs 2 (95 to 93).
            RunUntil(() => Player.health < 100f);
            Assert.Equal(95f, Player.health);
            Assert.Equal(2, (int)this["CurrentSnowBallIndex"]);
            RunUntil(() => Player.health < 95f);
            Assert.Equal(93f, Player.health);
            // From index 16300, X is pressed within one speed step of 16372. The rider must then
            // pass 16700 alive, so the jump clears the break.
            Part.index = 16300;
            RunUntil(() => Part.index >= 16372 - Part.speed);
            GamePad.Press(Buttons.X);
            RunUntil(() => Part.index > 16700, 200);
            Assert.True(Player.health > 0);
            // Full mode is set before the ride passes 30000, where trial would end it. From 51900
            // the rider then dies between 52021 and 52200.
            Guide.SimulateTrialMode = false;
            Part.index = 51900;
            RunUntil(() => Player.health <= 0, 400);
            Assert.InRange(Part.index, 52021, 52200);
        }

        [Fact]
        public void UnattackedZombieKills_EndScreen_TryAgainThenBackToMenu()
        {
            ToRide();
            RunUntil(() => Player.health <= 0f);
            // Without an attack, the first zombie near 1000 kills the rider.
            Assert.InRange(Part.index, 995, 1005);
            Assert.Equal(AnimationType.Dizzy, Player.PlayerAvatar.CurrentAnimationType);
            RunUntil(() => State == "End", 400);
            Assert.Equal(0, (int)this["currentMedal"]);
            // A trial run ends with medal 0 and writes no high-score file.
            Assert.Empty(Directory.GetFiles(data, "highscores.lst", SearchOption.AllDirectories));
            Run(5);
            Assert.Equal("[Content/Textures/intro_screen_day]\n[Content/Textures/crazy_ride]\n[Content/Buttons/A]\nTry Again\n[Content/Buttons/B]\nBack to Menu", TerminalScreen.Text);
            // A tries again: health is back to 100 and the ride restarts near the track's start. B
            // on the next end screen returns to the menu.
            GamePad.Press(Buttons.A);
            RunUntil(() => State == "Run", 10);
            Assert.Equal(100f, Player.health);
            Run(10);
            Assert.InRange(Part.index, 1, 20);
            RunUntil(() => State == "End", 1500);
            GamePad.Press(Buttons.B);
            RunUntil(() => State == "Menu", 200);
            Run(100);
            Assert.Contains("Main Menu", TerminalScreen.Text);
        }

        [Fact]
        public void Pause_ResumeOptionsBackToMenu()
        {
            ToRide();
            Run(60);
            Keyboard.Press(Keys.P);
            Run(130);
            Assert.Contains("[Content/Buttons/A]\nContinue\nResume\nOptions\nBack To Menu", TerminalScreen.Text);
            // While paused, the index doesn't move over 30 frames; after Resume it moves on.
            int index = Part.index;
            Run(30);
            Assert.Equal(index, Part.index);
            Key(Keys.Enter);
            Assert.True(Part.index > index);
            Keyboard.Press(Keys.P);
            Run(130);
            // From the pause menu, Down and Enter open Options. Later two Downs and Enter pick
            // Back To Menu, which resets the ride index to 0.
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("Options\n[Content/Buttons/A]\nContinue", TerminalScreen.Text);
            Key(Keys.Escape);
            Key(Keys.Down);
            Key(Keys.Down);
            Key(Keys.Enter);
            Assert.Contains("Main Menu", TerminalScreen.Text);
            Assert.Equal("Menu", State);
            Assert.Equal(0, Part.index);
        }

        [Fact]
        public void FullMode_EndOfTrackMedalSavedAndShownInHallOfFame_AlsoAfterRestart()
        {
            Guide.SimulateTrialMode = false;
            ToRide();
            // Knocking the first zombie, then jumping to 700 short of the extended track's end,
            // gives medal 4, which is written to highscores.lst in this test's folder.
            AttackZombie();
            Part.index = Part.extendedTrackPoints.Count - 700;
            RunUntil(() => State == "End", 1500);
            Assert.Equal(4, (int)this["currentMedal"]);
            Assert.Contains("<int>411</int>", File.ReadAllText(Directory.GetFiles(data, "highscores.lst", SearchOption.AllDirectories)[0]));
            GamePad.Press(Buttons.B);
            RunUntil(() => State == "Menu", 200);
            // In full mode, Up from Play Game lands on Hall of Fame, while in trial it lands on
            // Unlock FullGame. The gamer's row shows gold for Day and an empty medal for Night.
            Key(Keys.Up);
            Key(Keys.Enter);
            string medals = Gamer.SignedInGamers[PlayerIndex.One].Gamertag + "\n[Content/MedalTextures/GoldMedal]\n[Content/MedalTextures/EmptyMedal]";
            Assert.Contains(medals, TerminalScreen.Text);
            // A second Game2 using the same folder must show the same medals; it is put in full
            // mode again before its menu.
            EndGame();
            game = new Game2();
            Guide.SimulateTrialMode = false;
            ToMenu();
            Key(Keys.Up);
            Key(Keys.Enter);
            Assert.Contains(medals, TerminalScreen.Text);
        }

        [Fact]
        public void Trial_PastIndex30000ExpiresBackToMenu()
        {
            StringWriter printed = new StringWriter();
            TerminalScreen.Output = printed;
            ToRide();
            AttackZombie();
            // In trial, passing index 30000 prints the expiry, returns to the menu within 10
            // frames and resets the index.
            Part.index = 30001;
            RunUntil(() => State == "Menu", 10);
            Assert.Contains("Trial period expired", printed.ToString());
            Assert.Equal(0, Part.index);
        }

        [Fact]
        public void UnlockFullGame_ShowsMarketplace_StaysTrial()
        {
            StringWriter printed = new StringWriter();
            TerminalScreen.Output = printed;
            ToMenu();
            // Up from Play Game reaches Unlock FullGame in trial. The marketplace is printed, but
            // the game stays in trial and on the main menu.
            Key(Keys.Up);
            Key(Keys.Enter);
            Assert.Contains("+-- Marketplace", printed.ToString());
            Assert.True(Guide.IsTrialMode);
            Assert.Contains("Main Menu", TerminalScreen.Text);
        }
    }
}
