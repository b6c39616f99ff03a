using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Tanks_Classic.PathFinding;
using Xunit;

namespace Tanks_Classic.Tests
{
    /// <summary>
    /// What the levels rest on: the shipped level files, the tile weights and A* over a map.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        static Level Load(GameHarness h, string file)
        {
            Level level = new Level(h.Game, h.Manager.SpriteBatch, file, GameMode.NORMAL);
            level.Initialize();
            return level;
        }

        static Point[] Path(Level level, Point from, Point to)
        {
            TankPathFindingFunctions functions = new TankPathFindingFunctions(level);
            PathFindingAlgorithm astar = new PathFindingAlgorithm(functions);
            Assert.True(astar.GeneratePath(functions.getAbsolutePos(from), functions.getAbsolutePos(to)));
            return astar.getBestPath().Select(functions.getPosXY).ToArray();
        }

        [Fact]
        public void EveryShippedLevelLoadsWithAllCellsAndOneStart()
        {
            using (GameHarness h = new GameHarness())
            {
                string[] files = Directory.GetFiles("Content/Levels", "level*.xml");
                Assert.Equal(71, files.Length);
                foreach (string file in files)
                {
                    Level level = new Level(h.Game, h.Manager.SpriteBatch, file, GameMode.NORMAL);
                    Assert.True(level.LoadLevel(file), file);
                    var cells = (from x in Enumerable.Range(0, 10) from y in Enumerable.Range(0, 12) select level.GetTileType(x, y)).ToList();
                    Assert.Single(cells, t => t == TileType.StartPointHuman);
                    Assert.Equal(level.NumIAStartPoints, cells.Count(t => t == TileType.StartPointIA));
                    Assert.True(level.MaxEnemies > 0, file);
                    Assert.True(level.getEnemyNumber() > 0 || file.Contains("levelS"), file);
                }
            }
        }

        [Fact]
        public void PathGoesRoundWaterAndMetalAndThroughADestroyedWall()
        {
            using (GameHarness h = new GameHarness())
            {
                Level level = Load(h, "Content/Levels/levelT2.xml");

                Point[] path = Path(level, new Point(4, 5), new Point(4, 3));
                Assert.Equal(new Point(4, 3), path.Last());
                Assert.DoesNotContain(path, p => level.GetTileType(p.X, p.Y) == TileType.Water || level.GetTileType(p.X, p.Y) == TileType.MetalWall);
                Assert.Equal(7, path.Length);

                Assert.DoesNotContain(new Point(4, 8), Path(level, new Point(4, 9), new Point(4, 7)));
                level.DestroyBreakableTile(new Point(4, 8));
                Assert.Equal(TileType.WallState0, level.GetTileType(4, 8));
                Assert.Equal(new[] { new Point(4, 9), new Point(4, 8), new Point(4, 7) }, Path(level, new Point(4, 9), new Point(4, 7)));
            }
        }
    }
}
