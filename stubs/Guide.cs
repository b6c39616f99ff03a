// Stand-in for the phone marketplace's licence and store (XNA GamerServices Guide), which does
// not exist on this desktop. It always answers "trial" (unpaid); only a test's own call to
// SimulateTrialMode changes that. ShowMarketplace writes one line and changes nothing.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static bool isTrialMode = true;

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }

        public static bool SimulateTrialMode
        {
            get { return isTrialMode; }
            set { isTrialMode = value; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace asked for " + player + ": no store here, the game stays a trial.");
        }
    }
}
