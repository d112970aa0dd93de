using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// Holds the menu screens and runs the active one: its transition, its input and the change
    /// to the screen it leads to. Screens are indexed in the order AddMenuScreen built them.
    /// </summary>
    public class MenuSystem
    {
        List<MenuScreen> menuScreens = new List<MenuScreen>();
        internal MenuScreen activeScreen;
        // The screen to show once the active one has finished sliding out.
        MenuScreen nextScreen;

        public MenuScreen StartScreen;
        public MenuScreen PauseScreen;
        public MenuScreen HighScoreScreen;

        public MenuState MenuState = MenuState.MenuState;
        public string PlayerName;
        public bool IsPaused;
        // Set while the quit or save prompt is up: the screens read no input.
        public bool BlocksUpdate;

        // Copied into each screen when it is built.
        public Color BaseColor = Color.White;
        public Color SelectedColor = Color.Red;
        public Color GradedColor = Color.DarkGray;

        // Cue played when the highlight or a combo value changes; empty plays none.
        public string SelectionSound = String.Empty;
        public Texture2D selectionTexture;
        public Texture2D emptyMedalTexture;
        public Texture2D bronzeMedalTexture;
        public Texture2D silverMedalTexture;
        public Texture2D goldMedalTexture;

        // Index of the screen whose items are player names; -1 when there is none.
        public int gameProfileScreenIndex = -1;
        public MenuScreen.MenuItem DifficultyInfoItem;
        public MenuScreen.MenuItem InvertYItem;

        public List<MenuScreen> MenuScreens
        {
            get { return menuScreens; }
        }

        /// <summary>
        /// Setting the active screen drops any screen change still waiting.
        /// </summary>
        public MenuScreen ActiveScreen
        {
            get { return activeScreen; }
            set
            {
                activeScreen = value;
                nextScreen = null;
            }
        }

        public void AddMenuScreen(ref SpriteFont font, string title, bool selectionEnabled, bool backEnabled,
            string selectionText, Color selectionTextColor, Texture2D background, bool isStaticPage = false)
        {
            MenuScreen screen = new MenuScreen(this, font, title, selectionEnabled, backEnabled,
                selectionText, selectionTextColor, background);
            screen.isStaticPage = isStaticPage;
            menuScreens.Add(screen);
        }

        /// <summary>
        /// Runs once a frame while the menus are up. A screen other than the active one returned by
        /// ProcessInput replaces it after the active one's closing transition; null (leaving the
        /// menus) keeps it.
        /// </summary>
        public void UpdateMenu()
        {
            activeScreen.Update(Engine.GameTime.ElapsedGameTime.TotalMilliseconds);
            MenuScreen screen = activeScreen.ProcessInput();
            if (screen != null && screen != activeScreen)
            {
                nextScreen = screen;
                activeScreen.windowState = WindowState.Ending;
            }

            if (nextScreen != null && activeScreen.windowState == WindowState.Inactive)
            {
                activeScreen = nextScreen;
                nextScreen = null;
                activeScreen.WakeUp();
            }
        }

        /// <summary>
        /// Draws the active screen inside the caller's SpriteBatch.Begin/End.
        /// </summary>
        public void Draw()
        {
            activeScreen.Draw();
        }
    }
}
