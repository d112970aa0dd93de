/*
 * Runs the game. If an exception escapes the run, it starts a second CatchException application
 * built from that exception instead. Both objects are disposed when their using blocks end.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ValdaLor;
using Microsoft.Xna.Framework.Media;

namespace BraraDor
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                using (Game2 game = new Game2())
                {
                    game.Run();
                }
            }
            catch (Exception ex)
            {
                // This handler catches only exceptions thrown while Game2 is constructed, runs or
                // is disposed.
                using (CatchException catchException = new CatchException(ex))
                {
                    catchException.Run();
                }
            }
           
        }
        
    }
}
