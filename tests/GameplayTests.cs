/*
 * Plays trial level 2 through the real screens and checks how a fight runs: an enemy coming out of
 * an entrance, the pad and fire touches, a victory that unlocks and saves the next level, a defeat
 * that does not, and how the DumbTank controller handles a stalled tank and a visible player. Each
 * test opens a GameHarness, reaches a running level through StartTrialLevel2, and reads or sets
 * private fields by name through the harness's reflection helpers. The tank tests skip whole
 * frames and call DumbTank and Tank directly with a fixed 16 ms GameTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Tanks_Classic.Utils;
using Xunit;

namespace Tanks_Classic.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so tests sharing the harness's
    /// single static game never step it at the same time.
    /// </summary>
    [Collection("Game")]
    public class GameplayTests
    {
        /// <summary>From the main menu through mode selection to trial level 2, started.</summary>
        internal static GameplayScreen StartTrialLevel2(GameHarness h)
        {
            MenuTests.ToMainMenu(h);
            // The harness has just reset the saved game, so level 2 is unlocked here for its
            // button to take the tap.
            Config.TrialUnlockedLevels = 2;
            h.TapButton(MenuTests.OpenTrialList(h), 2);
            GameplayScreen play = h.WaitFor<GameplayScreen>();
            // This tap in the middle of the screen, once the gameplay screen is on top, is what
            // the summary counts as starting the level.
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
                // The player begins on the level's human start point.
                Assert.Equal(level.HumanStartPoint, player.Tank.LogicPosition);

                // An enemy comes out of an entrance.
                h.Until(() => computer.ActiveTanks + computer.ActiveBonusTanks > 0, 800);
                // The first enemy must stand on a tile the map marks as an enemy entrance.
                Point spawn = computer.GetEnemyTank().LogicPosition;
                Assert.Equal(TileType.StartPointIA, level.GetTileType(spawn.X, spawn.Y));

                // Turned up with the pad, the tank fires at the wall three tiles above it.
                h.Touch(Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Pressed, 77, 670);
                // The pad is held down until the tank faces up, for at most 100 frames.
                h.Until(() => player.Tank.Direction == GameConstants.UP, 100);
                h.Touch(Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Released, 77, 670);
                h.Frames(2);
                // The tap at (413, 723) fires; the wall at (4, 8) must reach WallState2 within 100
                // frames.
                h.Tap(413, 723);
                h.Until(() => level.GetTileType(4, 8) == TileType.WallState2, 100);

                // Every enemy destroyed gives the victory, which unlocks the next trial level.
                h.Until(() =>
                {
                    // Only tanks already on the field are destroyed, so the rest keep coming out
                    // until none is left and the stats screen appears; 2000 frames of 50 ms bound
                    // the wait at 100 s of game time.
                    if (computer.ActiveTanks > 0) computer.DestroyLivinTanks();
                    return h.Top is GameStatsScreen;
                }, 2000, 50);
                Assert.True(Config.Stats.Victory);
                Assert.Equal(3, Config.TrialUnlockedLevels);
                // Reloading the saved config and still reading 3 shows the unlock was written to
                // the save, not only held in memory.
                Config.CargarConfig();
                Assert.Equal(3, Config.TrialUnlockedLevels);
            }
        }

        /// <summary>Puts the tank at the start of the given route.</summary>
        static void SetRoute(Tank tank, params Point[] route)
        {
            // Field returns the list the tank itself keeps, so clearing and refilling it changes
            // the route the tank follows; index 0 restarts it at the first point.
            List<Point> path = GameHarness.Field<List<Point>>(tank, "path");
            path.Clear();
            path.AddRange(route);
            GameHarness.SetField(tank, "actualRoutePosition", 0);
        }

        [Fact]
        public void AStalledTankWaitsBeforeBackingUpAndBacksOntoTheTileItIsOn()
        {
            using (GameHarness h = new GameHarness())
            {
                GameplayScreen play = StartTrialLevel2(h);
                Human player = GameHarness.Field<Human>(play, "player");
                Level level = GameHarness.Field<Level>(play, "level");
                Tank tank = player.Tank;
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

                // One decision tick without moving is no reason yet to back up.
                DumbTank dumb = new DumbTank(h.Game, tank, player, level);
                GameHarness.SetField(dumb, "onRoute", true);
                // A lastPosition equal to the current position makes the controller see a tank
                // that has not moved since its last tick.
                GameHarness.SetField(dumb, "lastPosition", tank.RealPosition);
                GameHarness.Call(dumb, "UpdateTank", frame);
                Assert.False(tank.TurnBack);

                // Backing up from the start tile leaves the tank, and its logic position, there.
                Point start = tank.LogicPosition;
                // A route from the start tile to the one above it, with TurnBack set, makes the
                // tank back off toward the start; the loop ends when TurnBack clears or after 200
                // updates.
                SetRoute(tank, start, new Point(start.X, start.Y - 1));
                tank.hasToReroute = false;
                tank.TurnBack = true;
                tank.CurrentState = TankState.Moving;
                for (int i = 0; i < 200 && tank.TurnBack; i++) tank.Update(frame);
                Assert.Equal(TankState.Idle, tank.CurrentState);
                // Both the drawn position, rounded to a tile, and the logic position must be the
                // start tile.
                Assert.Equal(start, Functions.vector2Point(tank.RealPosition));
                Assert.Equal(start, tank.LogicPosition);
            }
        }

        [Fact]
        public void ADumbEnemyKeepsChasingThePlayerItSees()
        {
            using (GameHarness h = new GameHarness())
            {
                GameplayScreen play = StartTrialLevel2(h);
                Human player = GameHarness.Field<Human>(play, "player");
                AI computer = GameHarness.Field<AI>(play, "computer");
                Level level = GameHarness.Field<Level>(play, "level");
                h.Until(() => computer.ActiveTanks + computer.ActiveBonusTanks > 0, 800);
                Tank enemy = computer.GetEnemyTank();
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

                // Past its first reroute delay, an enemy on its way down from the entrance sees
                // the player two tiles below.
                DumbTank dumb = new DumbTank(h.Game, enemy, player, level);
                // The enemy stands at the entrance, its route goes one tile down, and the player
                // is put two tiles below the entrance.
                Point door = enemy.LogicPosition, below = new Point(door.X, door.Y + 1), seen = new Point(door.X, door.Y + 2);
                SetRoute(enemy, door, below);
                // Direction is set through its backing field, so the enemy faces down toward the
                // player.
                GameHarness.SetField(enemy, "<Direction>k__BackingField", GameConstants.DOWN);
                GameHarness.SetField(player.Tank, "tankPosition", seen);
                // A timeout of -1 puts the controller past its first reroute delay, so this very
                // tick looks for the player.
                GameHarness.SetField(dumb, "rerouteTimeout", -1);
                GameHarness.Call(dumb, "UpdateTank", frame);
                Assert.Equal(seen, enemy.tankObjective);

                // A full Update must keep the same objective and not pick another.
                dumb.Update(frame);
                Assert.Equal(seen, enemy.tankObjective);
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

                // Hitting until Dead spends every life; the stats screen then has 400 frames to
                // appear.
                h.WaitFor<GameStatsScreen>(400);
                Assert.False(Config.Stats.Victory);
                Assert.Equal(0, player.Lives);
                // A defeat leaves the unlocked count at the 2 set by StartTrialLevel2.
                Assert.Equal(2, Config.TrialUnlockedLevels);
            }
        }
    }
}
