/*
 * Provides the shared base for one side in a match: it holds the game, sprite batch, level,
 * opponent, game mode and a set of mode flags. Initialize loads one pixel texture to build two
 * particle systems, an explosion and a smoke effect, whose colors, scales and source files depend
 * on GameMode, and it also loads the explosion sound. Update and Draw advance and render both
 * systems every frame. CreateExplosion starts both systems at a point and plays the sound.
 * CheckTankCollisions, setEnemy and DestroyLivinTanks are virtual hooks, and the first and last
 * have empty bodies here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tanks_Classic
{
    class Player : DrawableGameComponent
    {
        /// <summary>
        /// speedyGonzales and toughMan are not set in the constructor, so they keep the default
        /// value of false.
        /// </summary>
        public const float speed = 0.1f;
        public const float shotSpeed = 40.0f;

        protected TanksGame curGame;
        protected SpriteBatch spriteBatch;
        protected Level level;
        protected Player enemy;
        Particles.ParticleSystem explosion;
        Particles.ParticleSystem explosionSmoke;

        Microsoft.Xna.Framework.Audio.SoundEffectInstance sonidoExplosion;
       
        // BASIC HACKING
        public bool basicHacking;
        public bool godMode;
        public bool nightmare;
        public bool year1991;
        public bool year1985;
        public bool speedyGonzales;
        public bool toughMan;

        public GameMode GameMode;

        public PlayerState state = PlayerState.WaitingToStart;
        public bool FireEnabled;
        public bool UnHitted;

        /// <summary>
        /// The cast requires the game to be a TanksGame; any other Game type makes the cast throw.
        /// </summary>
        public Player(Game game)
            : base(game)
        {
            curGame = (TanksGame)game;
            this.basicHacking = false;
            this.godMode = false;
            this.nightmare = false;
            this.year1991 = false;
            this.year1985 = false;
            FireEnabled = true;
            UnHitted = true;
        }

        /// <summary>
        /// Initialize passes spriteBatch to the particle systems, so a Player built with the
        /// single-argument constructor has no sprite batch for them.
        /// </summary>
        public Player(Game game, SpriteBatch screenSpriteBatch, Level gameLevel, GameMode mode)
            : this(game)
        {
            GameMode = mode;
            
            level = gameLevel;
            spriteBatch = screenSpriteBatch;
        }

        public override void Initialize()
        {
            Texture2D explosionPixel = curGame.Content.Load<Texture2D>("Particles/pixel");
            explosion = new Particles.ParticleSystem(curGame, spriteBatch, explosionPixel);
            explosion.LoadXML("Content/Particles/explosionPixelada.xml");

            // Both the 1991 and MONO modes use larger single-color pixels. Other modes keep the
            // explosion settings from the XML file.
            switch (GameMode)
            {
                case GameMode.MODE1991:
                    explosion.particleColor1 = new Color(87, 98, 59);
                    explosion.particleColor2 = new Color(87, 98, 59);
                    explosion.scale1 = 1.5f;
                    explosion.scale2 = 1.5f;
                    break;
                case GameMode.MONO:
                    explosion.particleColor1 = Color.LimeGreen;
                    explosion.particleColor2 = Color.LimeGreen;
                    explosion.scale1 = 1.5f;
                    explosion.scale2 = 1.5f;
                    break;
            }
            
            explosion.Initialize();
            explosionSmoke = new Particles.ParticleSystem(curGame, spriteBatch, explosionPixel);

            // Both the 1991 and MONO modes reuse the explosion file with black particles. Every
            // other mode loads the fire file, turns off looping and uses a 500 emission duration,
            // fading from light gray to black.
            switch (GameMode)
            {
                case GameMode.MODE1991:
                    explosionSmoke.LoadXML("Content/Particles/explosionPixelada.xml");
                    explosionSmoke.particleColor1 = Color.Black;
                    explosionSmoke.particleColor2 = Color.Black;
                    explosionSmoke.scale1 = 1f;
                    explosionSmoke.scale2 = 1f;
                    break;
                case GameMode.MONO:
                    explosionSmoke.LoadXML("Content/Particles/explosionPixelada.xml");
                    explosionSmoke.particleColor1 = Color.Black;
                    explosionSmoke.particleColor2 = Color.Black;
                    explosionSmoke.scale1 = 1f;
                    explosionSmoke.scale2 = 1f;
                    break;
                default:
                    explosionSmoke.LoadXML("Content/Particles/fuegoPixelado.xml");
                    explosionSmoke.loop = false;
                    explosionSmoke.emissionDuration = 500;
                    explosionSmoke.particleColor1 = Color.LightGray;
                    explosionSmoke.particleColor2 = Color.Black;
                    break;
            }

            explosionSmoke.Initialize();
            sonidoExplosion = curGame.Content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/explosion").CreateInstance();

            // UnHitted is reset to true so that calling Initialize again starts a fresh match
            // state, as the constructor does.
            UnHitted = true;

            base.Initialize();
        }       

        public override void Draw(GameTime gameTime)
        {
            // Smoke is drawn first so the explosion particles appear on top of it.
            explosionSmoke.Draw(gameTime);
            explosion.Draw(gameTime);
            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            explosion.Update(gameTime);
            explosionSmoke.Update(gameTime);

            base.Update(gameTime);
        }

        public virtual void CheckTankCollisions(Projectile projectile)
        {
        }

        public virtual void setEnemy(Player gameEnemy)
        {
            enemy = gameEnemy;
        }

        /// <summary>
        /// Both particle systems are moved to the same point before emission starts, so the smoke
        /// and the blast come from the same spot.
        /// </summary>
        protected virtual void CreateExplosion(Vector2 position)
        {
            MotorSonido.Instance.PlaySound(sonidoExplosion);

            explosionSmoke.EmissionPosition = position;
            explosion.EmissionPosition = position;
            explosionSmoke.StartEmission();
            explosion.StartEmission();
        }

        public virtual void DestroyLivinTanks()
        {
        }

    }
}
