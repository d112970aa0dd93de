/*
 * Counts drawn frames and shows the rate on screen. Draw increments a counter and prints the last
 * full-second total at screen position (1000, 32). Update accumulates elapsed game time and, once
 * more than one second has passed, publishes the count and restarts it. AssignParents adds the
 * counter to each given screen's component list unless it is already there.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ValdaLor;

public class FrameRateCounter : FpsCounter
{
    SpriteBatch spriteBatch;
    SpriteFont spriteFont;
    
    public int frameRate = 0;
    int frameCounter = 0;
    TimeSpan elapsedTime = TimeSpan.Zero;
    

    public FrameRateCounter()
    {
        spriteBatch = Engine.SpriteBatch;
        spriteFont = Engine.Services.GetService<FontManager>().GetFont("FPSFont");
    }

    public FrameRateCounter(GameScreen parent)
        : base(parent)
    {
        spriteBatch = Engine.SpriteBatch;
        spriteFont = Engine.Services.GetService<FontManager>().GetFont("FPSFont");
    }

    public override void Update()
    {       
        elapsedTime += Engine.GameTime.ElapsedGameTime;

        // Subtracting one second instead of zeroing keeps the overshoot, so an elapsed 1.02 s
        // carries 0.02 s into the next window.
        if (elapsedTime > TimeSpan.FromSeconds(1))
        {
            elapsedTime -= TimeSpan.FromSeconds(1);
            frameRate = frameCounter;
            frameCounter = 0;
        }
    }

    public void AssignParents(params GameScreen[] parents)
    {
        for (int i = 0; i < parents.Length; i++)
        {
            if (!parents[i].components.Contains(this))
            {
                parents[i].components.Add(this);
            }
        }
    }

    public void Draw()
    {
        frameCounter++;

        string fps = string.Format("fps: {0}", frameRate);
        // When "FPSFont" was not found no text is drawn, but frames are still counted.
        if (spriteFont != null)
        {
            Engine.SpriteBatch.DrawString(spriteFont, fps, new Vector2(1000, 32), Color.White);
        }
    }
}
