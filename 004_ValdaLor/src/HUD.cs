#region File Description
//-----------------------------------------------------------------------------
// HUD.cs
//
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace ValdaLor
{
    /// <summary>
    ///  class HUD that has properties that represent the HUD Text.
    /// </summary>
    public class HUD : Component, I2DComponent
    {
        #region Declarations

        private GraphicsDevice device;
        private SpriteFont font;

        private string fontName = string.Empty;
        private string healthTextureName = string.Empty;

        /// <summary>
        /// False until the first Update. That first pass resets Util.TimeFlagStart so the countdown
        /// starts from the first frame this HUD is updated.
        /// </summary>
        internal bool startFlag = false;

        private SpriteBatch spriteBatch;

        private int howManyLives = 0;
        private int totalLives = 0;
        private int gameScore = 0;
        private string scoreString = null;
        private int howManySeconds = 0;
        private int totalSeconds = 0;

        private Texture2D healthTexture = null;
        private Texture2D timeTexture = null;

        /// <summary>
        /// Width in pixels of the health bar: 10 pixels per remaining life.
        /// </summary>
        private int healthBarLength;
        /// <summary>
        /// Width in pixels of the time bar: one pixel per remaining second.
        /// </summary>
        private int timeBarLengh;

        private string timeTextureName;

        private Rectangle bounds;

        #endregion

        #region Properties

        /// <summary>
        /// accessor and values for the sprite SpriteFont
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// Accessor and value for the loading of the font for the sprite.
        /// </summary>
        public string FontName
        {
            get { return fontName; }
            set
            {
                fontName = value;
                font = Engine.Services.GetService<FontManager>().GetFont(fontName);
            }
        }

        /// <summary>
        /// Accessor and value for the Number of lifes which will be displayed in the HUD
        /// </summary>
        public int Lives
        {
            get { return howManyLives; }
            set { howManyLives = value; }
        }

        /// <summary>
        /// Accessor and value for the variable that saves the game score
        /// </summary>
        public int GameScore
        {
            get { return gameScore; }
            set { gameScore = value; }
        }

        /// <summary>
        /// Accessor and value for the numnber of seconds which will be displayed in the HUD
        /// </summary>
        public int Seconds
        {
            get { return howManySeconds; }
            set { howManySeconds = value; }
        }

        /// <summary>
        /// Accessor and value for the Time Texture
        /// </summary>
        public string TimeTexture
        {
            get { return timeTextureName; }
            set
            {
                timeTextureName = value;
                // The texture is loaded from under "Content/" as soon as the name is set. Draw
                // only falls back to a plain green rectangle while this is still null.
                timeTexture = Engine.Content.Load<Texture2D>("Content/" + timeTextureName);
            }
        }

        /// <summary>
        /// Accessor and value for the Health Texture
        /// </summary>
        public string HealthTexture
        {
            get { return healthTextureName; }
            set
            {
                healthTextureName = value;
                // The texture is loaded from under "Content/" as soon as the name is set. Draw
                // only falls back to a plain red rectangle while this is still null.
                healthTexture = Engine.Content.Load<Texture2D>("Content/" + healthTextureName);
            }
        }

        /// <summary>
        /// Accessor and value for the total seconds the level the user has for the 
        /// current active level
        /// </summary>
        public int TotalSeconds
        {
            get { return totalSeconds; }
            set { totalSeconds = value; }
        }

        /// <summary>
        /// Accessor and value that hold the total of lives for the 
        /// current active level
        /// </summary>
        public int TotalLives
        {
            get { return totalLives; }
            set { totalLives = value; }
        }

        /// <summary>
        /// Accessor and value for the Rectangle of the HUD.
        /// </summary>
        public virtual Rectangle Rectangle
        {
            get { return bounds; }
            set { bounds = value; }
        }
        #endregion

        #region Constructors / Initializers
        /// <summary>
        /// Constructor for HUD. The HUD is initialized according to three 
        /// attributes on the constructor.
        /// The localHowManyLives represent the total of lifes the player has for 
        /// the current level, localHowManySeconds represent the total amount of time in seconds
        /// of the level, and the scoreString that represent the score achieved by the player while the level
        /// is completed or ellapse
        /// </summary>
        /// <param name="localHowManyLives"></param>
        /// <param name="localHowManySeconds"></param>
        /// <param name="scoreString"></param>
        public HUD(int localHowManyLives, int localHowManySeconds, string scoreString)
        {
            SetUp(localHowManyLives, localHowManySeconds, scoreString);
        }

        /// <summary>
        /// Constructor for HUD. The HUD is initialized according to three 
        /// attributes on the constructor.
        /// The localHowManyLives represent the total of lifes the player has for 
        /// the current level, localHowManySeconds represent the total amount of time in seconds
        /// of the level, and the scoreString that represent the score achieved by the player while the level
        /// is completed or ellapse
        /// </summary>
        /// <param name="localHowManyLives"></param>
        /// <param name="localHowManySeconds"></param>
        /// <param name="scoreString"></param>
        public HUD(int localHowManyLives,int localHowManySeconds, string scoreString, GameScreen parent)
            : base(parent)
        {
            SetUp(localHowManyLives, localHowManySeconds, scoreString);
        }

        /// <summary>
        /// Method that set up the HUD according to the parameters.
        /// </summary>
        /// <param name="localHowManyLives"></param>
        /// <param name="localHowManySeconds"></param>
        /// <param name="scoreString"></param>
        private void SetUp(int localHowManyLives, int localHowManySeconds, string scoreString)
        {
            // The current and total values both start from the same argument, so a new HUD begins
            // with full bars.
            howManyLives = localHowManyLives;
            totalLives = localHowManyLives;
            this.scoreString = scoreString;

            howManySeconds = localHowManySeconds;
            totalSeconds = localHowManySeconds;

            device = Engine.GraphicsDevice;
            font = Engine.Services.GetService<FontManager>().GetFont(fontName);
            spriteBatch = Engine.SpriteBatch;

            // Keeps this component from being disposed with ordinary components.
            IsDisposable = false;

            LoadContentForHUD();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method that loads the initial attributes of the HUD on creation
        /// </summary>
        private void LoadContentForHUD()
        {
            // For example, 3 lives give a 30 pixel health bar and 90 seconds give a 90 pixel time
            // bar.
            healthBarLength = howManyLives * 10;
            timeBarLengh = howManySeconds;
        }

        /// <summary>
        /// Method that can be called in order to update the HUD on a single 
        /// operation
        /// </summary>
        /// <param name="lives"></param>
        public void UpdateHUD(int lives)
        {
                howManyLives = lives;
        }

        /// <summary>
        /// Method that can be called in order to update the Time Attribute of the HUD 
        /// in one process
        /// </summary>
        /// <param name="timeSeconds"></param>
        public void UpdateHUDTime(int timeSeconds)
        {
                // This also replaces totalSeconds, so Update's countdown is then measured against
                // the new value rather than the one given at construction.
                howManySeconds = timeSeconds;
                totalSeconds = howManySeconds;
        }

        /// <summary>
        /// Method implemmented for Avionics
        /// </summary>
        public override void Update()
        {
            if(!startFlag)
            {
                Util.TimeFlagStart = false;
                startFlag = true;
            }

            // While Util reports the counter as still running against totalSeconds, the remaining
            // seconds are read back from Util and truncated to whole seconds.
            if(!Util.CheckTimeCounter(totalSeconds))
            {
                howManySeconds = (int)Util.CheckTimeCounterValue(totalSeconds);
            }
            
            // Bar widths are recomputed every frame, so changes made through Lives, UpdateHUD or
            // the countdown show on the next Draw.
            healthBarLength = howManyLives * 10;
            timeBarLengh = howManySeconds;

            // Zero or below counts as out, so a negative value from an outside setter still ends
            // the level.
            if (howManyLives <= 0)
            {
                Engine.TriggerState = TriggerStates.LevelLivesOver;
                Engine.TriggerJob = TriggerJob.On;
            }

            // The time check runs after the lives check. If both run out in the same frame,
            // TriggerState ends as LevelTimeOver.
            if (howManySeconds <= 0)
            {
                Engine.TriggerState = TriggerStates.LevelTimeOver;
                Engine.TriggerJob = TriggerJob.On;
            }
        }

        /// <summary>
        /// Method that is used in order to draw the HUD. 
        /// </summary>
        public override void Draw()
        {
            //Beginning of the Sprite Batch in material region
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            //Drawing of the lives String
            spriteBatch.DrawString(font, "Health :", new Vector2(0, 10), Color.Purple);
            // The fallback rectangle is created once and then cached in the field, so later frames
            // reuse it instead of building a new texture.
            healthTexture = healthTexture != null ? healthTexture : Util.DrawRectangle(Color.Red);
            spriteBatch.Draw(healthTexture, new Rectangle(80, 10, healthBarLength, 24), Color.White);

            //Drawing of the Time String
            spriteBatch.DrawString(font, "Time   :", new Vector2(0, 50), Color.Red);
            timeTexture = timeTexture != null ? timeTexture : Util.DrawRectangle(Color.Green);
            spriteBatch.Draw(timeTexture, new Rectangle(80, 50, timeBarLengh, 24), Color.White);

            //Drawing of the Score String
            spriteBatch.DrawString(font, "Score  :", new Vector2(0,30),Color.Red);
            // The score is looked up by name in GlobalVariablePool on every draw. The HUD keeps
            // only the key, never the value.
            spriteBatch.DrawString(font, GlobalVariablePool.GetValue(scoreString).ToString(), new Vector2(80, 30), Color.Red);

            //End of the sprite Batch
            spriteBatch.End();

            // SpriteBatch changes depth, blending and sampler states. These lines put them back in
            // the state 3D drawing expects, so models drawn after the HUD render correctly.
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.AlphaTestEnable = false;
            device.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            device.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

        }

        /// <summary>
        /// Virtual method implemmented according to the Avionics methodology. 
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// Methodo that is called when the resources are not used anymore. 
        /// Here de resources are liberated with the Dispose(bool disposing) method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Locking on the instance keeps two threads from releasing the textures at the same
            // time.
            lock (this)
            {
                if (disposing)
                {
                    // Release all the resources.
                    font = null;
                    healthTexture.Dispose();
                    healthTexture.Dispose();
                    timeTexture.Dispose();
                }
            }
        }
        #endregion
    }
}
