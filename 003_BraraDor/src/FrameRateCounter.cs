/*
 * Counts the frames drawn and shows the count from the last completed second as on-screen text.
 * Draw increments the counter on each call. Update adds up elapsed game time, and once more than
 * one second has built up it moves the counter into the displayed rate and restarts the count.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ValdaLor;

public class FrameRateCounter : ValdaLor.FpsCounter
{
    

    SpriteBatch spriteBatch;
    SpriteFont spriteFont;

    int frameRate = 0;
    int frameCounter = 0;
    TimeSpan elapsedTime = TimeSpan.Zero;
    public FrameRateCounter()
    {
        spriteBatch = Engine.SpriteBatch;
        spriteFont = Engine.Services.GetService<FontManager>().GetFont("FPSFont");
    }

    public FrameRateCounter(GameScreen parent):base(parent)
    {
        spriteBatch = Engine.SpriteBatch;
        spriteFont = Engine.Services.GetService<FontManager>().GetFont("FPSFont");
    }

    public override void Update()
    {
        elapsedTime += Engine.GameTime.ElapsedGameTime;

        if (elapsedTime > TimeSpan.FromSeconds(1))
        {
            // Subtracting one second keeps the overshoot instead of dropping it: 1.02 s of
            // accumulated time carries 0.02 s into the next window.
            elapsedTime -= TimeSpan.FromSeconds(1);
            frameRate = frameCounter;
            frameCounter = 0;
        }
        
    }

    public void AssignParents(params GameScreen[] parents)
    {
        for (int i = 0; i < parents.Length; i++)
        {
            // The Contains check keeps the counter from being added twice to a screen that is
            // passed more than once or already holds it.
            if (!parents[i].components.Contains(this))
            {
                parents[i].components.Add(this);
            }
        }
    }
    #region "Framework Functions"

    public void Draw()
    {
        frameCounter++;

        var fps = string.Format("fps: {0}", frameRate);

        if (spriteFont != null)
        {
            Engine.SpriteBatch.DrawString(spriteFont, fps, new Vector2(1000, 32), Color.Black);
        }
    }

    #endregion

}
