/*
 * Base class for test classes that run a game of type TGame one frame at a time through Tick, read
 * its private fields by reflection, and put the static engine, level, media and guide state back
 * after each test. A derived test assigns game, steps it with Run or RunUntil, and checks State,
 * fields read through the indexer, or Shows. Dispose calls EndGame, which disposes the game and
 * sets every static listed there to a fixed value, so the next test does not inherit what this one
 * changed.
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

namespace GameTesting
{
    /// <summary>
    /// Plays a game in the game test projects: frames through Tick(), its private state, and the
    /// static engine and stand-in state a game leaves behind, put back after each test.
    /// </summary>
    public abstract class GameDriver<TGame> : IDisposable where TGame : Game
    {
        /// <summary>
        /// These flags cover public and non-public, instance and static members, so Get finds
        /// private instance fields and the pool lookup finds a private static one.
        /// </summary>
        protected const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        protected TGame game;

        protected GameDriver()
        {
            // Terminal output is thrown away while a driver lives, and Dispose sets it back to
            // null.
            TerminalScreen.Output = TextWriter.Null;
        }

        public virtual void Dispose()
        {
            EndGame();
            TerminalScreen.Output = null;
        }

        protected void EndGame()
        {
            // game stays null when a test never builds one; the statics below are reset either
            // way.
            if (game != null)
                game.Dispose();
            InputQueue.Reset();
            Engine.GameScreens.Clear();
            Engine.TriggerState = TriggerStates.None;
            Engine.TriggerJob = TriggerJob.Off;
            Engine.StateOfGame = StateOfGame.None;
            Engine.LockGamePaddevice = false;
            Engine.IsPaused = false;
            LevelManager.confirmExit = false;
            LevelManager.IsBacktoMenuCalled = false;
            LevelManager.LockTriggerStateOnce = false;
            LevelManager.decisionState = default(DecisionState);
            LevelManager.storageState = StorageState.None;
            LevelManager.device = null;
            ((Dictionary<string, object>)typeof(GlobalVariablePool).GetField("globalVarPool", All).GetValue(null)).Clear();
            MediaPlayer.IsMuted = false;
            MediaPlayer.Volume = 1f;
            Guide.SimulateTrialMode = true;
            TerminalScreen.Reset();
        }

        protected static object Get(object o, string name)
        {
            // The field is looked up on the runtime type of o. A null o or a name that GetField
            // cannot find ends in a NullReferenceException, because the code calls into the null
            // value.
            return o.GetType().GetField(name, All).GetValue(o);
        }

        protected object this[string name]
        {
            get { return Get(game, name); }
        }

        protected string State
        {
            // The game's gameState field as text; for an enum this is the member's name.
            get { return this["gameState"].ToString(); }
        }

        protected static bool Shows(string text)
        {
            // Matches any substring of the whole terminal text, not a single line.
            return TerminalScreen.Text.Contains(text);
        }

        protected void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                game.Tick();
        }

        protected void RunUntil(Func<bool> done, int max = 3000)
        {
            // done is checked before each tick, so a condition that already holds runs no frames.
            // The loop stops after max ticks at most, 3000 by default, and the assert then fails
            // if done is still false.
            for (int i = 0; i < max && !done(); i++)
                game.Tick();
            Assert.True(done());
        }
    }
}
