/*
 * Checks the pieces the levels rest on without playing them: every shipped level file, A* over
 * small hand-made graphs and over a real map, and the particle emitters. The map tests build a
 * Level and a TankPathFindingFunctions that turns grid points into node numbers and back. The
 * graph tests feed PathFindingAlgorithm through the nested Graph, whose step costs and estimates
 * are plain numbers, so the expected cheapest path can be worked out by hand. The tests that need
 * content, a sprite batch or the output folder as working directory open a GameHarness for them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tanks_Classic.Particles;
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
            // Runs Initialize after construction; the level-file test calls only LoadLevel.
            Level level = new Level(h.Game, h.Manager.SpriteBatch, file, GameMode.NORMAL);
            level.Initialize();
            return level;
        }

        static Point[] Path(Level level, Point from, Point to)
        {
            // A* works on node numbers: getAbsolutePos turns each grid point into one, and
            // getPosXY turns the best path back into points, both end points included.
            TankPathFindingFunctions functions = new TankPathFindingFunctions(level);
            PathFindingAlgorithm astar = new PathFindingAlgorithm(functions);
            // Fails the test when no path is found.
            Assert.True(astar.GeneratePath(functions.getAbsolutePos(from), functions.getAbsolutePos(to)));
            return astar.getBestPath().Select(functions.getPosXY).ToArray();
        }

        /// <summary>A few numbered nodes joined by one-way steps of given costs.</summary>
        class Graph : PathFindingFunctions
        {
            /// <summary>
            /// Key is (from, to) and value the step cost; a triple repeated for the same pair keeps
            /// the last cost.
            /// </summary>
            readonly Dictionary<(int, int), int> steps = new Dictionary<(int, int), int>();
            /// <summary>
            /// One estimate per node, chosen by the node being left; the destination is ignored.
            /// </summary>
            readonly int[] estimates;

            public Graph(int[] estimates, params int[] fromToCost)
            {
                this.estimates = estimates;
                // Reads fromToCost three numbers at a time as from, to and cost; 0, 1, 1 is a step
                // from node 0 to node 1 costing 1.
                for (int i = 0; i < fromToCost.Length; i += 3) steps[(fromToCost[i], fromToCost[i + 1])] = fromToCost[i + 2];
            }

            public int Heuristic(int idOrigin, int idDestiny) { return estimates[idOrigin]; }
            /// <summary>
            /// Throws KeyNotFoundException for a pair that was never given.
            /// </summary>
            public int Distance(int idOrigin, int idDestiny) { return steps[(idOrigin, idDestiny)]; }
            /// <summary>
            /// Scans every step for those leaving the node, so each step goes one way only.
            /// </summary>
            public IEnumerable<int> GetNeighbours(int idNode) { return steps.Keys.Where(k => k.Item1 == idNode).Select(k => k.Item2); }
        }

        static int[] Cheapest(Graph graph, int goal)
        {
            PathFindingAlgorithm astar = new PathFindingAlgorithm(graph);
            // Every search starts at node 0.
            Assert.True(astar.GeneratePath(0, goal));
            return astar.getBestPath().ToArray();
        }

        [Fact]
        public void PathStaysCheapestWhenAKnownNodeGetsCheaper()
        {
            // Node 2, still open, gets cheaper through node 1 and must be expanded before goal 3.
            Assert.Equal(new[] { 0, 1, 2, 3 }, Cheapest(new Graph(new int[4], 0, 1, 1, 0, 3, 5, 0, 2, 10, 1, 2, 1, 2, 3, 1), 3));

            // Node 2, already expanded, gets cheaper through node 1; the saving reaches node 3 at
            // its real step cost of 5, which still leaves the direct step to goal 4 cheaper.
            Assert.Equal(new[] { 0, 4 }, Cheapest(new Graph(new[] { 0, 9, 0, 0, 0 }, 0, 1, 1, 0, 2, 4, 0, 4, 11, 2, 3, 5, 3, 4, 5, 1, 2, 1), 4));
        }

        [Fact]
        public void EmittersKeepTheirRateEndWhenAllParticlesDieAndAttractionPulls()
        {
            using (GameHarness h = new GameHarness())
            {
                Texture2D pixel = h.Game.Content.Load<Texture2D>("Particles/pixel");
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

                // 20 a second is one every 50 ms, that is one every fourth 16 ms frame.
                ParticleSystem sparks = new ParticleSystem(h.Game, h.Manager.SpriteBatch, pixel);
                sparks.maxParticles = 40;
                sparks.emissionFrequency = 20;
                sparks.emissionDuration = 1000;
                sparks.particleLifeTime = 1500;
                sparks.Initialize();
                sparks.StartEmission();
                // 63 frames make 1008 ms, just past the 1000 ms emission; at one particle every
                // fourth frame that is frames 4 to 60, 15 particles, none yet past its 1500 ms
                // life.
                for (int i = 0; i < 63; i++) sparks.Update(frame);
                Assert.Equal(15, GameHarness.Field<List<Particle2D>>(sparks, "particleList").Count(p => !p.IsDead));
                // Emission has ended but particles still live, so neither flag holds.
                Assert.False(sparks.IsEmitting || sparks.IsOver);
                // 100 more frames add 1600 ms, more than the life of the last particle.
                for (int i = 0; i < 100; i++) sparks.Update(frame);
                Assert.True(sparks.IsOver);

                Particle2D spark = new Particle2D(h.Game, h.Manager.SpriteBatch, pixel);
                // The particle starts at rest at the origin with (100, 0) as the only non-zero
                // vector it is given, so one update must move it to positive X.
                spark.Initialize(Particle2DType.Atraction, Vector2.Zero, Vector2.Zero, new Vector2(100, 0), 1000, Vector2.Zero, 1, 1, Color.White, Color.White, 0, 0, 1000, 0, 0, 0);
                spark.Update(frame);
                Assert.True(GameHarness.Field<Vector2>(spark, "position").X > 0);
            }
        }

        [Fact]
        public void EveryShippedLevelLoadsWithAllCellsAndOneStart()
        {
            using (GameHarness h = new GameHarness())
            {
                // The path is relative to the output folder, which the harness made the working
                // directory.
                string[] files = Directory.GetFiles("Content/Levels", "level*.xml");
                // The count pins the set of shipped levels; adding or removing a file changes it.
                Assert.Equal(71, files.Length);
                foreach (string file in files)
                {
                    Level level = new Level(h.Game, h.Manager.SpriteBatch, file, GameMode.NORMAL);
                    Assert.True(level.LoadLevel(file), file);
                    // Reads every cell of the 10 by 12 grid.
                    var cells = (from x in Enumerable.Range(0, 10) from y in Enumerable.Range(0, 12) select level.GetTileType(x, y)).ToList();
                    Assert.Single(cells, t => t == TileType.StartPointHuman);
                    Assert.Equal(level.NumIAStartPoints, cells.Count(t => t == TileType.StartPointIA));
                    Assert.True(level.MaxEnemies > 0, file);
                    // Files whose name contains levelS may report zero enemies; every other level
                    // needs at least one.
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

                // (4, 5) and (4, 3) are two tiles apart, yet the path takes 7 points, 6 steps,
                // going round what lies between.
                Point[] path = Path(level, new Point(4, 5), new Point(4, 3));
                Assert.Equal(new Point(4, 3), path.Last());
                Assert.DoesNotContain(path, p => level.GetTileType(p.X, p.Y) == TileType.Water || level.GetTileType(p.X, p.Y) == TileType.MetalWall);
                Assert.Equal(7, path.Length);

                // (4, 8) is the breakable wall the gameplay test shoots; while whole it stays off
                // the path.
                Assert.DoesNotContain(new Point(4, 8), Path(level, new Point(4, 9), new Point(4, 7)));
                level.DestroyBreakableTile(new Point(4, 8));
                Assert.Equal(TileType.WallState0, level.GetTileType(4, 8));
                // Once destroyed it lets the path run straight through in three points.
                Assert.Equal(new[] { new Point(4, 9), new Point(4, 8), new Point(4, 7) }, Path(level, new Point(4, 9), new Point(4, 7)));
            }
        }
    }
}
