using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Tanks_Classic.Animaciones;
using Tanks_Classic.Particles;
using Tanks_Classic.PathFinding;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
	/// <summary>
	/// Tank representation class.
	/// </summary>
	class Tank : DrawableGameComponent
	{

		#region Fields

		/// <summary>
		/// A pointer to the current game instance.
		/// </summary>
		private TanksGame curGame;

		/// <summary>
		/// The game's main SpriteBatch object.
		/// </summary>
		private SpriteBatch spriteBatch;

		/// <summary>
		/// Determines the kind of sprite to use
		/// according to the player's number.
		/// </summary>
		private SpriteEffects spriteEffects;

		/// <summary>
		/// The main texture of the tank.
		/// </summary>
		private Texture2D tankTexture;

		/// <summary>
		/// The name of the tank's main texture.
		/// </summary>
		private string tankTextureName;

		/// <summary>
		/// The texture of the target and the current route.
		/// </summary>
		private Texture2D routeTexture;

		/// <summary>
		/// The texture of the collision bounding box.
		/// Only for test purposes.
		/// </summary>
		private Texture2D boundingBoxTexture;

		/// <summary>
		/// The shield's texture.
		/// </summary>
		private Texture2D shieldTexture;

		/// <summary>
		/// The door animation played when an AI tank is created.
		/// </summary>
		private Animacion doorAnimation;

		/// <summary>
		/// The animation that is played
		/// when the tank has a shield on.
		/// </summary>
		private Animacion shieldAnimation;

		/// <summary>
		/// The tank's main animation.
		/// Indicates if the tank is still or moving.
		/// </summary>
		private Animacion tankAnimation;

		/// <summary>
		/// The animation of the direction pointer.
		/// </summary>
		private Animacion arrowAnimation;

		/// <summary>
		/// The sound emitted by the tank when firing.
		/// </summary>
		private SoundEffectInstance sonidoDisparo;

		/// <summary>
		/// The sound this tank emits when an enemy
		/// has hit it.
		/// </summary>
		private SoundEffectInstance sonidoHit;

		/// <summary>
		/// The sound this tank emits when it takes
		/// a powerup.
		/// </summary>
		private SoundEffectInstance sonidoPowerup;

		/// <summary>
		/// Indicates if the door animation of this tank is active or not.
		/// </summary>
		private bool doorActive;

		/// <summary>
		/// Determines whether or not the directional
		/// pointer for every tank is visible on screen.
		/// Used to make the Virtual pad controls more suitable
		/// to each player's preference.
		/// </summary>
		public bool freeMovementEnabled;

		/// <summary>
		/// Reference to the level.
		/// </summary>
		private Level level;

		/// <summary>
		/// Reference to this tank's controlling player.
		/// </summary>
		public Player controller;

		/// <summary>
		/// Reference to this tank's enemy.
		/// </summary>
		public Player enemy;

		/// <summary>
		/// Object that represents this tank's particle system.
		/// </summary>
		private ParticleSystem fire;

		/// <summary>
		/// Indicates whether this tank is AI of not.
		/// </summary>
		public bool IsAI;

		/// <summary>
		/// If true, it indicates that the tank has
		/// to rotate completely before returning.
		/// Useful to make the rotation more visible to the player.
		/// </summary>
		public bool TurnBack;

		/// <summary>
		/// If true, when the players moves the stick in a direction
		/// outside the rotation trajectory, once the rotation is completed,
		/// the player will turn back (<c>TurnBack</c> must be false).
		/// </summary>
		public bool StopTurn;

		/// <summary>
		/// Timer variable to destroy this
		/// tank when it is about to explode.
		/// </summary>
		private int explodingTimeout;

		/// <summary>
		/// Indicates if the tank is in the color
		/// alternation of the explosion animation.
		/// </summary>
		private bool explodingColorOn;

		/// <summary>
		/// The timeout variable that indicates
		/// how much time is left before the
		/// tank changes the color. This gives the
		/// effect of flashing as different colors.
		/// </summary>
		private int explodingColorTimeout;

		/// <summary>
		/// Determines whether or not this tank is about to explode or not.
		/// </summary>
		private bool aboutToExplode;

		/// <summary>
		/// Represents the position this tank has in the grid.
		/// </summary>
		private Point tankPosition;

		/// <summary>
		/// Represents this tank's rotation origin.
		/// </summary>
		public Vector2 origin;

		/// <summary>
		/// The absolute tank position (in pixels).
		/// </summary>
		private Vector2 realTankPosition;


		/// <summary>
		/// The direction that the tank is pointed at, or will be.
		/// </summary>
		public float directionObjective;

		/// <summary>
		/// The future direction that the tank will point at.
		/// Used when stopping.
		/// </summary>
		public float futureDirectionObjective;

		/// <summary>
		/// The tank's destination.
		/// </summary>
		public Point tankObjective;

		/// <summary>
		/// Determine the rotation direction of the tank.
		/// </summary>
		private int rotationDirection;

		/// <summary>
		/// Determines the tank's current state.
		/// </summary>
		private TankState currentState;

		/// <summary>
		/// A path finding functions helper instance.
		/// </summary>
		private TankPathFindingFunctions functions;

		/// <summary>
		/// An instance of the path finding algorithm
		/// that will be used by this tank.
		/// </summary>
		private PathFindingAlgorithm pathFinding;

		/// <summary>
		/// Indicates the current route position so far from the beggining.
		/// </summary>
		private int actualRoutePosition;

		/// <summary>
		/// The current route list.
		/// </summary>
		private List<Point> path;

		/// <summary>
		/// Indicates if this tank should procede to re-generate its path
		/// and correct the old one.
		/// </summary>
		public bool hasToReroute;

		/// <summary>
		/// Indicates if this tank can re-generate its path.
		/// </summary>
		private bool canReroute;

		/// <summary>
		/// The number of projectiles this tank is actually using.
		/// </summary>
		public int flyingProjectiles = 0;


		private bool shieldDissapearing;

		private bool shieldOn;

		private int shieldToggleTimeout;

		#endregion

		#region Properties

		/// <summary>
		/// Returns the logical position of this tank.
		/// </summary>
		public Point LogicPosition { get { return this.tankPosition; } }

		/// <summary>
		/// Returns the absolute position of this tank.
		/// </summary>
		public Vector2 RealPosition { get { return this.realTankPosition; } }

		/// <summary>
		/// Returns the current direction that the tank is looking at.
		/// </summary>
		public float Direction { get; private set; }

		/// <summary>
		/// Returns or serts the current state determined for this tank.
		/// </summary>
		public TankState CurrentState
		{
			get { return currentState; }
			set { currentState = value; }
		}

		/// <summary>
		/// Returns the default bounding box of this tank.
		/// </summary>
		public BoundingBox BoundingBox
		{
			get
			{
				return new BoundingBox(new Vector3(RealPosition.X - .4f, RealPosition.Y - .4f, 0), new Vector3(RealPosition.X + .4f, RealPosition.Y + .4f, 0));
			}
		}

		/// <summary>
		/// Gets the overall tank properties.
		/// </summary>
		public TankProperties Properties = new TankProperties();

		#endregion

		#region Constructors

		/// <summary>
		/// Tank representation class constructor.
		/// </summary>
		/// <param name="game">Current game instance.</param>
		public Tank(Microsoft.Xna.Framework.Game game, Level gameLevel)
			: base(game)
		{
			this.curGame = (TanksGame)game;

			this.hasToReroute = true;
			this.level = gameLevel;
			this.TurnBack = false;
			this.StopTurn = false;
			this.path = new List<Point>();
			this.freeMovementEnabled = true;
		}

		/// <summary>
		/// Tank representation class constructor.>
		/// </summary>
		/// <param name="game">Current game instance.</param>
		/// <param name="screenSpriteBatch">The SpriteBatch to use.</param>
		/// <param name="TankTexture">Optional external texture to load.</param>
		/// <param name="TankPosition">The tank's position.</param>
		/// <param name="SpriteEffect">Determines the sprite to use according to the player's number.</param>
		/// <param name="isAI">If true, the controller of this tank will be an AI instance.</param>
		public Tank(Microsoft.Xna.Framework.Game game, SpriteBatch screenSpriteBatch, string TankTexture, Point TankPosition, SpriteEffects SpriteEffect, bool isAI, Level gameLevel, Player controllerPlayer, Player enemyPlayer)
			: this(game, gameLevel)
		{
			this.tankTextureName = TankTexture;
			this.tankPosition = TankPosition;
			this.realTankPosition = new Vector2((this.tankPosition.X + .5f), (this.tankPosition.Y + .5f));
			this.spriteEffects = SpriteEffect;
			this.spriteBatch = screenSpriteBatch;
			this.IsAI = isAI;

			this.flyingProjectiles = 0;

			this.enemy = enemyPlayer;
			this.controller = controllerPlayer;

			this.canReroute = true;
			this.TurnBack = false;




			// (-1, 1) marks "no objective". The same value is restored wherever a route is
			// abandoned.
			this.tankObjective = new Point(-1, 1);
			this.explodingColorTimeout = 100;
			// The explosion timer in milliseconds. It only counts down while Properties.Exploding
			// is set.
			this.explodingTimeout = 15000;
			this.aboutToExplode = false;
			if (this.IsAI)
			{
				// The AI pathfinding functions are given the enemy as Human, so an AI tank's enemy
				// must be a Human.
				this.functions = new IATankPathFindingFunctions(gameLevel, (Human)this.enemy);
			}
			else
			{
				this.functions = new TankPathFindingFunctions(gameLevel);
			}

			// On the virtual pad, human tanks use the no-pathfinding variant, so a route follows
			// stick input rather than a search.
			if (!isAI && Config.Control == ControlScheme.VIRTUAL_PAD)
			{
				this.pathFinding = new PathFindingNoPathFinding(functions);
			}
			else
			{
				this.pathFinding = new PathFindingAlgorithm(functions);
			}

			this.shieldOn = true;
			this.shieldToggleTimeout = 50;
			this.shieldDissapearing = false;
		}

		/// <summary>
		/// Tank representation class constructor.>
		/// </summary>
		/// <param name="game">Current game instance.</param>
		/// <param name="screenSpriteBatch">The SpriteBatch to use.</param>
		/// <param name="TankTexture">Optional external texture to load.</param>
		/// <param name="TankPosition">The tank's position.</param>
		/// <param name="SpriteEffect">Determines the sprite to use according to the player's number.</param>
		/// <param name="IsAI">If true, the controller of this tank will be an AI instance.</param>
		/// <param name="level">A reference to the level.</param>
		/// <param name="properties">A TankProperties object with specific tank properties.</param>
		public Tank(Microsoft.Xna.Framework.Game game, SpriteBatch screenSpriteBatch, string TankTexture, Point TankPosition, SpriteEffects SpriteEffect, bool IsAI, Level gameLevel, Player controllerPlayer, Player enemyPlayer, TankProperties properties)
			: this(game, screenSpriteBatch, TankTexture, TankPosition, SpriteEffect, IsAI, gameLevel, controllerPlayer, enemyPlayer)
		{
			this.Properties = properties;
		}

		#endregion

		#region Inherited Methods

		/// <summary>
		/// Initializes every asset that needs to be set at startup.
		/// We check the current game mode to load all the
		/// textures correctly.
		/// </summary>
		public override void Initialize()
		{
			this.currentState = TankState.Idle;
			this.tankTexture = this.curGame.Content.Load<Texture2D>(this.tankTextureName);
			this.boundingBoxTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/bounding box");

			float animSpeed;
			switch (Properties.Mode)
			{
				case GameMode.NORMAL:
				case GameMode.NIGHTMARE:
				default:
					this.routeTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/white route");
					this.doorAnimation = new Animacion(this.curGame.Content.Load<Texture2D>("Textures/Level/compuerta"), "doorAnimation", .12f, false, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					this.shieldTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/shield");
					this.shieldAnimation = new Animacion(this.shieldTexture, "shieldAnimation", .02f, true, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					break;

				case GameMode.MODE1985:
					this.routeTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/white route");
					this.doorAnimation = new Animacion(this.curGame.Content.Load<Texture2D>("Textures/Level/compuerta"), "doorAnimation", .12f, false, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					this.shieldTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/shield_1985");
					this.shieldAnimation = new Animacion(this.shieldTexture, "shieldAnimation", .02f, true, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					break;

				case GameMode.MODE1991:
					this.routeTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/route_1991");
					this.doorAnimation = new Animacion(this.curGame.Content.Load<Texture2D>("Textures/Level/compuerta-1991"), "doorAnimation", .12f, false, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					this.shieldTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/shield_1991");
					this.shieldAnimation = new Animacion(this.shieldTexture, "shieldAnimation", .02f, true, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					break;

				case GameMode.MONO:
					this.routeTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/white route");
					this.doorAnimation = new Animacion(this.curGame.Content.Load<Texture2D>("Textures/Level/compuerta-mono"), "doorAnimation", .12f, false, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					this.shieldTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/shield_mono");
					this.shieldAnimation = new Animacion(this.shieldTexture, "shieldAnimation", .02f, true, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					break;

				case GameMode.PACMAN:
					this.routeTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/white route");
					this.doorAnimation = new Animacion(this.curGame.Content.Load<Texture2D>("Textures/Level/compuerta-pac"), "doorAnimation", .12f, false, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					this.shieldTexture = this.curGame.Content.Load<Texture2D>("Textures/Tank/shield_1985");
					this.shieldAnimation = new Animacion(this.shieldTexture, "shieldAnimation", .02f, true, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
					break;
			}


			if (this.IsAI)
			{
				this.doorAnimation.Play();
				this.doorActive = true;
			}

			// Slow animation uses 0.12 per frame against 0.04 normally, making the treads three
			// times slower.
			animSpeed = Properties.SlowAnimation ? .12f : .04f;
			// La animación del tanque va por separado.
			this.tankAnimation = new Animacion(this.tankTexture, "tank", animSpeed, false, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
			this.tankAnimation.SetAnimacion(0, true);

			this.arrowAnimation = new Animacion(this.routeTexture, "arrow", .5f, true, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
			this.arrowAnimation.Play();

			this.origin.X = 24;
			this.origin.Y = 24;
			this.Direction = 0;

			Texture2D ParticleTexture = this.curGame.Content.Load<Texture2D>("Particles/pixel");
			this.fire = new ParticleSystem(this.curGame, this.spriteBatch, ParticleTexture);
			this.fire.LoadXML("Content/Particles/fuegoPixelado.xml");
			switch (Properties.Mode)
			{
				case GameMode.MODE1991:
					fire.particleColor1 = new Color(87, 98, 59);
					fire.particleColor2 = new Color(87, 98, 59);
					fire.scale1 = 1.5f;
					fire.scale2 = 1.5f;
					break;

				case GameMode.MONO:
					fire.particleColor1 = Color.LimeGreen * 0;
					fire.particleColor2 = Color.LimeGreen * 0;
					break;
			
			}
			fire.Initialize();

			this.sonidoDisparo = this.curGame.Content.Load<SoundEffect>("Sounds/disparo").CreateInstance();
			this.sonidoHit = this.curGame.Content.Load<SoundEffect>("Sounds/hit2").CreateInstance();
			this.sonidoPowerup = this.curGame.Content.Load<SoundEffect>("Sounds/item").CreateInstance();

			base.Initialize();
		}

		/// <summary>
		/// Draws every asset depending on the game mode.
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Draw(GameTime gameTime)
		{
			Color curColor = this.Properties.Color;
			if (this.explodingColorOn)
			{
				curColor = Color.IndianRed;
			}

			if (this.Properties.AllowRotation)
			{
				// A shadow copy is drawn 3 pixels offset at half-opacity black before the tank.
				// Adding π/2 converts the heading angle to the sprite's orientation.
				this.tankAnimation.Draw(gameTime, this.spriteBatch, new Vector2(Functions.Logic2Screen(this.realTankPosition).X + 3, Functions.Logic2Screen(this.realTankPosition).Y + 3), Color.Black * .5f, this.Direction + MathHelper.PiOver2, origin, 1f, this.spriteEffects, GameConstants.LAYER_TANK);
				this.tankAnimation.Draw(gameTime, this.spriteBatch, Functions.Logic2Screen(this.realTankPosition), curColor, this.Direction + MathHelper.PiOver2, origin, 1f, this.spriteEffects, GameConstants.LAYER_TANK);
			}
			else
			{
				this.tankAnimation.Draw(gameTime, this.spriteBatch, new Vector2(Functions.Logic2Screen(this.realTankPosition).X + 3, Functions.Logic2Screen(this.realTankPosition).Y + 3), Color.Black * .5f, 0, origin, 1f, this.spriteEffects, GameConstants.LAYER_TANK); 
				this.tankAnimation.Draw(gameTime, this.spriteBatch, Functions.Logic2Screen(this.realTankPosition), curColor, 0, origin, 1f, this.spriteEffects, GameConstants.LAYER_TANK); 
			}

			if (this.Properties.HasShield
				&& this.shieldOn)
			{
				this.shieldAnimation.Draw(gameTime, this.spriteBatch, Functions.Logic2Screen(this.realTankPosition), Color.White, Direction + MathHelper.PiOver2, this.origin, 1f, this.spriteEffects, GameConstants.LAYER_FX);
			}

			// Fire starts when exactly one hit is left, but not for tanks that only ever had one
			// hit.
			if (this.Properties.Hits == 1 && !this.fire.IsEmitting && this.Properties.MaxHits != 1)
			{ this.fire.StartEmission(); }

			if (this.doorActive)
			{
                this.doorAnimation.Draw(gameTime, this.spriteBatch, Functions.Logic2Screen(this.realTankPosition), SpriteEffects.None);

				// Once the door animation stops, the door is hidden, and from the next update the
				// tank's logic runs.
				if (!this.doorAnimation.EstaIniciada())
				{ this.doorActive = false; }
			}

			this.fire.Draw(gameTime);

			base.Draw(gameTime);
		}

		/// <summary>
		/// Updates every asset and applies every tank movement.
		/// </summary>
		/// <param name="gameTime">Game instance's game time.</param>
		public override void Update(GameTime gameTime)
		{
			if (gameTime == null)
				throw new ArgumentNullException("gameTime");

			// While the spawn door animation plays, the tank ignores state, shield and explosion
			// timing, but its fire particles still update.
			if (!this.doorActive)
			{
				switch (this.currentState)
				{
					// Tank is rotating, moving or stopping.
					case TankState.Moving:
					case TankState.Rotating:
					case TankState.Stopping:

						#region Rotating State

						// The break keeps a rotating tank from moving in the same frame. It starts
						// moving on the next update after rotate() switches it to Moving.
						if (this.currentState == TankState.Rotating)
						{
							// check the current rotation
							rotate(gameTime);

							// play the left/right animation
							if (!this.tankAnimation.EstaIniciada())
							{
								if (this.rotationDirection == 1)
								{ tankAnimation.SetAnimacion(1, true); }
								else
								{ tankAnimation.SetAnimacion(2, true); }

								this.tankAnimation.Play();
							}
							break;
						}

						#endregion Rotating State

						// if speed animation is not playing
						if (!this.tankAnimation.EstaIniciada())
						{

							// set the straight movement animation
							this.tankAnimation.SetAnimacion(0, true);

							// reproducir animación.
							this.tankAnimation.Play();
						}

						// si el tanque debe reconsiderar su ruta.
						if (this.hasToReroute && this.canReroute)
						{
							// A new route is only computed while canReroute is set, which happens
							// when the tank sits exactly on a tile centre.
							this.PathFind(this.tankObjective);
							this.hasToReroute = false;
						}
						// si el tanque tiene algo que mover
						this.move(gameTime);


						if (!this.IsAI)
						{
							this.itemCheck();
						}

						break;

					// In other states.
					default:

						// Dead tanks keep their death animation playing; tanks in any other idle
						// state freeze their tread animation.
						if (this.tankAnimation.EstaIniciada() && this.currentState != TankState.Dead)
						{ this.tankAnimation.Pause(); }

						this.canReroute = true;
						this.hasToReroute = true;
						break;
				}

				#region Shield Checking

				if (this.Properties.HasShield)
				{
					this.Properties.ShieldTimeout -= gameTime.ElapsedGameTime.Milliseconds;

					// In the last 5000 ms of the shield, it starts blinking, toggling visibility
					// every 50 ms.
					if (this.Properties.ShieldTimeout < 5000
						&& !this.shieldDissapearing)
					{ this.shieldDissapearing = true; }

					if (this.shieldDissapearing)
					{
						this.shieldToggleTimeout -= gameTime.ElapsedGameTime.Milliseconds;
						if (this.shieldToggleTimeout < 0)
						{
							this.shieldOn = !this.shieldOn;
							this.shieldToggleTimeout = 50;
						}
					}

					// The shield ends only once the timeout is below zero, so a timeout of exactly
					// 0 still shields for one more frame.
					if (this.Properties.ShieldTimeout < 0)
					{ this.Properties.HasShield = false; }

					if (!this.shieldAnimation.EstaIniciada())
					{ this.shieldAnimation.Play(); }
				}

				#endregion Shield Checking

				#region Exploding checking

				if (this.Properties.Exploding)
				{
					this.explodingTimeout -= gameTime.ElapsedGameTime.Milliseconds;
					this.explodingColorTimeout -= gameTime.ElapsedGameTime.Milliseconds;

					// Destroy() is reached only through Update. With the default 15000 ms the tank
					// flashes slowly (500 ms) for 10 s, then fast (100 ms) for the last 5 s.
					if (this.explodingTimeout < 0)
					{	this.Destroy(); }

					// This runs after the countdown, so a frame that crosses both limits still
					// marks the tank as about to explode.
					if (this.explodingTimeout < 5000
						&& !this.aboutToExplode)
					{ this.aboutToExplode = true; }

					if (this.explodingColorTimeout < 0)
					{
						if (!this.aboutToExplode)
						{ this.explodingColorTimeout = 500; }
						else
						{ this.explodingColorTimeout = 100; }

						this.explodingColorOn = !this.explodingColorOn;
					}
				}

				#endregion Exploding checking
			}

			this.fire.EmissionPosition = Functions.Logic2Screen(this.realTankPosition);
			this.fire.Update(gameTime);

			base.Update(gameTime);
		}

		#endregion

		#region Movement/Behavior Methods

		/// <summary>
		/// Given a position (logic), indicates if this tank's
		/// current route passes through the point.
		/// </summary>
		/// <param name="position">Position to test against.</param>
		/// <returns></returns>
		public bool CheckRoute(Point position)
		{
			// The last route entry is excluded, so the final destination tile never counts as on
			// the route.
			for (int i = this.actualRoutePosition; i < this.path.Count - 1; i++)
			{
				if (position == this.path[i])
				{ return true; }
			}
			return false;
		}

		/// <summary>
		/// Given a position (logic), indicates if this
		/// tank is pointed at a position on the same horizontal line
		/// (affected by obstacles).
		/// </summary>
		/// <param name="position">Position to test this tank's line of sight against.</param>
		/// <returns></returns>
		public bool CheckLineOfSight(Point position)
		{
			if (this.currentState == TankState.Rotating
				|| this.currentState == TankState.Dead)
			{ return false; }

			// Only the four axis-aligned headings are accepted, because the direction vector is
			// cast to int below. A diagonal or mid-turn angle would truncate to zero steps.
			if (this.Direction != MathHelper.Pi
				&& this.Direction != 0
				&& this.Direction != -MathHelper.PiOver2
				&& this.Direction != MathHelper.PiOver2)
			{ return false; }


			Point check = new Point();
			LevelElements element;
			bool keepBursting = true;
			// The scan covers at most 14 tiles ahead, stops at the level edge, and any wall before
			// the target blocks sight.
			int count = 1; // one tile ahead

			Vector2 dir = Functions.getVectorFromAngle(this.Direction);
			while (keepBursting
				   && count < 15)
			{
				check.X = this.LogicPosition.X + (count * (int)dir.X);
				check.Y = this.LogicPosition.Y + (count * (int)dir.Y);
				if (this.level.ValidateCoordinates(check.X, check.Y))
				{
					element = this.level.GetElement(check);
					if ((element & LevelElements.BreakableWall) == LevelElements.BreakableWall
						|| (element & LevelElements.UnbreakableWall) == LevelElements.UnbreakableWall)
					{ return false; }

					if (position == check)
					{ return true; }

					count++;
				}
				else
				{ keepBursting = false; }
			}

			return false;
		}

		/// <summary>
		/// Teleports this tank back to a given logic position.
		/// </summary>
		/// <param name="position">Position to teleport to.</param>
		public void Teleport(Point position)
		{
			this.tankPosition = position;
			this.realTankPosition.X = position.X + .5f;
			this.realTankPosition.Y = position.Y + .5f;
		}

		/// <summary>
		/// Fires a Projectile.
		/// </summary>
		public void Fire()
		{
			// The number of shells in flight is capped by MaxProjectiles, and no shell fires while
			// turning, since it would leave at a mid-turn angle.
			if (this.flyingProjectiles < Properties.MaxProjectiles
				&& this.CurrentState != TankState.Rotating)
			{
				if (!this.IsAI)
				{ Config.Stats.Projectiles++; }
				Projectile bullet = new Projectile(this.curGame, this.spriteBatch, Properties.ProjectileTexture, realTankPosition, this.level, this, enemy);
				bullet.Initialize();
				bullet.Fire(this, realTankPosition, Functions.getVectorFromAngle(Direction));
				this.level.AttachProjectile(bullet);
				this.flyingProjectiles++;

				MotorSonido.Instance.PlaySound(this.sonidoDisparo);
			}
		}

		/// <summary>
		/// Called when a projectile hits this tank.
		/// Depending on the current game mode, the
		/// tank can suffer different effects.
		/// </summary>
		public void Hit(Projectile projectile)
		{
			// Shields and terminators ignore hits entirely: no sound, no stats.
			if (this.CurrentState != TankState.Dead
				&& !this.Properties.HasShield
				&& !this.Properties.IsTerminator)
			{
				this.Properties.Hits--;
				MotorSonido.Instance.PlaySound(this.sonidoHit);

				// A tank already at zero hits that is hit again cannot be counted twice, because
				// the Dead check above blocks it.
				if (this.Properties.Hits <= 0)
				{
					this.currentState = TankState.Dead;
					this.tankAnimation.SetAnimacion(3, false);
					this.tankAnimation.Reset();
					this.tankAnimation.Play();

					if (this.IsAI)
					{
						Config.Stats.EnemyTanksDestroyed[this.Properties.TankID]++;

						// Survival scoring (Mode 4) multiplies base score by the current
						// multiplier before raising it, so a kill scores at the old multiplier.
						if (Config.Mode == 4)
						{
							Config.Stats.Score += (Config.Stats.Multiplier * this.Properties.BaseScore);
							((AI)this.controller).RiseMultiplier(Functions.Logic2Screen(this.realTankPosition));
						}
					}
				}

				if (!this.IsAI)
				{
					Config.Stats.TimesHit++;

					if (this.controller.UnHitted)
					{ this.controller.UnHitted = false; }

					// When the player is hit, the opponent AI's multiplier resets in survival
					// mode.
					if (Config.Mode == 4
						&& Config.Stats.Multiplier > 1)
					{ ((AI)enemy).ResetMultiplier(); }
				}
				else
				{
					Config.Stats.Hits++;
				}
			}
		}

		/// <summary>
		/// Destroys this tank.
		/// </summary>
		public void Destroy()
		{
			if (this.IsAI)
			{
				Config.Stats.EnemyTanksDestroyed[this.Properties.TankID]++;

                // Exploding tanks destroyed by their timer are counted as destroyed but add no
                // survival score.
                if (Config.Mode == 4 && !this.Properties.Exploding)
				{
					((AI)this.controller).SurvivalDestroyedTankCount++;
					((AI)this.controller).RiseMultiplier(Functions.Logic2Screen(this.realTankPosition));
					Config.Stats.Score += (Config.Stats.Multiplier * this.Properties.BaseScore);
				}
			}
			this.currentState = TankState.Dead;
			this.tankAnimation.SetAnimacion(3, false);
			this.tankAnimation.Reset();
			this.tankAnimation.Play();
		}

		/// <summary>
		/// Returns the current tile ahead of the route position.
		/// </summary>
		/// <returns></returns>
		public Point nexTile()
		{
			Point returnVal = new Point();
			// When no next tile exists, or it is off the grid, the tank's own tile is returned
			// rather than a sentinel.
			if (this.actualRoutePosition + 1 < this.path.Count)
			{
				returnVal = this.path[this.actualRoutePosition + 1];
				if (!level.ValidateCoordinates(returnVal.X, returnVal.Y))
				{ return this.LogicPosition; }
				else
				{
					return returnVal;
				}
			}
			return this.LogicPosition;
		}

		/// <summary>
		/// Gets the point in the tank's route that is 2 tiles away
		/// from current logic position of the tank.
		/// </summary>
		/// <returns></returns>
		public Point twoAhead()
		{
			Point returnVal = new Point();
			if (this.actualRoutePosition + 2 < this.path.Count)
			{
				returnVal = this.path[this.actualRoutePosition + 2];
				if (!level.ValidateCoordinates(returnVal.X, returnVal.Y))
				{ return this.LogicPosition; }
				else
				{
					return returnVal;
				}
			}
			return this.LogicPosition;
		}

		/// <summary>
		/// Resets every detail of this tank to its origin.
		/// </summary>
		public void reset()
		{
			this.Properties.Hits = this.Properties.MaxHits;
			this.fire.StopEmission();
			this.tankObjective = new Point(-1, 1);
			this.path.Clear();
			this.CurrentState = TankState.Idle;
		}

		/// <summary>
		/// Changes the tank's direction when it's
		/// trying to rotate.
		/// Resets the rotation animation.
		/// </summary>
		public void ChangeRotation()
		{
			if (this.currentState == TankState.Rotating)
			{
				this.tankAnimation.Reset();
				this.tankObjective = new Point(-1, 1);
				this.path.Clear();
			}
		}

		/// <summary>
		/// Makes the tank move from tile to tile
		/// in the route set.
		/// </summary>
		/// <param name="gameTime">Game instance's game time.</param>
		private void move(GameTime gameTime)
		{
			Vector2 oldRealTankPosition = this.realTankPosition;

			// The candidate position is computed before the route checks and applied only if the
			// move is valid. Its speed is GroundSpeed in tiles per millisecond, scaled by the
			// frame time.
			Vector2 moveVector = this.realTankPosition
				+ (Functions.getVectorFromAngle(this.Direction)
				* this.Properties.GroundSpeed
				* (float)gameTime.ElapsedGameTime.TotalMilliseconds);

			// Has route
			if (this.path.Count > 1
				&& actualRoutePosition + 1 < path.Count
				&& !TurnBack)
			{
				Point currentRoutePosition = this.path[actualRoutePosition], nextRoutePosition = this.path[actualRoutePosition + 1];
				bool validTarget = true;

				// Destroy breakable wall if the tank is a terminator.
				LevelElements levelElement = this.level.GetElement(nextRoutePosition);
				if ((levelElement & LevelElements.BreakableWall) == LevelElements.BreakableWall)
				{
					if (this.Properties.IsTerminator)
					{ this.level.DestroyBreakableTile(nextRoutePosition); }
					else
					{ validTarget = false; }
				}

				// Disallow destroying an unbreakable wall for any tank.
				if ((levelElement & LevelElements.UnbreakableWall) == LevelElements.UnbreakableWall)
				{ validTarget = false; }


				// Disallow moving on water for any tank.
				if ((levelElement & LevelElements.Water) == LevelElements.Water)
				{ validTarget = false; }

				this.directionObjective = Functions.getAngleBetweenPoints(currentRoutePosition, nextRoutePosition);
				// Angles are compared exactly. This works because rotate() clamps Direction to the
				// objective value, which is computed the same way each frame.
				if (this.directionObjective != this.Direction)
				{ this.currentState = TankState.Rotating; }
				else if (validTarget)
				{
					Vector2 movementDirection = Functions.getDirectionBetweenPoints(currentRoutePosition, nextRoutePosition);

					this.realTankPosition = moveVector;

					Tank collidedTank = this.level.CheckTankCollisions(this.BoundingBox);
					if (collidedTank != null)
					{
						// A terminator destroys a non-terminator on contact. When both are
						// terminators, the human-controlled one wins; two AI terminators only
						// block each other.
						if (collidedTank.Properties.IsTerminator
							&& !this.Properties.IsTerminator)
						{ this.Destroy(); }
						else if (this.Properties.IsTerminator
								&& !collidedTank.Properties.IsTerminator)
						{ collidedTank.Destroy(); }

						if (this.Properties.IsTerminator
							&& collidedTank.Properties.IsTerminator)
						{
							if (!this.IsAI)
							{ collidedTank.Destroy(); }

							if (!collidedTank.IsAI)
							{ this.Destroy(); }
						}

						// The tentative move is undone on any tank collision, even when the other
						// tank was destroyed, so the tank never ends a frame overlapping another.
						this.realTankPosition = oldRealTankPosition;
					}
					else
					{
						// Distance moved from the centre of the tile being left. Once it exceeds
						// one tile step, the tank has passed the next tile's centre and is snapped
						// onto it, so the error does not build up.
						Vector2 currentPosition = moveVector - this.getRealPositionFromPoint(currentRoutePosition);
						if (currentPosition.Length() > movementDirection.Length())
						{
							this.canReroute = true;
							// Snapping to the tile centre keeps realTankPosition at exactly
							// X.5/Y.5, which the centre-based rounding in PathFind relies on.
							this.realTankPosition = this.getRealPositionFromPoint(nextRoutePosition);
							actualRoutePosition++;
							// tankPosition changes only when a full tile is reached, so
							// LogicPosition is always the last tile reached, not the tile being
							// entered.
							this.tankPosition = this.path[actualRoutePosition];

							// if tank state was stopping, or the route
							// is over, change tank status to idle
							// and reset stuff
							if (actualRoutePosition + 1 == this.path.Count()
								|| currentState == TankState.Stopping)
							{
								if (this.StopTurn)
								{
									this.currentState = TankState.Rotating;
									this.directionObjective = this.futureDirectionObjective;
									this.StopTurn = false;
								}
								else
								{ this.currentState = TankState.Idle; }

								this.tankAnimation.Reset();
								this.tankObjective = new Point(-1, 1);
								this.path.Clear();
							}
						}
						else
						{ this.canReroute = false; }
					}
				}
				else
				{
					this.realTankPosition = oldRealTankPosition;
					this.directionObjective = Functions.getAngleBetweenPoints(currentRoutePosition, nextRoutePosition);
					if (this.directionObjective != this.Direction)
					{ this.currentState = TankState.Rotating; }
					else
					{
						// The next tile is blocked by a wall or water and the tank is already
						// facing it, so the route is dropped and the tank idles instead of pushing
						// forward.
						this.tankObjective = new Point(-1, 1);
						this.path.Clear();
						this.currentState = TankState.Idle;
						this.tankAnimation.Reset();
					}
				}
			}
			else if (path.Count > 1 && actualRoutePosition + 1 < path.Count && TurnBack)
			{

				#region Go backwards
			
				Point nextRoutePosition = this.path[actualRoutePosition + 1];
				Point currentRoutePosition = this.path[actualRoutePosition];
				bool validTarget = true;

				// Destroy breakable wall if the tank is a terminator.
				LevelElements levelElement = this.level.GetElement(currentRoutePosition);
				if ((levelElement & LevelElements.BreakableWall) == LevelElements.BreakableWall)
				{
					if (this.Properties.IsTerminator)
					{ this.level.DestroyBreakableTile(currentRoutePosition); }
					else
					{ validTarget = false; }
				}

				// Disallow destroying an unbreakable wall for any tank.
				if ((levelElement & LevelElements.UnbreakableWall) == LevelElements.UnbreakableWall)
				{ validTarget = false; }


				// Disallow moving on water for any tank.
				if ((levelElement & LevelElements.Water) == LevelElements.Water)
				{ validTarget = false; }

				// The heading runs from the next route entry back to the current one, so the tank
				// faces the direction it travels when backing up.
				this.directionObjective = Functions.getAngleBetweenPoints(nextRoutePosition, currentRoutePosition);
				if (this.directionObjective != this.Direction)
				{
					this.currentState = TankState.Rotating;
					return;
				}
				else if (validTarget)
				{
					Vector2 movementDirection = Functions.getDirectionBetweenPoints(nextRoutePosition, currentRoutePosition);

					this.realTankPosition = moveVector;
					
					if (level.CheckTankCollisions(BoundingBox) != null)
					{
						this.realTankPosition = oldRealTankPosition;
						return;
					}
					else
					{
						Vector2 currentPosition = moveVector - this.getRealPositionFromPoint(nextRoutePosition);
						if (currentPosition.Length() > movementDirection.Length())
						{
							this.canReroute = true;
							// A single reversing step completes the turn-back. The route is then
							// cleared and the tank goes idle whatever route remained.
							this.TurnBack = false;
							this.realTankPosition = this.getRealPositionFromPoint(currentRoutePosition);
							actualRoutePosition++;
							this.tankPosition = currentRoutePosition;

							// the step back is done, change tank
							// status to idle and reset stuff
								this.currentState = TankState.Idle;
								this.tankAnimation.Reset();
								this.tankObjective = new Point(-1, 1);
								this.path.Clear();

							return;
						}
						else
						{ this.canReroute = false; }
					}
				}
				else
				{
					this.realTankPosition = oldRealTankPosition;
					this.directionObjective = Functions.getAngleBetweenPoints(nextRoutePosition, currentRoutePosition);
					if (this.directionObjective != this.Direction)
					{ this.currentState = TankState.Rotating; }
				}

				#endregion Go backwards
			}
		}

		/// <summary>
		/// Makes the tank rotate until it points to
		/// the route position.
		/// </summary>
		/// <param name="gameTime">Game instance's game time.</param>
		private void rotate(GameTime gameTime)
		{
			this.rotationDirection = 1;
			if (this.directionObjective != this.Direction)
			{
				if (this.directionObjective > this.Direction)
				{
					// Here the objective is more than π ahead, so turning negative is shorter.
					// Adding 2π puts Direction above the objective, and the -1 step then ends on
					// the clamp below.
					if (this.directionObjective - this.Direction > MathHelper.Pi)
					{
						this.rotationDirection = -1;
						this.Direction += MathHelper.TwoPi;
					}
					else
					{ this.rotationDirection = 1; }
				}
				else
				{
					// Mirror case: Direction is more than π above the objective, so it is lowered
					// by 2π and turned positively.
					if (this.Direction - this.directionObjective > MathHelper.Pi)
					{
						this.rotationDirection = 1;
						this.Direction -= MathHelper.TwoPi;
					}
					else
					{ this.rotationDirection = -1; }
				}
			}

			// Direction was shifted by 2π above when the gap exceeded π, so this step always takes
			// the short way round. Example: Direction 0.1, objective 6.0 gives a gap of 5.9 > π,
			// so Direction becomes about 6.38 and it turns by -1 down to 6.0.
			this.Direction += this.rotationDirection * this.Properties.RotationSpeed * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

			if (this.rotationDirection == 1)
			{
				// Overshoot is clamped to the exact objective, because move() compares Direction
				// to directionObjective with != and any leftover fraction would keep the tank
				// rotating.
				if (this.Direction >= this.directionObjective)
				{
					this.Direction = this.directionObjective;
					// Once aligned, the tank moves on if route tiles remain after the current
					// index; otherwise the rotation was only a turn in place and it goes idle.
					if (this.actualRoutePosition < this.path.Count() - 1)
					{ this.currentState = TankState.Moving; }
					else
					{
						this.currentState = TankState.Idle;
						this.tankAnimation.Reset();
					}
				}
			}
			else if (this.rotationDirection == -1)
			{
				if (this.Direction <= this.directionObjective)
				{
					this.Direction = this.directionObjective;
					if (this.actualRoutePosition < this.path.Count() - 1)
					{ this.currentState = TankState.Moving; }
					else
					{
						this.currentState = TankState.Idle;
						this.tankAnimation.Reset();
					}
				}
			}
		}

		/// <summary>
		/// Executes the path finding functions to get a
		/// route to a point.
		/// </summary>
		/// <param name="destination">Point to get to.</param>
		private void PathFind(Point destination)
		{
			// Truncating the pixel-free position gives the tile index, because positions are tile
			// centres (X + 0.5). Example: 3.5 becomes 3.
			this.tankPosition.X = (int)this.realTankPosition.X;
			this.tankPosition.Y = (int)this.realTankPosition.Y;

			int from = this.functions.getAbsolutePos(this.tankPosition);
			int to = this.functions.getAbsolutePos(destination);

			this.pathFinding.GeneratePath(from, to);

			List<int> finalPath = this.pathFinding.getBestPath().ToList();

			this.path.Clear();
			foreach (int position in finalPath)
			{
				this.path.Add(this.functions.getPosXY(position));
			}
			// Every new path restarts at index 0, and its first entry is taken as the tank's own
			// tile.
			this.actualRoutePosition = 0;
		}

		/// <summary>
		/// Draws the current route set and the
		/// tile this tank is currently facing.
		/// </summary>
		private void DrawRoute()
		{
			if (this.path == null)
			{ return; }

			foreach (Point point in this.path)
			{
				spriteBatch.Draw(
					this.routeTexture,
					Functions.Logic2Screen(new Vector2(point.X, point.Y)),
					null,
					Color.Blue,
					0f,
					Vector2.Zero,
					1f,
					this.spriteEffects,
					GameConstants.LAYER_ROUTE);
			}

			if (this.path.Count > 0)
			{
				// Red marks the current and next route tiles. Any drawn path has at least one
				// entry, so the current index is valid.
				spriteBatch.Draw(
						this.routeTexture,
						Functions.Logic2Screen(Functions.point2Vector(this.path[this.actualRoutePosition])),
						null,
						Color.Red,
						0f,
						Vector2.Zero,
						1f,
						this.spriteEffects,
						GameConstants.LAYER_ROUTE);

				if (this.actualRoutePosition + 1 < this.path.Count)
				{
					spriteBatch.Draw(
							this.routeTexture,
							Functions.Logic2Screen(Functions.point2Vector(this.path[this.actualRoutePosition + 1])),
							null,
							Color.Red,
							0f,
							Vector2.Zero,
							1f,
							this.spriteEffects,
							GameConstants.LAYER_ROUTE);
				}
			}
		}

		/// <summary>
		/// Draws the direction pointer for this tank if necessary.
		/// </summary>
		/// <param name="gameTime">Game instance's game time.</param>
		public void DrawObjective(GameTime gameTime)
		{
			if (this.currentState != TankState.Dead
				&& (this.currentState == TankState.Moving || this.currentState == TankState.Rotating)
				&& !this.IsAI)
			{
				this.arrowAnimation.Draw(gameTime, this.spriteBatch, Functions.Logic2Screen(this.getRealPositionFromPoint(this.tankObjective)), this.Properties.Color, 0, this.origin, 1f, SpriteEffects.None, 0);
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Converts from a given point on logic coordinates to real coordinates.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		private Vector2 getRealPositionFromPoint(Point point)
		{
			return new Vector2(point.X + .5f, point.Y + .5f);
		}

		/// <summary>
		/// Converts from given point on real coordinates to logic coordinates.
		/// </summary>
		/// <param name="position"></param>
		/// <returns></returns>
		private Point getPointFromRealPosition(Vector2 position)
		{
			return new Point((int)(position.X - .5f), (int)(position.Y - .5f));
		}

		/// <summary>
		/// Checks if this tank collides with an item, and
		/// executes the proper item action.
		/// </summary>
		private void itemCheck()
		{
			Item collidedItem = this.level.CheckItemCollisions(this.BoundingBox);
			if (collidedItem != null)
			{
				ItemType item = collidedItem.Take();

				// The item counter is indexed by the enum value, so the Items array needs an entry
				// for every ItemType.
				Config.Stats.Items[(int)item]++;

				switch (item)
				{
					case ItemType.REPARATION:
						if (this.Properties.Hits < this.Properties.MaxHits)
						{ this.Properties.Hits = this.Properties.MaxHits; }

						if (fire.IsEmitting)
						{ this.fire.StopEmission(); }

						break;
					case ItemType.SHIELD:
                        // Picking up a shield restarts a 10 s shield and cancels any blinking.
                        Properties.ShieldTimeout = 10000;
                        Properties.HasShield = true;
						this.shieldOn = true;
						this.shieldDissapearing = false;
						break;
					case ItemType.AERIAL_ATTACK:
						this.enemy.DestroyLivinTanks();
						break;
					case ItemType.HIT:
						// A HIT item adds one hit up to a cap of 6, independent of MaxHits, so it
						// can raise hits above MaxHits.
						if (this.Properties.Hits < 6)
						{ this.Properties.Hits++; }

						if (this.fire.IsEmitting)
						{ this.fire.StopEmission(); }

						break;
				}

				MotorSonido.Instance.PlaySound(this.sonidoPowerup);
			}
		}

		#endregion
	}
}
