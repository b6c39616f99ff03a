/*
 * Moves a shot in logic coordinates and resolves its hits. Fire sets the direction and start point
 * and revives it; each Update advances the position by direction times PROJECTILE_VELOCITY per
 * elapsed millisecond and kills the shot after PROJECTILE_TIMEOUT seconds. It then checks
 * collisions against other projectiles, wall tiles, the map bounds and tanks through the Level.
 * Nothing here removes the component: hits only set IsDead and notify the level, the other
 * projectile or the hit tank.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class Projectile : DrawableGameComponent
    {

        private Vector2 direction = Vector2.Zero;
        private Vector2 position = Vector2.Zero;
        private SpriteBatch spriteBatch;
        private Game curGame;

        private Level level;
        private System.Random random;
        private Player enemy;
        
        private string textureName;
        private Vector2 origin;
        
        public Tank shooter;
        

        private float flightTime;
        private Vector2 startPosition;

        private Texture2D texture;

        public bool IsDead { get; private set; }

        public Vector2 StartPosition
        {
            get { return startPosition; }
            set { startPosition = value; }
        }

        
        public Vector2 HitPosition { get; private set; }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        /// <summary>
        /// A 0.4 by 0.4 box centred on position and flat in Z, in logic units; at (5.5, 3.0) it
        /// spans 5.3 to 5.7 by 2.8 to 3.2.
        /// </summary>
        public BoundingBox BoundingBox
        {
            get { return new BoundingBox(new Vector3(position.X - 0.2f,position.Y-0.2f,0), new Vector3(position.X + 0.2f,position.Y+0.2f,0)); }
        }



        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        public Projectile(Game game)
            : base(game)
        {
            curGame = game;
            random = new System.Random();
        }

        
        public Projectile(Game game, SpriteBatch screenSpriteBatch, String TextureName, Vector2 StartPosition, 
                            Level Level, Tank shooterTank, Player enemyPlayer)
            : this(game)
        {

            spriteBatch = screenSpriteBatch;
            startPosition = StartPosition;
            textureName = TextureName;
            level = Level;
            enemy = enemyPlayer;
            shooter = shooterTank;
        }

        public override void Initialize()
        {

            texture = curGame.Content.Load<Texture2D>(textureName);

            // Draw places and rotates the texture around pixel (8,8).
            origin.X = 8;
            origin.Y = 8;
        }
        public override void Draw(GameTime gameTime)
        {
            // Position is converted from logic to screen space, and the rotation is the
            // direction's angle minus a quarter turn.
            spriteBatch.Draw(texture, Functions.Logic2Screen(position), null, Color.White, Functions.getAngleFromVector(direction)-MathHelper.PiOver2, origin, 1.0f, SpriteEffects.None, 0);

            base.Draw(gameTime);
        }
        
        public override void Update(GameTime gameTime)
        {
            // Movement happens before collision checks, so hits are tested at this frame's new
            // position.
            UpdateProjectileFlightData(gameTime);
            CheckCollisions();
            base.Update(gameTime);
        }

        // Launches the projectile from the supplied point with the supplied direction vector.
        public void Fire(Tank shooter, Vector2 startPoint, Vector2 dir)
        {
            // Resets flightTime and IsDead, so a dead projectile can be fired again.
            direction = dir;

            position.X = startPoint.X;
            position.Y = startPoint.Y;
            flightTime = 0.0f;
            IsDead = false;
        }

        public void Destroy()
        {
            IsDead = true;
        }

        private void UpdateProjectileFlightData(GameTime gameTime)
        {
            flightTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Distance scales with milliseconds while flightTime counts seconds; at 16 ms a frame
            // the shot moves 16 × PROJECTILE_VELOCITY times direction, so the length of direction
            // also scales the speed.
            position += direction * GameConstants.PROJECTILE_VELOCITY * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if ( flightTime > GameConstants.PROJECTILE_TIMEOUT )
                IsDead = true;
        }

        
        private void CheckCollisions()
        {
            Functions.Screen2Logic(origin);

            // When two shots collide both die: this one by its flag, the other through Destroy.
            Projectile otherProjectile = level.CheckProjectileCollisions(BoundingBox);
            if (otherProjectile != null)
            {
                IsDead = true;
                otherProjectile.Destroy();
            }

            // Check the map collisions.
            if (level.ValidateCoordinates((int)position.X, (int)position.Y))
            {
                switch (level.GetTileType((int)position.X, (int)position.Y))
                {
                    case TileType.WallState1:
                    case TileType.WallState2:
                    case TileType.WallState3:
                    case TileType.MetalWall:
                        IsDead = true;
                        level.ProjectileHit((int)position.X, (int)position.Y);
                        break; 
                    default:
                        break;
                }
            }
            else
            {
                IsDead = true;
            }

            Tank hittedTank = level.CheckTankCollisions(BoundingBox);
            // The checks run in sequence without early exit, so one shot can hit a wall and a tank
            // in the same frame; a tank equal to the stored shooter is skipped.
            if (hittedTank != null && hittedTank != shooter)
            {
                IsDead = true;
                hittedTank.Hit(this);
            }
        }
    }
}
