/*
 * Loads a tile-grid level from XML, then draws it, updates it and answers queries about it.
 * LoadLevel parses the enemy list, the settings and the Row/Column tile ids into levelMap, which
 * is indexed [column, row], and records the human and AI start tiles. Initialize must run after
 * the four-argument constructor, because it needs levelXML and spriteBatch; it loads the level,
 * the mode-specific tile atlas, the hit sound and the sparkle particle system. Tanks, projectiles
 * and items are attached from outside, and the query methods combine the tile under a point with
 * the live objects on it, as LevelElements flags, for movement, targeting and collision checks.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class Level : DrawableGameComponent
    {
        /// <summary>
        /// Holds the tile id per cell, with -1 meaning an empty cell that is not drawn. Both
        /// LoadLevel and Initialize reset every cell to -1 before filling it.
        /// </summary>
        readonly int[,] levelMap = new int[GameConstants.LEVEL_COLUMNS, GameConstants.LEVEL_ROWS];
        List<Tank> tanks = new List<Tank>();
        List<Projectile> projectiles = new List<Projectile>();
        List<Item> items = new List<Item>();
        /// <summary>
        /// Holds enemy ids in the order they appear under the Enemies element. LoadLevel never
        /// clears this list, so each call appends to it.
        /// </summary>
        List<int> enemyID = new List<int>();
        TileGraphicDefinition definitions = new TileGraphicDefinition();
        readonly Random rnd = new Random();
        SpriteBatch spriteBatch;
        string levelXML;
        Texture2D levelTiles;
        SoundEffectInstance sonidoChispas;
        string levelTextureName;
        Vector2 origin;
        TanksGame curGame;
        Point humanStartPoint;
        /// <summary>
        /// Sized from the IAStartPoints setting; only the first NumIAStartPoints entries are
        /// meaningful once LoadLevel has finished.
        /// </summary>
        Point[] iAStartPoint;
        public int MaxEnemies;
        public int AtmosphericEffect;
        public int NumIAStartPoints;
        public Point HumanStartPoint
        {
            get { return humanStartPoint; }
        }
        public GameMode Mode { get; private set; }

        public string LevelName { get; private set; }
        Particles.ParticleSystem sparkles;

        public Level(Game game)
           : base(game)
        {
            // The cast throws if the game is not a TanksGame. The one-argument form leaves
            // levelXML and spriteBatch null, so Initialize cannot run on a Level built this way.
            curGame = (TanksGame)game;

        }
        public Level(Game game, SpriteBatch screenSpriteBatch, string level, GameMode mode)
            : this(game)
        {
            levelXML = level;
            spriteBatch = screenSpriteBatch;
            Mode = mode;            
        }
        /// <summary>
        /// Returns false as soon as a Row or Column Position, or a tile id, fails to parse. The
        /// cells and enemies read up to that point stay in place. Missing Name, TileSet,
        /// IAStartPoints, MaxTanks or Effect elements make First() throw, while values that are
        /// present but not numeric fall back to defaults.
        /// </summary>
        public bool LoadLevel(string level)
        {
            for (int i = 0; i < GameConstants.LEVEL_COLUMNS; i++)
            {
                for (int j = 0; j < GameConstants.LEVEL_ROWS; j++)
                {
                    levelMap[i, j] = -1;
                }
            }
            XDocument xdoc = XDocument.Load(level);
            definitions.LoadDefinitionFile("Content/Levels/Definitions/definition.xml");
            var enemies = from xmlNode in xdoc.Document.Descendants("Enemies").Descendants()
                          select xmlNode;
            // Each descendant of Enemies adds one entry, and a value that is not numeric becomes
            // enemy id 1. For example, values "3", "x" and "2" give ids 3, 1 and 2.
            foreach (var item in enemies)
            {
                int idE;
                if (Int32.TryParse(item.Value, out idE))
                {
                    enemyID.Add(idE);
                }
                else
                {
                    enemyID.Add(1);
                }
            }

            LevelName = xdoc.Document.Descendants("Name").First().Value;
            levelTextureName = xdoc.Document.Descendants("TileSet").First().Value;

            // Only the first NumIAStartPoints AI start tiles are recorded. Extra ones stay in the
            // map as plain tiles. If the map has fewer, the count drops to the ones found, so an
            // unfilled slot is never picked by GetRandomIAStartPoint.
            if (Int32.TryParse(xdoc.Document.Descendants("IAStartPoints").First().Value, out NumIAStartPoints))
            {

                iAStartPoint = new Point[NumIAStartPoints];
            }
            else
            {
                NumIAStartPoints = 4;
                iAStartPoint = new Point[4];
            }
            if (!Int32.TryParse(xdoc.Document.Descendants("MaxTanks").First().Value, out MaxEnemies))
            {
                MaxEnemies = 3;
            }
            if (!Int32.TryParse(xdoc.Document.Descendants("Effect").First().Value, out AtmosphericEffect))
            {
                AtmosphericEffect = 0;
            }

            var rows = from xmlNode in xdoc.Document.Descendants("Row")
                       select xmlNode;
            int y;
            int x;
            int tileID;
            int iacount = 0;
            foreach (var row in rows)
            {
                // The Position attribute of a Row is its y coordinate, and each Column's Position
                // is x, so a cell sits at levelMap[x, y].
                if (!Int32.TryParse(row.Attribute("Position").Value, out y))
                    return false;
                var columns = from xmlChild in row.Descendants("Column")
                              select xmlChild;

                foreach (var child in columns)
                {
                    if (!Int32.TryParse(child.Attribute("Position").Value, out x))
                        return false;
                    if (!Int32.TryParse(child.Value, out tileID))
                        return false;


                    // Cells outside the grid are skipped silently, so they neither fill the map
                    // nor count as start points.
                    if (!ValidateCoordinates(x, y))
                        continue;

                    if (definitions.GetTileType(tileID) == TileType.StartPointHuman)
                    {
                        // When several human start tiles are present, the last one read wins.
                        humanStartPoint = new Point(x, y);

                    }
                    if (definitions.GetTileType(tileID) == TileType.StartPointIA && iacount < NumIAStartPoints)
                    {
                        iAStartPoint[iacount] = new Point(x, y);
                        iacount++;
                    }

                    levelMap[x, y] = tileID;
                }
            }
            // Shrinks the count to the start tiles actually found. For example, a setting of 4
            // with only 2 AI tiles in the map leaves NumIAStartPoints at 2.
            NumIAStartPoints = iacount;

            return true;
        }
        /// <summary>
        /// Sets up the sparkles, which need spriteBatch, then the map, then the atlas, which
        /// depends on Mode and on the TileSet name read by LoadLevel. The bool returned by
        /// LoadLevel is ignored here.
        /// </summary>
        public override void Initialize()
        {

            sparkles = new Particles.ParticleSystem(curGame,spriteBatch, curGame.Content.Load<Texture2D>("Particles/pixel"));
            sparkles.LoadXML("Content/Particles/chispas.xml");
            // Only MODE1991 and MONO override the particle colours; every other mode keeps the
            // colours from chispas.xml.
            switch (Mode)
            {
                case GameMode.MODE1991:
                    {
                        sparkles.particleColor1 = new Microsoft.Xna.Framework.Color(87, 98, 59);
                        sparkles.particleColor2 = new Microsoft.Xna.Framework.Color(87, 98, 59);
                    } break;
                case GameMode.MONO:
                    {
                        sparkles.particleColor1 = Microsoft.Xna.Framework.Color.LimeGreen;
                        sparkles.particleColor2 = Microsoft.Xna.Framework.Color.LimeGreen;
                    } break;
            }
            sparkles.Initialize();
            for (int i = 0; i < GameConstants.LEVEL_COLUMNS; i++)
            {
                for (int j = 0; j < GameConstants.LEVEL_ROWS; j++)
                {
                    levelMap[i, j] = -1;
                }
            }
            origin = Vector2.Zero;
            LoadLevel(levelXML);
            // The three fixed modes use built-in atlases. Any other mode uses the TileSet asset
            // named in the level file, which therefore must be a valid content name.
            switch (Mode)
            {
                case GameMode.MODE1991:
                    levelTiles = curGame.Content.Load<Texture2D>("Textures/Level/1991");
                    break;
                case GameMode.MODE1985:
                    levelTiles = curGame.Content.Load<Texture2D>("Textures/Level/1985");
                    break;
                case GameMode.MONO:
                    levelTiles = curGame.Content.Load<Texture2D>("Textures/Level/monocromo");
                    break;
                default:
                    levelTiles = curGame.Content.Load<Texture2D>(levelTextureName);
                    break;
            }

            sonidoChispas = curGame.Content.Load<SoundEffect>("Sounds/hit").CreateInstance();



            base.Initialize();
        }
        /// <summary>
        /// Draws the floor layer, then projectiles and sparkles. Tree tiles are left for DrawTrees
        /// so they can be drawn on the higher LAYER_TREE depth over tanks and items.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            for (int i = 0; i < GameConstants.LEVEL_COLUMNS; i++)
            {
                for (int j = 0; j < GameConstants.LEVEL_ROWS; j++)
                {
                    if (levelMap[i, j] != -1)
                    {
                        var type = GetTileType(i, j);
                        // Tree and human start cells get the atlas tile at (0,0) as floor here.
                        // That way the human start marker never shows and a tree has ground under
                        // it when DrawTrees adds the foliage.
                        if ((type != TileType.Tree ) && (type != TileType.StartPointHuman))
                        {
                            spriteBatch.Draw(levelTiles,
                                Utils.Functions.Logic2Screen(new Vector2(i, j)),
                                this.GetTextureRect(levelMap[i, j]),
                                Color.White,
                                0,
                                origin,
                                1,
                                SpriteEffects.None,
                                GameConstants.LAYER_FLOOR);
                        }
                        else
                        {
                            spriteBatch.Draw(levelTiles,
                                Utils.Functions.Logic2Screen(new Vector2(i, j)),
                                new Rectangle(0, 0, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE),
                                Color.White,
                                0,
                                origin,
                                1,
                                SpriteEffects.None,
                                GameConstants.LAYER_FLOOR);
                        }

                    }
                }
            }



            foreach (Projectile proyectil in projectiles)
                proyectil.Draw(gameTime);
            sparkles.Draw(gameTime);
            base.Draw(gameTime);
        }
        /// <summary>
        /// Draws only the Tree cells, using their own atlas rectangles, and then the attached
        /// items.
        /// </summary>
        public void DrawTrees(GameTime gameTime)
        {


            for (int i = 0; i < GameConstants.LEVEL_COLUMNS; i++)
            {
                for (int j = 0; j < GameConstants.LEVEL_ROWS; j++)
                {
                    if (levelMap[i, j] != -1 && GetTileType(i, j) == TileType.Tree)
                    {
                        
                        spriteBatch.Draw(levelTiles,
                            Utils.Functions.Logic2Screen(new Vector2(i, j)),
                            this.GetTextureRect(levelMap[i, j]),
                            Color.White,
                            0,
                            origin,
                            1,
                            SpriteEffects.None,
                            GameConstants.LAYER_TREE);

                    }
                }
            }



   
            foreach (Item item in items)
                item.Draw(gameTime);
            
            
            
            base.Draw(gameTime);

        }
        /// <summary>
        /// Dead projectiles and items are gathered into temporary lists and removed after the
        /// loops, because removing from a List while enumerating it with foreach throws.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            List<Projectile> tmpList = new List<Projectile>();
            foreach (Projectile proyectil in projectiles)
            {
                proyectil.Update(gameTime);
                if (proyectil.IsDead)
                    tmpList.Add(proyectil);
            }

            if (tmpList.Count != 0)
            {
                foreach (Projectile proyectil in tmpList)
                {
                    // Each projectile that finishes its flight emits sparkles and plays the hit
                    // sound at its last position. It also gives one shot back to its shooter's
                    // flyingProjectiles count, so the removal has to go through here for the count
                    // to stay right.
                    sparkles.EmissionPosition = Utils.Functions.Logic2Screen(proyectil.Position); 
                    sparkles.StartEmission();
                    projectiles.Remove(proyectil);
                    proyectil.shooter.flyingProjectiles--;
                    MotorSonido.Instance.PlaySound(sonidoChispas);
                }
                projectiles.TrimExcess();
            }

            List<Item> toBeRemoved = new List<Item>();
            foreach (Item item in items)
            {
                item.Update(gameTime);
                if (item.IsDead)
                    toBeRemoved.Add(item);
            }

            if (toBeRemoved.Count != 0)
            {
                foreach (Item item in toBeRemoved)
                {

                    items.Remove(item);
                }

                items.TrimExcess();
            }
            sparkles.Update(gameTime);
            base.Update(gameTime);
        }
        /// <summary>
        /// Tries every recorded AI start point once, starting just after a random index and
        /// wrapping around. It returns the first one where neither the tile nor any of its four
        /// in-grid neighbours holds a live tank. For example, with 4 points and rnd.Next returning
        /// 2, the order is 3, 0, 1, 2. With no start points, rnd.Next(0) gives 0, the loop never
        /// runs and the method returns null, as it does when every point is blocked.
        /// </summary>
        public Nullable<Point> GetRandomIAStartPoint()
        {
            bool found = false;

            int rndPoint = rnd.Next(NumIAStartPoints);
            for (int i = 0; !found && i < NumIAStartPoints; i++)
            {
                rndPoint++;
                if (rndPoint == NumIAStartPoints)
                    rndPoint = 0;
                Point p = iAStartPoint[rndPoint];
                Point[] toCheck = new Point[5];
                toCheck[0] = p;
                toCheck[1] = new Point(p.X, p.Y + 1);
                toCheck[2] = new Point(p.X, p.Y - 1);
                toCheck[3] = new Point(p.X + 1, p.Y);
                toCheck[4] = new Point(p.X - 1, p.Y);
                bool ocupado = false;
                for (int j = 0; j < 5 && !ocupado; j++)
                {
                    if (ValidateCoordinates(toCheck[j].X, toCheck[j].Y))
                    {
                        LevelElements element = GetElement(toCheck[j]);

                        if ((element & LevelElements.IATank) == LevelElements.IATank
                            || (element & LevelElements.PlayerTank) == LevelElements.PlayerTank)
                            ocupado = true;
                    }
                }
                if (!ocupado)
                    found = true;
            }

            if (found)
            {
                // The loop stops right after setting found, so rndPoint still indexes the free
                // point.
                return iAStartPoint[rndPoint];
            }

            return null;
        }
        /// <summary>
        /// Picks a column and a row uniformly over the whole grid; the tile type is not consulted.
        /// </summary>
        public Point GetRandomWalkablePoint()
        {
            return new Point(rnd.Next(GameConstants.LEVEL_COLUMNS), rnd.Next(GameConstants.LEVEL_ROWS));
        }
        /// <summary>
        /// Returns true as soon as any attached tank's CheckRoute accepts the position, and false
        /// when no tanks are attached.
        /// </summary>
        public bool CheckRoutes(Point position)
        {
            foreach (Tank t in tanks)
            {
                if (t.CheckRoute(position))
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Has no bounds check, so callers must pass coordinates that ValidateCoordinates accepts.
        /// An empty cell passes -1 to the definitions lookup.
        /// </summary>
        public TileType GetTileType(int x, int y)
        {
            return this.definitions.GetTileType(this.levelMap[x, y]);
        }
        public bool ValidateCoordinates(int x, int y)
        {
            if (x < 0)
                return false;
            if (y < 0)
                return false;
            if (y >= GameConstants.LEVEL_ROWS)
                return false;
            if (x >= GameConstants.LEVEL_COLUMNS)
                return false;

            return true;
        }
        /// <summary>
        /// Gives a cost per tile type: intact walls cost 2, 4 or 6 depending on their state, mud 3,
        /// water 100 and metal walls 200. WallState0 and every unlisted type cost 0.
        /// </summary>
        public int GetTileWeight(int x, int y)
        {
            switch (GetTileType(x, y))
            {
                case TileType.WallState0:
                    return 0;
                case TileType.WallState1:
                    return 2;
                case TileType.WallState2:
                    return 4;
                case TileType.WallState3:
                    return 6;
                case TileType.Water:
                    return 100;
                case TileType.MetalWall:
                    return 200;
                case TileType.Mud:
                    return 3;
                default:
                    return 0;
            }
        }
        public int GetTileWeight(Point point)
        {
            return GetTileWeight(point.X, point.Y);
        }
        public void ChangeTile(int x, int y, int newId)
        {
            this.levelMap[x, y] = newId;
        }
        /// <summary>
        /// Moves a wall in state 1, 2 or 3 on by one tile id, so the next hit finds the following
        /// id in the definitions. Other tile types are left unchanged.
        /// </summary>
        public void ProjectileHit(int x, int y)
        {
            TileType type = GetTileType(x, y);
            switch (type)
            {
                
                case TileType.WallState1:
                    levelMap[x, y]++;
                    break;
                case TileType.WallState2:
                    levelMap[x, y]++;
                    break;
                case TileType.WallState3:
                    levelMap[x, y]++;
                    break;
                default:
                    break;
            }
            
        }
        public int getEnemyID(int enemyOrder)
        {
            return enemyID[enemyOrder];
        }
        public int getEnemyNumber()
        {
            return enemyID.Count;
        }
        public void AttachTank(Tank tank)
        {
            tanks.Add(tank);
        }
        public void DetachTank(Tank tank)
        {
            tanks.Remove(tank);
        }
        public void AttachProjectile(Projectile projectile)
        {
            projectiles.Add(projectile);
        }
        public void DetachProjectile(Projectile projectile)
        {
            projectiles.Remove(projectile);
        }
        public void AttachItem(Item item)
        {
            items.Add(item);
        }
        public void DetachItem(Item item)
        {
            items.Remove(item);
        }
        /// <summary>
        /// Combines one terrain value, chosen from the tile type, with OR-ed flags for any tank on
        /// the cell that is not Dead (split into AI and player) and for any projectile whose
        /// position rounds to the cell. Callers test the result with (element &amp; flag) == flag.
        /// </summary>
        public LevelElements GetElement(Point point)
        {
            LevelElements element = LevelElements.NormalFloor;

            TileType type = GetTileType(point.X, point.Y);

            switch (type)
            {
                case TileType.MetalWall:
                    element = LevelElements.UnbreakableWall;
                    break;
                case TileType.WallState1:
                    element = LevelElements.BreakableWall;
                    break;
                case TileType.WallState2:
                    element = LevelElements.BreakableWall;
                    break;
                case TileType.WallState3:
                    element = LevelElements.BreakableWall;
                    break;
                case TileType.Water:
                    element = LevelElements.Water;
                    break;
                case TileType.Mud:
                    element = LevelElements.Mud;
                    break;
                default:
                    element = LevelElements.NormalFloor;
                    break;
            }

            foreach (Tank tank in tanks)
            {
                if (tank.CurrentState != TankState.Dead && tank.LogicPosition == point)
                {
                    if (tank.IsAI)
                        element |= LevelElements.IATank;
                    else
                        element |= LevelElements.PlayerTank;
                }
            }
            foreach (Projectile proy in projectiles)
            {
                if (Utils.Functions.vector2Point(proy.Position) == point)
                    element |= LevelElements.BreakableProjectile;
            }


            return element;
        }
        /// <summary>
        /// Walks from initialPosition one cell at a time along direction, whose components are
        /// truncated to int, starting at distance 1. It returns the first element with a breakable
        /// wall, metal wall or tank flag; water, mud and projectiles are looked through. For
        /// example, from (5,5) heading (1,0) with a wall at (8,5), it returns the wall with
        /// distance 3. Leaving the grid returns NormalFloor, with distance set to the first step
        /// outside the grid.
        /// </summary>
        public LevelElements GetFirstOpaqueElement(Point initialPosition, Vector2 direction, out int distance)
        {
            Point nextPosition = new Point();
            LevelElements element;
            bool checking = true;
            int i = 1;
            distance = i;
            while (checking)
            {
                distance = i;
                nextPosition.X = initialPosition.X + i * (int)direction.X;
                nextPosition.Y = initialPosition.Y + i * (int)direction.Y;
                if (ValidateCoordinates(nextPosition.X, nextPosition.Y))
                {
                    element = GetElement(nextPosition);
                    if ((element & LevelElements.BreakableWall) == LevelElements.BreakableWall
                        || (element & LevelElements.PlayerTank) == LevelElements.PlayerTank
                        || (element & LevelElements.IATank) == LevelElements.IATank
                        || (element & LevelElements.UnbreakableWall) == LevelElements.UnbreakableWall)
                    {
                        return element;
                    }
                    else
                    {
                        i++;
                    }
                }
                else
                    checking = false;
            }
            return LevelElements.NormalFloor;
        }
        /// <summary>
        /// Returns the first attached tank, in attach order, whose box intersects BB. A box equal
        /// to BB is skipped, so a tank querying with its own box does not find itself; null means
        /// no hit.
        /// </summary>
        public Tank CheckTankCollisions(BoundingBox BB)
        {
            BoundingBox BBTank;

            foreach (Tank tank in tanks)
            {
                BBTank = tank.BoundingBox;
                if (BB != BBTank && BB.Intersects(BBTank))
                    return tank;
            }
            return null;
        }
        /// <summary>
        /// Follows the same rule as the tank check, skipping an identical box and returning the
        /// first intersecting item or null.
        /// </summary>
        public Item CheckItemCollisions(BoundingBox BB)
        {
            BoundingBox BBItem;

            foreach (Item item in items)
            {
                BBItem = item.BoundingBox;
                if (BB != BBItem && BB.Intersects(BBItem))
                    return item;
            }
            return null;
        }
        /// <summary>
        /// Follows the same rule for in-flight projectiles, skipping an identical box and returning
        /// the first intersecting projectile or null.
        /// </summary>
        public Projectile CheckProjectileCollisions(BoundingBox BB)
        {
            BoundingBox BBProy;

            foreach (Projectile proy in projectiles)
            {
                BBProy = proy.BoundingBox;
                if (BB != BBProy && BB.Intersects(BBProy))
                    return proy;
            }
            return null;
        }
        /// <summary>
        /// Adds a fixed offset to a wall's tile id that depends on its current state: +3 from state
        /// 3, +2 from state 2 and +1 from state 1. Tiles of other types are left unchanged.
        /// </summary>
        public void DestroyBreakableTile(Point point)
        {
            TileType type = GetTileType(point.X, point.Y);
            switch (type)
            {
                case TileType.WallState3:
                    levelMap[point.X, point.Y] += 3;
                    break;
                case TileType.WallState2:
                    levelMap[point.X, point.Y] += 2;
                    break;
                case TileType.WallState1:
                    levelMap[point.X, point.Y] += 1;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Looks up the top-left corner of the tile in the atlas and returns a square of TILE_SIZE
        /// from there.
        /// </summary>
        Rectangle GetTextureRect(int id)
        {
            Point start = this.definitions.GetTileGraphicStartPosition(id);
            return new Rectangle(start.X, start.Y, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
        }

    }
}
