using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Tanks_Classic.Utils;
using Xunit;

namespace Tanks_Classic.Tests
{
    /// <summary>
    /// The full game's screens, each test beginning with its own call that makes the store
    /// stand-in answer "not a trial", and ending the same way the program runs: a trial.
    /// </summary>
    [Collection("Game")]
    public class FullVersionTests : IDisposable
    {
        readonly GameHarness h;

        public FullVersionTests()
        {
            // This must be set before the harness starts, since the Assert below reads
            // Config.IsTrial as false only once the game has seen the changed answer.
            Guide.SimulateTrialMode = false;
            h = new GameHarness();
            MenuTests.ToMainMenu(h);
            Assert.False(Config.IsTrial);
        }

        public void Dispose()
        {
            h.Dispose();
            Guide.SimulateTrialMode = true;
        }

        LevelSelectionScreen OpenMode(int mode)
        {
            Config.GuardarConfig();
            h.Tap(240, 370);
            h.WaitFor<ModeSelectionScreen>();
            // Mode rows are 100 px apart from y 200: mode 0 is at 200, 1 at 300 and 2 at 400.
            h.Tap(240, 200 + 100 * mode);
            return h.WaitFor<LevelSelectionScreen>();
        }

        GameplayScreen ThroughTankSelection()
        {
            h.TapButton(h.WaitFor<TankSelectionScreen>(), 0);
            return h.WaitFor<GameplayScreen>();
        }

        [Fact]
        public void LevelListShowsMedalsAndLocksAndStartsANormalLevel()
        {
            Config.UnlockedLevels = 3;
            Config.BronzeMedals[1] = true;
            LevelSelectionScreen list = OpenMode(0);
            List<Button> buttons = GameHarness.Field<List<Button>>(list, "buttonList");

            // The list scrolls with an upward swipe and back with a downward one.
            GameHarness.Drag(h, 240, 700, 300);
            // An upward drag of 400 px leaves the list scrolled past -300. The downward drag back
            // is followed by a wait for the scroll speed and the offset to both reach 0.
            Assert.True(GameHarness.Field<float>(list, "offset") < -300);
            GameHarness.Drag(h, 240, 200, 700);
            h.Until(() => GameHarness.Field<float>(list, "speed") == 0 && GameHarness.Field<float>(list, "offset") == 0);

            Assert.Equal(50, buttons.Count);
            Assert.True(buttons[0].Medal1 && !buttons[1].Medal1);
            Assert.Equal(3, buttons.Count(b => !b.IsLocked));

            // Button 4 is locked, so tapping it leaves the list on top; button 3 starts "Mission
            // 3" in normal mode.
            h.TapButton(list, 4);
            Assert.IsType<LevelSelectionScreen>(h.Top);
            h.TapButton(list, 3);
            GameplayScreen play = ThroughTankSelection();
            Assert.Equal(GameMode.NORMAL, GameHarness.Field<GameMode>(play, "mode"));
            Assert.Equal("Mission 3", GameHarness.Field<Level>(play, "level").LevelName);
        }

        [Fact]
        public void OldSchoolPlaysTheStyleOfTheLevelsWorld()
        {
            Config.ModeRetroUnlocked = true;
            Config.RetroUnlockedWorlds[0] = Config.RetroUnlockedWorlds[1] = true;
            LevelSelectionScreen list = OpenMode(1);
            // With worlds 0 and 1 unlocked, button 9 plays in MODE1991. After going back, button 2
            // plays in MODE1985.
            h.TapButton(list, 9);
            Assert.Equal(GameMode.MODE1991, GameHarness.Field<GameMode>(h.WaitFor<GameplayScreen>(), "mode"));
            h.Back();
            h.TapButton(h.WaitFor<LevelSelectionScreen>(), 2);
            Assert.Equal(GameMode.MODE1985, GameHarness.Field<GameMode>(h.WaitFor<GameplayScreen>(), "mode"));
        }

        [Fact]
        public void NightmarePlaysThroughTankSelection()
        {
            Config.ModeNightmareUnlocked = true;
            Config.NightmareUnlockedWorlds[0] = true;
            h.TapButton(OpenMode(2), 2);
            GameplayScreen play = ThroughTankSelection();
            Assert.Equal(GameMode.NIGHTMARE, GameHarness.Field<GameMode>(play, "mode"));
            // A Nightmare level started this way lets the AI have up to 4 tanks active at once.
            Assert.Equal(4, GameHarness.Field<AI>(play, "computer").MaxActiveTanks);
        }

