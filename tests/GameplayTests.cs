using System.Linq;
using Microsoft.Xna.Framework;
using Tanks_Classic.Utils;
using Xunit;

namespace Tanks_Classic.Tests
{
    [Collection("Game")]
    public class GameplayTests
    {
        /// <summary>From the main menu through mode selection to trial level 2, started.</summary>
        internal static GameplayScreen StartTrialLevel2(GameHarness h)
        {
            MenuTests.ToMainMenu(h);
            Config.TrialUnlockedLevels = 2;
            h.TapButton(MenuTests.OpenTrialList(h), 2);
            GameplayScreen play = h.WaitFor<GameplayScreen>();
            h.Tap(240, 300);
            return play;
        }

        [Fact]
        public void TrialLevelPlaysFromStartToVictory()
        {
            using (GameHarness h = new GameHarness())
            {
                GameplayScreen play = StartTrialLevel2(h);
                Human player = GameHarness.Field<Human>(play, "player");
                AI computer = GameHarness.Field<AI>(play, "computer");
                Level level = GameHarness.Field<Level>(play, "level");
                Assert.Equal("Trial mission 2", level.LevelName);
                Assert.Equal(PlayerState.Playing, player.state);
                Assert.Equal(level.HumanStartPoint, player.Tank.LogicPosition);

                // An enemy comes out of an entrance.
                h.Until(() => computer.ActiveTanks + computer.ActiveBonusTanks > 0, 800);
                Point spawn = computer.GetEnemyTank().LogicPosition;
                Assert.Equal(TileType.StartPointIA, level.GetTileType(spawn.X, spawn.Y));

                // Turned up with the pad, the tank fires at the wall three tiles above it.
                h.Touch(Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Pressed, 77, 670);
                h.Until(() => player.Tank.Direction == GameConstants.UP, 100);
                h.Touch(Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Released, 77, 670);
                h.Frames(2);
                h.Tap(413, 723);
                h.Until(() => level.GetTileType(4, 8) == TileType.WallState2, 100);

                // Every enemy destroyed gives the victory, which unlocks the next trial level.
                h.Until(() =>
                {
                    if (computer.ActiveTanks > 0) computer.DestroyLivinTanks();
                    return h.Top is GameStatsScreen;
                }, 2000, 50);
                Assert.True(Config.Stats.Victory);
                Assert.Equal(3, Config.TrialUnlockedLevels);
                Config.CargarConfig();
                Assert.Equal(3, Config.TrialUnlockedLevels);
            }
        }

        [Fact]
        public void LosingTheTankIsADefeat()
        {
            using (GameHarness h = new GameHarness())
            {
                GameplayScreen play = StartTrialLevel2(h);
                Human player = GameHarness.Field<Human>(play, "player");
                while (player.Tank.CurrentState != TankState.Dead) player.Tank.Hit(null);

                h.WaitFor<GameStatsScreen>(400);
                Assert.False(Config.Stats.Victory);
                Assert.Equal(0, player.Lives);
                Assert.Equal(2, Config.TrialUnlockedLevels);
            }
        }
    }
}
