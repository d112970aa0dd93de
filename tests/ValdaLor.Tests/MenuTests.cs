using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using ValdaLor;
using Xunit;

namespace ValdaLor.Tests
{
    /// <summary>
    /// The menus and the level flow, driven through the engine's LevelManager as the games set
    /// them up (003's numbered menu states and 7-argument screens), one frame per Tick.
    /// </summary>
    public class MenuTests : IDisposable
    {
        /// <summary>
        /// A game's frame: its exit check, the engine, then the menus and the quit prompt.
        /// </summary>
        class MenuGame : Game
        {
            internal LevelManager levelManager;
            internal bool exited;

            protected override void Update(GameTime gameTime)
            {
                if (Engine.TriggerState == TriggerStates.AppExit)
                {
                    Exit();
                    exited = true;
                }
                Engine.Update(gameTime);
            }

            protected override void Draw(GameTime gameTime)
            {
                Engine.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                if (levelManager.levelManagerState == LevelManagerState.Menu)
                {
                    levelManager.MenuSystem.Draw();
                }
                if (LevelManager.confirmExit)
                {
                    levelManager.Draw();
                }
                Engine.SpriteBatch.End();
            }
        }

        readonly MenuGame game;
        readonly LevelManager levelManager;
        readonly MenuSystem menu;
        readonly Level level;
        readonly bool muted = MediaPlayer.IsMuted;
        readonly float musicVolume = MediaPlayer.Volume;

        public MenuTests()
        {
            TerminalScreen.Output = TextWriter.Null;
            game = new MenuGame();
            GraphicsDeviceManager gdm = new GraphicsDeviceManager(game);
            Engine.SetupEngine(gdm);
            Engine.Services.AddService(typeof(KeyboardDevice), new KeyboardDevice());
            Engine.GamePadDevice = new GamepadDevice(PlayerIndex.One);
            SpriteFont font = Engine.Content.Load<SpriteFont>("Content/Fonts/MenuFont");
            Engine.Services.AddService(typeof(FontManager), new FontManager(ref font));
            Engine.GameSound = new Sound("GameAudio", Engine.BackgroundScreen);

            levelManager = new LevelManager(game);
            game.levelManager = levelManager;
            GlobalVariablePool.Add<int>("score", 0);
            level = new Level("level1", 1, Vector3.Zero);
            levelManager.AddLevel(level);

            Texture2D background = Engine.Content.Load<Texture2D>("Content/Textures/background");
            levelManager.AddMenuSystem(ref background);
            menu = levelManager.MenuSystem;
            menu.AddMenuScreen(ref font, "Main Menu", true, true, "Select", Color.DarkGray, background);
            menu.AddMenuScreen(ref font, "Settings", false, true, "Continue", Color.DarkGray, background);
            menu.AddMenuScreen(ref font, "?", true, false, "Continue", Color.DarkGray, background);
            menu.AddMenuScreen(ref font, "Hall of Fame..", false, true, "", Color.DarkGray, background, false);
            menu.AddMenuScreen(ref font, "Matterhorn Ride", false, false, "", Color.DarkGray, background, true);
            menu.MenuScreens[4].NextScreen = menu.MenuScreens[0];
            menu.MenuScreens[0].AddMenuItem("Play Game", null, (MenuState)11, StateOfGame.Loading);
            menu.MenuScreens[0].AddMenuItem("Settings", menu.MenuScreens[1]);
            menu.MenuScreens[0].AddMenuItem("Hall of Fame", menu.MenuScreens[3]);
            menu.MenuScreens[1].AddMenuItem("BackGround Music", menu.MenuScreens[1], (MenuState)17);
            menu.MenuScreens[1].AddMenuItem("BackGround Volume", menu.MenuScreens[1], (MenuState)19);
            menu.MenuScreens[1].AddMenuItem("AudioEffect Sound", menu.MenuScreens[1], (MenuState)18);
            menu.MenuScreens[1].AddMenuItem("AudioEffect Volume", menu.MenuScreens[1], (MenuState)20);
            for (int i = 0; i < 4; i++)
            {
                MenuScreen.MenuItem item = menu.MenuScreens[1].itemList[i];
                item.AddComboItems();
                if (i % 2 == 0)
                {
                    item.ComboItem.AddMenuItem("ON", menu.MenuScreens[1]);
                    item.ComboItem.AddMenuItem("OFF", menu.MenuScreens[1]);
                }
                else
                {
                    item.ComboItem.AddMenuItem("<||||>", menu.MenuScreens[1]);
                }
            }
            menu.MenuScreens[2].AddMenuItem("Resume", null, (MenuState)1, StateOfGame.Paused);
            menu.MenuScreens[2].AddMenuItem("Options", menu.MenuScreens[1], (MenuState)27, StateOfGame.Paused);
            menu.MenuScreens[2].AddMenuItem("Back To Menu", menu.MenuScreens[0], (MenuState)0, StateOfGame.MainMenu);
            menu.ActiveScreen = menu.MenuScreens[4];
            menu.ActiveScreen.WakeUp();
            menu.PauseScreen = menu.MenuScreens[2];
            menu.StartScreen = menu.MenuScreens[4];
            menu.HighScoreScreen = menu.MenuScreens[3];
            menu.SelectionSound = "selection";

            // The title page slides in.
            Frames(70);
        }

