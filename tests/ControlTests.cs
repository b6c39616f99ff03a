/*
 * Plays the real game through GameHarness using synthetic taps, drags, held keys and Back. Private
 * state such as the tutorial step, the pause flag and the player is read by field name through
 * GameHarness.Field. TileCentre turns a logic tile into the screen pixel at its centre, so that
 * taps land on the battlefield.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Tanks_Classic.Utils;
using Xunit;

namespace Tanks_Classic.Tests
{
    /// <summary>
    /// The tutorial, the gestures scheme, the keyboard and the pause menu, through the real
    /// GameplayScreen, Human and Tank.
    /// </summary>
    [Collection("Game")]
    public class ControlTests
    {
        /// <summary>
        /// Tiles are 48 px, and the field starts 80 px down. So the centre is 24 px into the tile
        /// plus 80 in Y; for example, tile (5,4) gives (264, 296).
        /// </summary>
        static Vector2 TileCentre(int x, int y) { return new Vector2(x * 48 + 24, y * 48 + 104); }

        [Fact]
        public void TutorialStepsFromTheFirstTapToFreePlay()
        {
            using (GameHarness h = new GameHarness())
            {
                MenuTests.ToMainMenu(h);
                Config.Control = ControlScheme.MIXED;
                MenuTests.OpenTrialList(h);
                // This tap starts a level from the trial list; it opens paused with the tutorial
                // at step 0.
                h.Tap(128, 260);
                GameplayScreen play = h.WaitFor<GameplayScreen>();
                Human player = GameHarness.Field<Human>(play, "player");
                Level level = GameHarness.Field<Level>(play, "level");
                System.Func<int> step = () => GameHarness.Field<int>(play, "tutorialStep");
                // Waits, within 200 tries, for the screen's input timeout to run out, so the next
                // tap is not swallowed while input is blocked.
                System.Action ready = () => h.Until(() => GameHarness.Field<int>(play, "inputTimeout") <= 0, 200);
                Assert.True(GameHarness.Field<bool>(play, "paused"));

                // Message steps move on with a tap on the panel, away from the battlefield.
                void TapTo(int target)
                {
                    // Each pass waits until input is accepted, taps the lower-left panel, and
                    // waits for the step to go up. So a step that does not advance makes Until
                    // give up rather than loop without end.
                    while (step() < target)
                    {
                        int before = step();
                        ready();
                        h.Tap(60, 760);
                        h.Until(() => step() > before, 200);
                    }
                }
                // This first tap unpauses into step 1 and puts the player into the Playing state;
                // steps up to 13 are messages.
                h.Tap(240, 300);
                Assert.Equal(1, step());
                Assert.Equal(PlayerState.Playing, player.state);
                TapTo(13);

                ready();
                Vector2 target = TileCentre(5, 4);
                // At step 13 the tank is sent to tile (5,4) with a tap. The step reaches 15 only
                // once the tank stands there.
                h.Tap(target.X, target.Y);
                h.Until(() => step() == 15, 1500);
                Assert.Equal(new Point(5, 4), player.Tank.LogicPosition);

                TapTo(17);
                ready();
                // This upward swipe, from y 500 to 380, must leave the tank facing UP for step 18
                // to be reached.
                GameHarness.Drag(h, 240, 500, 380);
                h.Until(() => step() >= 18, 300);
                Assert.Equal(GameConstants.UP, player.Tank.Direction);

                TapTo(20);
                ready();
                Assert.True(player.FireEnabled);
                // Three taps on the fire button, 30 frames apart, leave the tile above at (5,3) in
                // WallState0 and move the tutorial to step 21.
                for (int shot = 0; shot < 3; shot++)
                {
                    h.Tap(240, 723);
                    h.Frames(30);
                }
                Assert.Equal(TileType.WallState0, level.GetTileType(5, 3));
                Assert.Equal(21, step());

                // The final message steps end the tutorial and unpause the game.
                TapTo(29);
                Assert.False(GameHarness.Field<bool>(play, "paused"));
            }
        }

        [Fact]
        public void GesturesDriveTheTankToATappedTileAndATapOnItStopsIt()
        {
            using (GameHarness h = new GameHarness())
            {
                Config.Control = ControlScheme.MIXED;
                // The scheme is saved as well as set, so the level started next uses the gesture
                // controls.
                Config.GuardarConfig();
                GameplayScreen play = GameplayTests.StartTrialLevel2(h);
                Human player = GameHarness.Field<Human>(play, "player");

                Vector2 target = TileCentre(2, 9);
                h.Tap(target.X, target.Y);
                // A tap on tile (2,9) sends the tank there. The wait ends only when it both stands
                // on that tile and is Idle.
                h.Until(() => player.Tank.LogicPosition == new Point(2, 9) && player.Tank.CurrentState == TankState.Idle, 1500);

                target = TileCentre(7, 0);
                h.Tap(target.X, target.Y);
                // The next target is across the map. The stop tap is given only after the tank has
                // moved above row 8, so it lands while the tank is moving.
                h.Until(() => player.Tank.LogicPosition.Y < 8, 1500);
                // A tap on the moving tank stops it on the next tile (a turn due there may
                // take the tap first, so the tap is given again).
                h.Until(() =>
                {
                    Vector2 tank = Functions.Logic2Screen(player.Tank.RealPosition);
                    h.Tap(tank.X, tank.Y, 1);
                    h.Frames(30);
                    return player.Tank.CurrentState == TankState.Idle;
                }, 5);
                // The tank must stop short of the tapped target and still be short of it 60 frames
                // later.
                Assert.NotEqual(new Point(7, 0), player.Tank.LogicPosition);
                h.Frames(60);
                Assert.NotEqual(new Point(7, 0), player.Tank.LogicPosition);
            }
        }

        [Fact]
        public void ArrowsTurnAndMoveTheTankAndSpaceFires()
        {
            using (GameHarness h = new GameHarness())
            {
                GameplayScreen play = GameplayTests.StartTrialLevel2(h);
                Human player = GameHarness.Field<Human>(play, "player");
                List<Keys> keys = h.HeldKeys;
                Point start = player.Tank.LogicPosition;

                // A held key stays in HeldKeys until removed. Holding Left moves the tank one
                // column or more and leaves it facing PI radians.
                keys.Add(Keys.Left);
                h.Until(() => player.Tank.LogicPosition.X < start.X, 300);
                keys.Remove(Keys.Left);
                Assert.Equal((float)System.Math.PI, player.Tank.Direction);

                int shots = Config.Stats.Projectiles;
                // Space is held for three frames and then released, and exactly one more
                // projectile is counted.
                keys.Add(Keys.Space);
                h.Frames(3);
                keys.Remove(Keys.Space);
                h.Frames(3);
                Assert.Equal(shots + 1, Config.Stats.Projectiles);
            }
        }

        [Fact]
        public void BackPausesAndThePauseMenuRestartsOrLeavesAfterYes()
        {
            using (GameHarness h = new GameHarness())
            {
                GameplayScreen play = GameplayTests.StartTrialLevel2(h);
                Level first = GameHarness.Field<Level>(play, "level");
                // Back on a running level sets the screen's paused flag.
                h.Back();
                Assert.True(GameHarness.Field<bool>(play, "paused"));

                // The first tap picks restart and the second answers yes. The level object is then
                // replaced, the game is unpaused, and the player waits to start again.
                h.Tap(240, 350);
                h.Tap(120, 550);
                Assert.NotSame(first, GameHarness.Field<Level>(play, "level"));
                Assert.False(GameHarness.Field<bool>(play, "paused"));
                Assert.Equal(PlayerState.WaitingToStart, GameHarness.Field<Human>(play, "player").state);

                // This tap starts the new level. Back pauses it again, and leave followed by yes
                // returns to the trial level list.
                h.Tap(240, 300);
                h.Back();
                h.Tap(240, 500);
                h.Tap(120, 550);
                h.WaitFor<TrialLevelSelectionScreen>();
            }
        }
    }
}
