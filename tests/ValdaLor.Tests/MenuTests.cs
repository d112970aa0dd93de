using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using ValdaLor;
using Xunit;

namespace ValdaLor.Tests
{
    /// <summary>
    /// The menu rules no game test reaches: the volume bars stop at their ends; the default profile
    /// keeps its name and the profiles are saved. The games' menus, settings, pause menu and Hall
    /// of Fame are played in the game tests.
    /// </summary>
    public class MenuTests : IDisposable
    {
        readonly float musicVolume = MediaPlayer.Volume;

        public void Dispose()
        {
            Engine.TriggerState = TriggerStates.None;
            Engine.TriggerJob = TriggerJob.Off;
            Engine.GameSound = null;
            MediaPlayer.Volume = musicVolume;
        }

        [Fact]
        public void VolumeBarsStopAtTheirEnds()
        {
            Engine.SetupEngine(new GraphicsDeviceManager(new Game()));
            SpriteFont font = Engine.Content.Load<SpriteFont>("Fonts/Default");
            Engine.Services.AddService(typeof(FontManager), new FontManager(ref font));
            Engine.GameSound = new Sound("GameAudio", Engine.BackgroundScreen);
            MenuSystem menu = new MenuSystem();
            menu.AddMenuScreen(ref font, "Settings", false, true, "", Color.White, null);
            MenuScreen settings = menu.MenuScreens[0];
            settings.AddMenuItem("BackGround Volume", settings, MenuState.BackGroundMusicVolume);
            settings.AddMenuItem("AudioEffect Volume", settings, MenuState.AudioEffectVolume);
            foreach (MenuScreen.MenuItem item in settings.itemList)
            {
                item.AddComboItems();
                item.ComboItem.AddMenuItem("<||||>", settings);
            }
            settings.windowState = WindowState.Active;

            // Music: 13 characters at most; effects: 12, their volume held at 2; both down to "<|>".
            Assert.Equal("<|||||||||||>", Press(settings, TriggerStates.RightReleased));
            Assert.Equal("<|>", Press(settings, TriggerStates.LeftReleased));
            Press(settings, TriggerStates.DownReleased, 1);
            Assert.Equal("<||||||||||>", Press(settings, TriggerStates.RightReleased));
            Assert.Equal(2f, Engine.GameSound.Volume);
            Assert.Equal("<|>", Press(settings, TriggerStates.LeftReleased));
        }

        [Fact]
        public void TheDefaultProfileKeepsItsNameAndProfilesAreSaved()
        {
            string file = Path.Combine(StorageContainer.TitleLocation, "Profiles.lst");
            GameScreen screen = new GameScreen("Profiles");
            try
            {
                new ProfileScreen(screen);
                HighScores.LoadDeafultPlayerData(5);
                Assert.Throws<Exception>(() => ProfileScreen.EditProfile("Player1", "Ann"));
                ProfileScreen.SaveProfile();
                Assert.Contains("<string>Player1</string>", File.ReadAllText(file));
            }
            finally
            {
                Engine.GameScreens.Remove(screen);
                File.Delete(file);
            }
        }

        /// <summary>
        /// A released key as the engine hands it to the active menu screen, then the selected bar.
        /// </summary>
        static string Press(MenuScreen screen, TriggerStates key, int times = 15)
        {
            for (int i = 0; i < times; i++)
            {
                Engine.TriggerState = key;
                Engine.TriggerJob = TriggerJob.On;
                screen.ProcessInput();
            }
            return screen.itemList[screen.selectedItem].ComboItem.ComboItems[0].itemText;
        }
    }
}
