/*
 * Bundles one game's results, such as victory, level, time, shots, hits and score.
 */
using System;
namespace Tanks_Classic.Utils
{
    public struct GameStats
    {
        //player and enemy 
        public bool Victory;
        public int Level;
        /// <summary>
        /// Null in a default struct until an array is assigned.
        /// </summary>
        public int[] EnemyTanksDestroyed;
        public TimeSpan TimeSpent;
        public int Projectiles;
        public int Hits;
        public int TimesHit;
        public int[] Items;
        public int Score;
        public int LastScore;
        public int Multiplier;
        public int SurvivalLevel;
    }
}
