using System;
using System.IO;

namespace Tanks_Classic
{
    static class Program
    {
        /// <summary>
        /// Runs the game in the program's own folder, since the level and particle files are read
        /// by paths relative to it, with the phone stand-in for the touch screen and Back key.
        /// </summary>
        static void Main()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            using (TanksGame game = new TanksGame())
            {
                game.Components.Add(new PhoneStandIn(game));
                game.Run();
            }
        }
    }
}
