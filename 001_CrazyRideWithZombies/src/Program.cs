#region Using Statements
using ValdaLor;
#endregion

namespace CrazyRideWithZombies
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
           

            using (Game2 Game = new Game2())
            {
                Game.Run();
            }
        }
    }
#endif
}
