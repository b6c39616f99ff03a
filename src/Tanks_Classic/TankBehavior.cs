/*
 * Base for computer tank control, holding the controlled tank, the human player and the level. The
 * constructor immediately sends the tank moving toward a random walkable point with firing
 * enabled. Update is empty here and is meant to be overridden by subclasses. Two helpers step
 * along the facing direction for up to ten tiles. They return the step count of the first match,
 * or -1 when nothing is found or the tank is rotating.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class TankBehavior
    {
        public Tank Tank;
        protected Human player;
        protected Level level;
        public bool FireEnabled;

        public TankBehavior(Game game, Tank IATank,Human Player, Level gameLevel)
        {
            Tank = IATank;
            player = Player;
            level = gameLevel;
            Tank.tankObjective = level.GetRandomWalkablePoint();
            Tank.hasToReroute = true;
            Tank.CurrentState = TankState.Moving;
            FireEnabled = true;
        }		
		public virtual void Update(GameTime gameTime)
		{			
		}
        //Works only with tanks.
        protected int playerOnSight()
        {
            if (Tank.CurrentState != TankState.Rotating)
            {
                Vector2 direction = Functions.getVectorFromAngle(Tank.Direction);
                Point point = new Point();
                // Step 0 is the tank's own tile, and the direction parts are truncated to int. So
                // facing (1,0) from (3,5) checks (3,5) through (12,5), and a player at (6,5)
                // returns 3.
                for (int i = 0; i < 10; i++)
                {
                    point.X = Tank.LogicPosition.X + i * (int)direction.X;
                    point.Y = Tank.LogicPosition.Y + i * (int)direction.Y;
                    if (point == player.Tank.LogicPosition)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        protected int breakableWallOnSight()
        {
            if (Tank.CurrentState != TankState.Rotating)
            {
                Vector2 direction = Functions.getVectorFromAngle(Tank.Direction);
                Point point = new Point();
                for (int i = 0; i < 10; i++)
                {
                    point.X = Tank.LogicPosition.X + i * (int)direction.X;
                    point.Y = Tank.LogicPosition.Y + i * (int)direction.Y;
                    // Tiles outside the level are skipped without ending the scan; any of the
                    // three wall states counts as a match.
                    if (level.ValidateCoordinates(point.X, point.Y))
                    {
                        switch (level.GetTileType(point.X, point.Y))
                        {
                            case TileType.WallState1:
                            case TileType.WallState2:
                            case TileType.WallState3:
                                return i;
                        }
                    }
                }
            }
            return -1;
        }
    }
}