        public void Dispose()
        {
            Engine.GameScreens.Clear();
            InputQueue.Reset();
            Engine.TriggerState = TriggerStates.None;
            Engine.TriggerJob = TriggerJob.Off;
            Engine.StateOfGame = StateOfGame.None;
            Engine.LockGamePaddevice = false;
            Engine.GamePadDevice = null;
            Engine.GameSound = null;
            LevelManager.confirmExit = false;
            LevelManager.IsBacktoMenuCalled = false;
            LevelManager.LockTriggerStateOnce = false;
            LevelManager.StartLevelIndex = 0;
            LevelManager.decisionState = DecisionState.Pending;
            LevelManager.profileDecisionState = ProfileDecisionState.Pending;
            LevelManager.profileState = ProfileState.None;
            LevelManager.storageState = StorageState.None;
            LevelManager.signInBoxShown = false;
            LevelManager.device = null;
            ClearPool();
            MediaPlayer.IsMuted = muted;
            MediaPlayer.Volume = musicVolume;
            TerminalScreen.Reset();
            TerminalScreen.Output = null;
        }

        static void ClearPool()
        {
            ((Dictionary<string, object>)typeof(GlobalVariablePool)
                .GetField("globalVarPool", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                game.Tick();
            }
        }

        // A press is released on the second frame; a screen change then takes two one-second
        // transitions.
        void Press(Keys key)
        {
            Keyboard.Press(key, 1);
            Frames(130);
        }

        void Press(Buttons button)
        {
            GamePad.Press(button, 1);
            Frames(130);
        }

        void StartLevel()
        {
            Press(Keys.Enter);
            Press(Buttons.A);
        }

        [Fact]
        public void TitleLeadsToMainMenuOnEnterAndStart()
        {
            Assert.Contains("Matterhorn Ride", TerminalScreen.Text);

            Press(Keys.Enter);
            Assert.Same(menu.MenuScreens[0], menu.ActiveScreen);
            Assert.Contains("Main Menu", TerminalScreen.Text);

            Press(Keys.Escape);
            Assert.Same(menu.StartScreen, menu.ActiveScreen);
            Press(Buttons.Start);
            Assert.Same(menu.MenuScreens[0], menu.ActiveScreen);
        }

        [Fact]
        public void BackOnTitleAsksToQuit_NoReturns_YesQuits()
        {
            Press(Buttons.Back);
            Assert.Contains("Do You Want to Quit?", TerminalScreen.Text);

            Press(Buttons.B);
            Assert.DoesNotContain("Do You Want to Quit?", TerminalScreen.Text);
            Assert.Contains("Matterhorn Ride", TerminalScreen.Text);
            Assert.False(game.exited);

            Press(Keys.Escape);
            Press(Buttons.A);
            Assert.True(game.exited);
        }

        [Fact]
        public void UpDownMoveTheSelection_ASelects_BGoesBack()
        {
            Press(Keys.Enter);
            Press(Keys.Down);
            Assert.Equal(1, menu.ActiveScreen.selectedItem);
            Press(Buttons.DPadUp);
            Assert.Equal(0, menu.ActiveScreen.selectedItem);

            Press(Buttons.DPadDown);
            Press(Buttons.A);
            Assert.Same(menu.MenuScreens[1], menu.ActiveScreen);
            Assert.Contains("AudioEffect Volume", TerminalScreen.Text);

            Press(Buttons.B);
            Assert.Same(menu.MenuScreens[0], menu.ActiveScreen);
        }

        [Fact]
        public void SettingsCombosChangeMusicAndSound()
        {
            Press(Keys.Enter);
            Press(Keys.Down);
            Press(Keys.Enter);
            MediaPlayer.IsMuted = false;
            MediaPlayer.Volume = 0.5f;

            Press(Keys.Right);
            Assert.True(MediaPlayer.IsMuted);
            Press(Keys.Down);
            Press(Keys.Left);
            Assert.Equal(0.4f, MediaPlayer.Volume, 3);
            Press(Keys.Down);
            Press(Keys.Right);
            Assert.Equal(SoundStatus.Off, Engine.GameSound.SoundState);
            Press(Keys.Down);
            Press(Keys.Right);
            Assert.Equal(1.2f, Engine.GameSound.Volume, 3);
            Assert.Contains("<|||||>", TerminalScreen.Text);
        }

        [Fact]
        public void PlayGameStartsTheLevel_AndItsEndReturnsToTheMenu()
        {
            StartLevel();
            Assert.True(level.Initialized);
            Assert.True(level[1].Visible);
            Assert.Equal(StateOfGame.Game, Engine.StateOfGame);

            // As the games do: they set the level up, hide slot 1 while swapping screens, and
            // mark the ride's end.
            level.Initialized = false;
            level[1].Visible = false;
            Frames(1);
            Assert.True(level[1].Visible);
            Assert.False(level.Initialized);

            level.LevelThresholdReached = true;
            Frames(3);
            Assert.True(LevelManager.IsBacktoMenuCalled);
            Assert.False(level[1].Visible);
            Assert.Equal(LevelManagerState.Menu, levelManager.levelManagerState);
            Assert.Same(menu.MenuScreens[0], menu.ActiveScreen);
        }

        [Fact]
        public void StartDuringPlayOpensThePauseMenu()
        {
            StartLevel();
            level.Initialized = false;

            Press(Buttons.Start);
            Assert.Same(menu.PauseScreen, menu.ActiveScreen);
            Assert.Equal(StateOfGame.Paused, Engine.StateOfGame);
            Assert.False(level[1].Initialized);
            foreach (string item in new[] { "Resume", "Options", "Back To Menu" })
            {
                Assert.Contains(item, TerminalScreen.Text);
            }

            // Options and back leave the level paused.
            Press(Keys.Down);
            Press(Keys.Enter);
            Assert.Same(menu.MenuScreens[1], menu.ActiveScreen);
            Press(Keys.Escape);
            Assert.Same(menu.PauseScreen, menu.ActiveScreen);
            Assert.False(LevelManager.IsBacktoMenuCalled);

            Press(Keys.Enter);
            Assert.Equal(StateOfGame.Running, Engine.StateOfGame);
            Assert.Equal(LevelManagerState.GameState, levelManager.levelManagerState);
            Assert.True(level[1].Initialized);
            Assert.False(level.Initialized);

            Press(Keys.P);
            Press(Keys.Up);
            Press(Keys.Enter);
            Assert.True(LevelManager.IsBacktoMenuCalled);
            Assert.Same(menu.MenuScreens[0], menu.ActiveScreen);
        }

        [Fact]
        public void HighScoresAreSavedAndReadBackIntoTheHallOfFame()
        {
            bool trial = Guide.SimulateTrialMode;
            Guide.SimulateTrialMode = false;
            StorageDevice device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));
            string path;
            using (StorageContainer container = device.OpenContainer("Crazy Ride With Zombies"))
            {
                path = Path.Combine(container.Path, "highscores.lst");
            }
            byte[] saved = File.Exists(path) ? File.ReadAllBytes(path) : null;
            try
            {
                File.Delete(path);
                // 001's storage step after the title, then its ride end in full mode.
                for (int i = 0; i < 3 && LevelManager.decisionState != DecisionState.End; i++)
                {
                    levelManager.AskForStorage();
                    Frames(1);
                }
                Assert.NotNull(LevelManager.device);
                Frames(1);
                if (!Guide.IsTrialMode)
                {
                    HighScores.SaveHighScore("Rider", 421);
                    levelManager.SaveHighScores();
                }
                Assert.True(File.Exists(path));

                // A restart reads the file back.
                ClearPool();
                new HighScores(6, LevelManager.device);
                Press(Keys.Enter);
                Press(Keys.Up);
                Press(Keys.Enter);
                Assert.Same(menu.HighScoreScreen, menu.ActiveScreen);
                Assert.Contains("Rider", TerminalScreen.Text);
            }
            finally
            {
                Guide.SimulateTrialMode = trial;
                if (saved != null)
                {
                    File.WriteAllBytes(path, saved);
                }
                else
                {
                    File.Delete(path);
                }
            }
        }
    }
}