        [Fact]
        public void AWonLevelSavesTheNextLevelItsMedalAndTheUnlocks()
        {
            Config.UnlockedLevels = 8;
            // Levels 1 to 7 already have bronze medals and 8 levels are open; winning level 8
            // completes the eight medals.
            for (int i = 1; i < 8; i++) Config.BronzeMedals[i] = true;
            h.TapButton(OpenMode(0), 8);
            GameplayScreen play = ThroughTankSelection();
            h.Tap(240, 300);
            AI computer = GameHarness.Field<AI>(play, "computer");
            // Each try destroys whatever enemy tanks are alive until the stats screen comes up,
            // which ends the level as won.
            h.Until(() =>
            {
                if (computer.ActiveTanks + computer.ActiveBonusTanks > 0) computer.DestroyLivinTanks();
                return h.Top is GameStatsScreen;
            }, 4000, 50);

            // Reloading shows what the win wrote to storage: level 9 open, the level 8 medal, tank
            // 4, both modes, and world 0 only in each mode's world list.
            Config.CargarConfig();
            Assert.Equal(9, Config.UnlockedLevels);
            Assert.True(Config.BronzeMedals[8]);
            Assert.True(Config.Tanks[4] && Config.ModeNightmareUnlocked && Config.ModeRetroUnlocked);
            Assert.True(Config.NightmareUnlockedWorlds[0] && Config.RetroUnlockedWorlds[0] && !Config.RetroUnlockedWorlds[1]);
        }

        [Fact]
        public void PacWarsListStartsALevelWithGhosts()
        {
            Config.ModePacWarsUnlocked = true;
            Config.GuardarConfig();
            h.Tap(240, 370);
            h.WaitFor<ModeSelectionScreen>();
            // The Pac-Wars row at y 500 opens its own level list rather than LevelSelectionScreen.
            h.Tap(240, 500);
            h.TapButton(h.WaitFor<PacmanLevelSelectionScreen>(), 1);
            GameplayScreen play = h.WaitFor<GameplayScreen>();
            Assert.Equal(GameMode.PACMAN, GameHarness.Field<GameMode>(play, "mode"));
            h.Tap(240, 300);
            AI computer = GameHarness.Field<AI>(play, "computer");
            // After the start tap, the wait lasts until an enemy is active, and its texture name
            // must contain "ghost".
            h.Until(() => computer.ActiveTanks > 0, 400);
            Assert.Contains("ghost", computer.GetEnemyTank().Properties.TankTexture);
        }

        [Fact]
        public void StatisticsPageShowsTheSavedTotals()
        {
            Config.TanksDestroyed[2] = 7;
            Config.Projectiles = 40;
            Config.Hits = 10;
            // Saving and reloading means the page shows totals read from storage. Accuracy is hits
            // over projectiles: 10 of 40 gives 25.0%.
            Config.GuardarConfig();
            Config.CargarConfig();
            h.Tap(360, 590);
            h.WaitFor<InfoScreen>();
            h.Tap(240, 300);
            ExtrasScreen stats = h.WaitFor<ExtrasScreen>();
            string[] lines = GameHarness.Field<List<MenuText>>(stats, "textList").Select(t => t.Text).ToArray();
            Assert.Contains("Projectiles fired: 40", lines);
            Assert.Contains("Accuracy: 25.0%", lines);
            Assert.Contains("   Total: 7", lines);
            h.Frames(30);
        }

        [Fact]
        public void EndScreenScrollsToItsEndAndReturnsToTheMainMenu()
        {
            Config.RestablecerGameStats();
            Config.Stats.Level = 50;
            Config.Stats.Victory = true;
            // The stats screen is pushed straight onto the manager with level 50 won. Its first
            // button must lead to EndScreen, which returns to the main menu on its own.
            h.Manager.AddScreen(new GameStatsScreen());
            h.TapButton(h.WaitFor<GameStatsScreen>(), 0);
            h.WaitFor<EndScreen>();
            h.Until(() => h.Top is MainMenuScreen, 3000, 100);
        }
    }
}
