using System;

namespace platformer01
{
    static class Program
    {
        /// <summary>
        /// Runs the game alone, or with IP PORT NAME joined to that server's lobby.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            using (Game1 game = new Game1(args))
            {
                game.Run();
            }
        }
    }
}
