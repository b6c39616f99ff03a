/*
 * Tests saved data through Config's static state and the real isolated store, so most tests begin
 * by deleting both save files and reloading. A test sets values in memory, writes them with
 * GuardarConfig, overwrites some in memory, then reads them back with CargarConfig, so each
 * assertion proves its value came from the file. The Collection attribute puts these in xUnit's
 * "Game" collection, whose tests do not run in parallel with each other; this matters because they
 * share Config.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Tanks_Classic.Utils;
using Xunit;

namespace Tanks_Classic.Tests
{
    /// <summary>
    /// Saved data (settings, progress, statistics, survival table) through Config's own code and
    /// its real isolated storage.
    /// </summary>
    [Collection("Game")]
    public class ConfigTests
    {
        /// <summary>
        /// Removes both files Config uses, "datos" and "survivaldata", so the next CargarConfig
        /// finds no saved data.
        /// </summary>
        static void DeleteSaves()
        {
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (string name in new[] { "datos", "survivaldata" })
                if (storage.FileExists(name)) storage.DeleteFile(name);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MissingOrDamagedFilesGiveTheDefaults(bool damaged)
        {
            // Runs twice: once with no file at all, and once with a "datos" file whose lines do
            // not parse as the saved values.
            DeleteSaves();
            if (damaged)
            {
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                using (StreamWriter file = new StreamWriter(storage.CreateFile("datos")))
                    file.Write("garbage\n\u0001\n12x\n");
            }
            // Non-default values are set before loading, so each assertion shows that CargarConfig
            // reset the value rather than left it alone.
            Config.Sound = false;
            Config.UnlockedLevels = 7;
            Config.TrialUnlockedLevels = 5;
            Config.SurvivalScores[0] = 99;

            Config.CargarConfig();

            Assert.True(Config.Sound);
            Assert.Equal(1, Config.UnlockedLevels);
            Assert.Equal(1, Config.TrialUnlockedLevels);
            Assert.Equal(ControlScheme.VIRTUAL_PAD, Config.Control);
            Assert.Equal(0, Config.BronzeMedalNumber);
            Assert.Equal(0, Config.SurvivalScores[0]);
            Assert.True(Config.IsTrial);
            // The range 0..5 takes elements 0 to 4: the first four tanks are owned from the start
            // and the fifth is not. This check runs only for the missing-file case.
            if (!damaged) Assert.Equal(new[] { true, true, true, true, false }, Config.Tanks[0..5]);
        }

        [Fact]
        public void SavedValuesReadBackTheSame()
        {
            DeleteSaves();
            Config.CargarConfig();
            Config.Sound = false;
            Config.Control = ControlScheme.MIXED;
            Config.PlayerTankID = 3;
            Config.UnlockedLevels = 12;
            Config.TrialUnlockedLevels = 4;
            Config.BronzeMedals[5] = true;
            Config.GoldMedals[50] = true;
            Config.TanksDestroyed[7] = 11;
            // This value is larger than int can hold, so it checks that the projectile total is
            // saved and read as a long.
            Config.Projectiles = 1234567890123;
            Config.TotalSpentTime = TimeSpan.FromMilliseconds(65000);
            Config.Tanks[9] = true;
            Config.ModeRetroUnlocked = true;
            Config.SurvivalScores[0] = 500;
            Config.SurvivalMaxLevel = 6;
            Config.GuardarConfig();

            // These in-memory changes are undone only if CargarConfig reads the saved values back
            // over them.
            Config.Sound = true;
            Config.Control = ControlScheme.VIRTUAL_PAD;
            Config.UnlockedLevels = 1;
            Config.BronzeMedals[5] = false;
            Config.Projectiles = 0;
            Config.SurvivalScores[0] = 0;
            Config.CargarConfig();

            Assert.False(Config.Sound);
            Assert.Equal(ControlScheme.MIXED, Config.Control);
            Assert.Equal(3, Config.PlayerTankID);
            Assert.Equal(12, Config.UnlockedLevels);
            Assert.Equal(4, Config.TrialUnlockedLevels);
            Assert.True(Config.BronzeMedals[5]);
            // The counts come from the loaded arrays: one bronze medal (index 5) gives 1, one gold
            // medal (index 50) gives 1, and 11 tanks destroyed at index 7 give a total of 11.
            Assert.Equal(1, Config.BronzeMedalNumber);
            Assert.Equal(1, Config.GoldMedalNumber);
            Assert.Equal(11, Config.TotalTanksDestroyed);
            Assert.Equal(1234567890123, Config.Projectiles);
            Assert.Equal(65000, Config.TotalSpentTime.TotalMilliseconds);
            Assert.Equal(1, Config.UnlockedTanks);
            Assert.True(Config.ModeRetroUnlocked);
            Assert.Equal(500, Config.SurvivalScores[0]);
            Assert.Equal(6, Config.SurvivalMaxLevel);
        }

        /// <summary>
        /// Fills a fresh game-stats record with one run's result, then applies it. This is what
        /// puts the run into the survival table.
        /// </summary>
        static void EndSurvivalRun(int score, int level, bool victory)
        {
            Config.RestablecerGameStats();
            Config.Stats.Score = score;
            Config.Stats.SurvivalLevel = level;
            Config.Stats.Victory = victory;
            Config.AplicarGameStats();
        }

        [Fact]
        public void SurvivalTableKeepsOrderAndMarksAVictoryAtTwenty()
        {
            DeleteSaves();
            Config.CargarConfig();
            // Config.Mode is shared static state, so the test sets it back to 0 at its end.
            Config.Mode = 4;
            Config.PlayerTankID = 2;

            EndSurvivalRun(300, 4, false);
            EndSurvivalRun(500, 20, true);
            EndSurvivalRun(400, 8, false);
            EndSurvivalRun(0, 1, false);

            // The runs were entered as 300, 500, 400, 0 and come back sorted from high to low.
            // Each level stays with its own score. The victory at level 20 is shown as 21, yet
            // SurvivalMaxLevel keeps 20. The top entry also records the tank id that was set, 2.
            Assert.Equal(new[] { 500, 400, 300, 0 }, Config.SurvivalScores[0..4]);
            Assert.Equal(new[] { 21, 8, 4, 1 }, Config.SurvivalScoreLevel[0..4]);
            Assert.Equal(2, Config.SurvivalScoreTanks[0]);
            Assert.Equal(20, Config.SurvivalMaxLevel);
            Config.Mode = 0;
        }

        [Fact]
        public void UnlockRulesGiveTheirTanksAndModes()
        {
            DeleteSaves();
            Config.CargarConfig();
            // Medals 1 to 8, 51 unlocked levels and tank 11 already owned are the conditions given
            // to the unlock check.
            for (int i = 1; i <= 8; i++) Config.BronzeMedals[i] = true;
            Config.UnlockedLevels = 51;
            Config.Tanks[11] = true;

            var unlocks = Config.ChequearDesbloqueos();

            // The unlock codes come back in this order. The check also sets tanks 4 and 5 and the
            // three mode flags. A second call returns none, because everything is already granted.
            Assert.Equal(new[] { 4, 5, 20, 30, 21, 22, 23, 24, 25, 40 }, unlocks);
            Assert.True(Config.Tanks[4] && Config.Tanks[5]);
            Assert.True(Config.ModeRetroUnlocked && Config.ModeNightmareUnlocked && Config.ModePacWarsUnlocked);
            Assert.Empty(Config.ChequearDesbloqueos());
        }
    }
}
