/*
 * Checks what follows the end of a level, through the real screens: the results screen's buttons
 * after a victory and after a defeat, locked and free tanks in tank selection, the last trial
 * level leading to purchase, survival waves and their score table, and codes typed by holding
 * level buttons. Levels are started through the shared routes of MenuTests and GameplayTests, and
 * Win ends one by destroying the enemies on the field until the results screen shows. Buttons are
 * found by their LevelNumber, which on the results screen numbers an action rather than a level.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input.Touch;
using Tanks_Classic.Utils;
using Xunit;

namespace Tanks_Classic.Tests
{
    /// <summary>
    /// Results screen, survival, tank selection and codes, through the real screens.
    /// </summary>
    [Collection("Game")]
    public class ResultsTests
    {
        static GameStatsScreen Win(GameHarness h, GameplayScreen play)
        {
            AI computer = GameHarness.Field<AI>(play, "computer");
            h.Until(() =>
            {
                // Destroys whatever is on the field each frame, counting bonus tanks too, until
                // the results screen is on top, for at most 4000 frames of 50 ms.
                if (computer.ActiveTanks + computer.ActiveBonusTanks > 0) computer.DestroyLivinTanks();
                return h.Top is GameStatsScreen;
            }, 4000, 50);
            return (GameStatsScreen)h.Top;
        }

        [Fact]
        public void ResultsAfterAVictoryContinueToTheNextLevel()
        {
            using (GameHarness h = new GameHarness())
            {
                GameStatsScreen results = Win(h, GameplayTests.StartTrialLevel2(h));
                // The stats keep the number of the level just played.
                Assert.Equal(2, Config.Stats.Level);
                // After a victory the screen offers buttons 0, 1 and 2; 0 goes on to the next
                // level.
                Assert.Equal(new[] { 0, 1, 2 }, GameHarness.Field<List<Button>>(results, "buttonList").Select(b => b.LevelNumber));
                h.TapButton(results, 0);
                GameplayScreen next = h.WaitFor<GameplayScreen>();
                Assert.Equal("Trial mission 3", GameHarness.Field<Level>(next, "level").LevelName);
            }
        }

        [Fact]
        public void ResultsAfterADefeatRestartOrGoBack()
        {
            using (GameHarness h = new GameHarness())
            {
                GameplayScreen play = GameplayTests.StartTrialLevel2(h);
                Human player = GameHarness.Field<Human>(play, "player");
                while (player.Tank.CurrentState != TankState.Dead) player.Tank.Hit(null);
                GameStatsScreen results = h.WaitFor<GameStatsScreen>();
                // After a defeat there is no button 0: 1 replays the same level and 2 returns to
                // the level list.
                Assert.Equal(new[] { 1, 2 }, GameHarness.Field<List<Button>>(results, "buttonList").Select(b => b.LevelNumber));
                h.TapButton(results, 1);
                play = h.WaitFor<GameplayScreen>();
                Assert.Equal("Trial mission 2", GameHarness.Field<Level>(play, "level").LevelName);

                // The replayed level waits for the starting tap, as the first time.
                h.Tap(240, 300);
                player = GameHarness.Field<Human>(play, "player");
                while (player.Tank.CurrentState != TankState.Dead) player.Tank.Hit(null);
                h.TapButton(h.WaitFor<GameStatsScreen>(), 2);
                h.WaitFor<TrialLevelSelectionScreen>();
            }
        }

        [Fact]
        public void TrialLevelTenGoesThroughTankSelectionAndItsVictoryToThePurchaseScreen()
        {
            using (GameHarness h = new GameHarness())
            {
                MenuTests.ToMainMenu(h);
                Config.TrialUnlockedLevels = 10;
                // Level 10 is unlocked and tank 5 locked, so tank selection can be tried with both
                // a locked and a free tank.
                Config.Tanks[5] = false;
                TrialLevelSelectionScreen list = MenuTests.OpenTrialList(h);
                // Dragging from y 750 up to 150 scrolls the list; 60 frames run before button 10
                // is tapped.
                GameHarness.Drag(h, 240, 750, 150);
                h.Frames(60);
                h.TapButton(list, 10);
                TankSelectionScreen tanks = h.WaitFor<TankSelectionScreen>();

                // Locked tank 5 leaves tank selection on top; free tank 2 starts the level.
                h.TapButton(tanks, 5);
                Assert.IsType<TankSelectionScreen>(h.Top);
                h.TapButton(tanks, 2);
                GameplayScreen play = h.WaitFor<GameplayScreen>();
                Assert.Equal(2, Config.PlayerTankID);
                // Level 10 runs in MODE1991 with the tank picked.
                Assert.Equal(GameMode.MODE1991, GameHarness.Field<GameMode>(play, "mode"));

                h.Tap(240, 300);
                // Continuing after the victory on level 10 leads to the purchase screen.
                h.TapButton(Win(h, play), 0);
                h.WaitFor<PurchaseScreen>();
            }
        }

        [Fact]
        public void SurvivalRaisesWavesScoresWithTheMultiplierAndEntersTheTable()
        {
            using (GameHarness h = new GameHarness())
            {
                MenuTests.ToMainMenu(h);
                h.Tap(240, 370);
                h.WaitFor<ModeSelectionScreen>();
                // The same (240, 600) button as in MenuTests leads to tank selection and a level
                // with survival waves; tank 1 is picked.
                h.Tap(240, 600);
                h.TapButton(h.WaitFor<TankSelectionScreen>(), 1);
                GameplayScreen play = h.WaitFor<GameplayScreen>();
                AI computer = GameHarness.Field<AI>(play, "computer");
                Level level = GameHarness.Field<Level>(play, "level");
                Assert.Equal(1, computer.SurvivalLevel);

                // Kills one at a time: every third raises the multiplier.
                while (computer.SurvivalLevel < 6)
                {
                    // 100 ms frames give new enemies time to come out, and at most one tank is
                    // destroyed per frame, so kills are counted one by one until wave 6.
                    h.Frames(1, 100);
                    if (computer.ActiveTanks > 0) computer.GetEnemyTank().Destroy();
                }
                Assert.True(Config.Stats.Multiplier > 1);
                Assert.True(Config.Stats.Score > 0);
                // After five waves the tile at (4, 5) must read WallState3.
                Assert.Equal(TileType.WallState3, level.GetTileType(4, 5));

                int score = Config.Stats.Score;
                Human player = GameHarness.Field<Human>(play, "player");
                while (player.Tank.CurrentState != TankState.Dead) player.Tank.Hit(null);
                h.WaitFor<GameStatsScreen>();
                // The first row of the survival table holds the score reached, wave 6 and the
                // number of the tank button tapped.
                Assert.Equal(score, Config.SurvivalScores[0]);
                Assert.Equal(6, Config.SurvivalScoreLevel[0]);
                Assert.Equal(1, Config.SurvivalScoreTanks[0]);
            }
        }

        [Fact]
        public void CodesEnteredOnTheLevelListReachTheLevel()
        {
            using (GameHarness h = new GameHarness())
            {
                MenuTests.ToMainMenu(h);
                Config.TrialUnlockedLevels = 8;
                TrialLevelSelectionScreen list = MenuTests.OpenTrialList(h);
                // Each digit is a level button held until it no longer shows as pressed; after the
                // four digits a tap on level 2 starts it with the code applied.
                foreach (int digit in new[] { 3, 1, 4, 1 }) h.TapButton(list, digit, hold: true);
                h.TapButton(list, 2);
                GameplayScreen play = h.WaitFor<GameplayScreen>(400);
                // The first code turns on atmospheric effect 3 for the level.
                Assert.Equal(3, GameHarness.Field<Level>(play, "level").AtmosphericEffect);
                Assert.True(GameHarness.Field<bool>(play, "atmosphereActivated"));

                // Back from the level returns to the list, where the second code is entered.
                h.Back();
                list = h.WaitFor<TrialLevelSelectionScreen>();
                foreach (int digit in new[] { 1, 6, 1 }) h.TapButton(list, digit, hold: true);
                // The list is scrolled from y 750 to 350 before digit 8 is held and level 5
                // tapped.
                GameHarness.Drag(h, 240, 750, 350);
                h.Frames(60);
                h.TapButton(list, 8, hold: true);
                h.TapButton(list, 5);
                play = h.WaitFor<GameplayScreen>(400);
                // The second code sets godMode on the player.
                Assert.True(GameHarness.Field<Human>(play, "player").godMode);
            }
        }
    }
}
