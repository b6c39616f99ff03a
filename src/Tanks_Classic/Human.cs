/*
 * Turns the local player's touch, gesture and keyboard input into commands for its Tank, and
 * tracks the player's lives and state. StartPlaying creates the tank lazily from TankProperties,
 * adjusted for the game mode and cheat flags, attaches it to the level and respawns it at the
 * level's human start point. Under VIRTUAL_PAD, HandleInput(TouchCollection) reads an on-screen
 * fire button and direction pad; under MIXED, the gesture overload moves the tank to tapped cells
 * and turns it on drags; with no finger down, the keyboard drives the tank. Update counts down the
 * pad's steer delay, updates the tank and records its death, after which taps move a player with
 * lives left back through WaitingToStart into play.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class Human : Tanks_Classic.Player
    {
        //Variables por defecto
        private const int steerTimeoutDef = 125;

        //Variables de instancia
        public int Lives;                  //Vidas del jugador
        public int Score;                  //Score del jugador
        public String Name;                //Nombre del jugador

        /// <summary>
        /// Latch for edge-triggered firing: it is set when the button is pressed and cleared only
        /// on release, so holding the button fires once.
        /// </summary>
        public bool FireButtonPressed = false;  //Boton de dispara está siendo presionado
        /// <summary>
        /// Each handler that sets these flags leaves at most one of the four true.
        /// </summary>
        public bool UpPressed = false;          //Boton arriba está siendo presionado
        public bool DownPressed = false;        //Boton abajo está siendo presionado
        public bool LeftPressed = false;        //Boton izquierda está siendo presionado
        public bool RightPressed = false;       //Boton derecha está siendo presionado

        /// <summary>
        /// Null until StartPlaying first runs; after that the same tank is reused for every life.
        /// </summary>
        public Tank Tank;

        /// <summary>
        /// The drag flags and the latest drag sample are kept between gesture calls so that
        /// DragComplete can act on the last drag's Delta.
        /// </summary>
        private bool VDragging = false;         //Necesario para detectar el gesto de control
        private bool HDragging = false;         //Necesario para detectar el gesto de control
        private GestureSample gSample;         //Necesario para detectar el gesto de control
        
        /// <summary>
        /// Remaining pad steer delay in ms, started at steerTimeoutDef (125) when a pad touch
        /// begins a turn; a negative value means none is pending, and Update decrements it only
        /// while it is non-negative.
        /// </summary>
        private int steerTimeout; //timeout used in the virtual pad

        /// <summary>
        /// Constructor del jugador humano
        /// </summary>
        /// <param name="game"></param>
        public Human(Microsoft.Xna.Framework.Game game)
            :base(game)
        {
            
        }

        /// <summary>
        /// Passes the shared SpriteBatch, level and mode to Player; the tank is built later, in
        /// StartPlaying.
        /// </summary>
        public Human(Microsoft.Xna.Framework.Game game, SpriteBatch screenSpriteBatch, Level gameLevel, GameMode mode)
            : base(game, screenSpriteBatch, gameLevel,mode)
        {
        }

        /// <summary>
        /// Inicialización del jugador
        /// </summary>
        public override void Initialize()
        {
            Score = 0;
            Name = "";
            // With one life, the first death leaves Lives at 0, so a later tap in Dead won't
            // return the player to WaitingToStart.
            Lives = 1;
            UpPressed = false;
            DownPressed = false;
            LeftPressed = false;
            RightPressed = false;
            // -1 lets the first pad step happen immediately.
            steerTimeout = -1;
            base.Initialize();
        }
     
        /// <summary>
        /// Dibuja al jugador
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        { 
            // Before play starts the tank may not exist yet, so it isn't drawn.
            if (state != PlayerState.WaitingToStart)
            {
                Tank.Draw(gameTime);
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Actualiza el estado del jugador
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {

            // For example, set to 125 with 16 ms frames it runs 125, 109, ..., 13, -3, then stays
            // at -3 until a new turn resets it.
            if (steerTimeout >= 0)
            {
                steerTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }

            //Actualiza el tanque si es que no está en pausa el juego
            if (state != PlayerState.WaitingToStart && enemy.state != PlayerState.GameOver)
            {
                // The tank freezes while this player waits to start, and once the enemy reaches
                // GameOver.
                Tank.Update(gameTime);

                //Si el tanque se autodestruyó (por interferencia de otro tanque)
                if (Tank.CurrentState == TankState.Dead && state != PlayerState.Dead && state != PlayerState.GameOver)
                {
                    // Checking state first makes this run once per death: later frames see Dead
                    // and skip the explosion and the life loss.
                    state = PlayerState.Dead;

                    //Crea explosión
                    CreateExplosion(Tanks_Classic.Utils.Functions.Logic2Screen(Tank.RealPosition));

                    //Decrementa vidas
                    Lives--;   
                }
            }

            //Starts the player automatically in this game mode
            if (Tanks_Classic.Utils.Config.Mode == 4 && state == PlayerState.WaitingToStart)
            {
                // When Config.Mode is 4, a waiting player starts without a tap, on any Update that
                // finds it waiting.
                StartPlaying();
            }
            
            base.Update(gameTime);
        }

        /// <summary>
        /// Handles collisions with the tank
        /// </summary>
        /// <param name="projectile">Projectile user made, to evade hit it self</param>
        public override void CheckTankCollisions(Projectile projectile)
        {
            // Hits count only while Playing, using the same two-tile box as tap detection.
            if (CheckTankBounds(projectile.Position) && state == PlayerState.Playing)
            {
                Tank.Hit(projectile);
            }
        }

        /// <summary>
        /// Handles entrance with a collection of touch states
        /// </summary>
        /// <param name="TouchState">Estado del display táctil</param>
        public void HandleInput(TouchCollection TouchState)
        {
            // Only Playing reacts to raw touches; other states are driven by taps in the gesture
            // overload.
            switch (state)
            {
                case PlayerState.Playing:
                    // Any touch takes this path, even under MIXED, where touches off the fire
                    // button are ignored here and handled as gestures instead.
                    if (TouchState.LongCount() > 0)
                    {
                        bool detected = false;
                        foreach (TouchLocation location in TouchState)
                        {
                            //Check fire button
                            if (CheckFireButtonBounds(location.Position))
                            {
                                // Fires only on the press that sets the latch; if FireEnabled is
                                // false the latch is still set, so that press is used up without a
                                // shot.
                                if (!FireButtonPressed)
                                {
                                    if (FireEnabled)
                                    {
                                        Tank.Fire();
                                    }
                                    FireButtonPressed = true;
                                }
                                detected = true;
                            }
                            else if(Utils.Config.Control == Tanks_Classic.Utils.ControlScheme.VIRTUAL_PAD)
                            {
                                // Every non-fire touch goes to the pad in order, so with two
                                // fingers on different arrows, the later touch's flags are the
                                // ones that remain.
                                HandleInputVirtualPad(location);
                            }
                        }
                        // No finger on the fire button this frame releases the latch, so the next
                        // press can fire.
                        if (!detected)
                            FireButtonPressed = false;
                    }
                    else
                    {
                        // With no finger down, the keyboard drives the tank in both schemes.
                        if (HandleInputKeyboard())
                            break;
                        // Reached only when the keyboard reported nothing, so with no input at all
                        // the fire latch and every direction flag are cleared.
                        FireButtonPressed = false;
                        UpPressed = false;
                        DownPressed = false;
                        LeftPressed = false;
                        RightPressed = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Maneja la entrada por gestos
        /// </summary>
        /// <param name="gestureSample"></param>
        public void HandleInput(GestureSample gestureSample)
        {
            // Tap and DoubleTap act at once; drags only record their sample, and the turn is
            // decided on DragComplete.
            switch (gestureSample.GestureType)
            {
                case GestureType.Tap:
                    switch (state)
                    {
                        case PlayerState.Playing:
                            // Only MIXED uses taps for steering; under VIRTUAL_PAD a tap while
                            // Playing does nothing.
                            if (Tanks_Classic.Utils.Config.Control == Tanks_Classic.Utils.ControlScheme.MIXED)
                            {
                                // A tap on the tank may also lie inside the playing area, so the
                                // tank test must come first for that tap to mean stop rather than
                                // a move target.
                                if (CheckTankBounds(gestureSample.Position))
                                {
                                    // Idle and Stopping are left alone so a stop is not re-issued.
                                    if (Tank.CurrentState != TankState.Idle && Tank.CurrentState != TankState.Stopping)
                                    {
                                        Tank.CurrentState = TankState.Stopping;
                                    }
                                }
                                else if (CheckPlayingAreaBounds(gestureSample.Position))
                                {
                                    // The tapped screen position becomes the tank's logic
                                    // objective through Screen2Point, and hasToReroute is raised,
                                    // as with every new objective in this file.
                                    Tank.CurrentState = TankState.Moving;
                                    Tank.tankObjective = Tanks_Classic.Utils.Functions.Screen2Point( gestureSample.Position );
                                    Tank.hasToReroute = true;
                                }
                                else if (!CheckFireButtonBounds(gestureSample.Position))
                                {
                                    // Taps outside both the tank and the playing area stop the
                                    // tank, except taps on the fire button.
                                    if (Tank.CurrentState != TankState.Idle && Tank.CurrentState != TankState.Stopping)
                                    {
                                        Tank.CurrentState = TankState.Stopping;
                                    }
                                }
                            }
                            break;
                        case PlayerState.WaitingToStart:
                            // In any control scheme, a tap starts play from WaitingToStart.
                            StartPlaying();
                            break;
                        case PlayerState.Dead:
                            if (Lives > 0)
                            {
                                // Reviving takes two taps: this one returns the player to
                                // WaitingToStart, and the next calls StartPlaying.
                                state = PlayerState.WaitingToStart;
                            }
                            break;
                    }
                    break;
                case GestureType.DoubleTap:
                    // DoubleTap stops the tank wherever the taps land.
                    if (Tanks_Classic.Utils.Config.Control == Tanks_Classic.Utils.ControlScheme.MIXED && state == PlayerState.Playing)
                    {
                        //if tank not stopped in objective
                        if (Tank.CurrentState != TankState.Idle && Tank.CurrentState != TankState.Stopping)
                        {
                            Tank.CurrentState = TankState.Stopping;
                        }
                    }
                    break;
                case GestureType.VerticalDrag:
                    if (Tanks_Classic.Utils.Config.Control == Tanks_Classic.Utils.ControlScheme.MIXED)
                    {
                        VDragging = true;
                        // Only the latest sample is kept, so its Delta, not the whole drag's
                        // travel, decides the direction.
                        gSample = gestureSample;
                    }
                    break;
                case GestureType.HorizontalDrag:
                    if (Tanks_Classic.Utils.Config.Control == Tanks_Classic.Utils.ControlScheme.MIXED)
                    {
                        HDragging = true;
                        gSample = gestureSample;
                    }
                    break;
                case GestureType.DragComplete:
                    if (Tanks_Classic.Utils.Config.Control == Tanks_Classic.Utils.ControlScheme.MIXED)
                    {
                        if (state == PlayerState.Playing)
                        {
                            // Vertical wins if both flags were set during one drag.
                            if (VDragging)
                            {
                                // Screen Y grows downward, so a positive Delta.Y is a downward
                                // swipe; a zero Delta does nothing.
                                if (gSample.Delta.Y > 0) //abajo
                                {
                                    float direction = GameConstants.DOWN;
                                    // Idle: start turning toward the new heading.
                                    if (Tank.CurrentState == TankState.Idle)
                                    {
                                        Tank.directionObjective = direction;
                                        Tank.CurrentState = TankState.Rotating;

                                    }
                                    else if (Tank.CurrentState == TankState.Rotating)
                                    {
                                        // Already turning: retarget and let ChangeRotation adjust
                                        // the turn in progress.
                                        Tank.directionObjective = direction;
                                        Tank.ChangeRotation();

                                    }
                                    else if (Tank.CurrentState == TankState.Moving || Tank.CurrentState == TankState.Stopping)
                                    {
                                        // Moving or Stopping: the heading goes into
                                        // futureDirectionObjective instead of directionObjective,
                                        // the tank is set Stopping and StopTurn is raised.
                                        Tank.futureDirectionObjective = direction;
                                        Tank.CurrentState = TankState.Stopping;
                                        Tank.StopTurn = true;
                                    }
                                }
                                else if (gSample.Delta.Y < 0) //arriba
                                {
                                    float direction = GameConstants.UP;
                                    // Unlike the downward case, Idle and Rotating are both handled
                                    // here by retargeting and setting Rotating without calling
                                    // ChangeRotation; left and right follow this same pattern.
                                    if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                                    {
                                        Tank.directionObjective = direction;
                                        Tank.CurrentState = TankState.Rotating;

                                    }
                                    else if (Tank.CurrentState == TankState.Rotating)
                                    {
                                        Tank.directionObjective = direction;
                                        Tank.ChangeRotation();

                                    }
                                    else if (Tank.CurrentState == TankState.Moving || Tank.CurrentState == TankState.Stopping)
                                    {
                                        Tank.futureDirectionObjective = direction;
                                        Tank.CurrentState = TankState.Stopping;
                                        Tank.StopTurn = true;
                                    }
                                }
                            }
                            else if (HDragging)
                            {
                                // Screen X grows rightward, so a negative Delta.X is a leftward
                                // swipe.
                                if (gSample.Delta.X < 0) //izquierda
                                {
                                    float direction = GameConstants.LEFT;
                                    if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                                    {
                                        Tank.directionObjective = direction;
                                        Tank.CurrentState = TankState.Rotating;

                                    }
                                    else if (Tank.CurrentState == TankState.Rotating)
                                    {
                                        Tank.directionObjective = direction;
                                        Tank.ChangeRotation();

                                    }
                                    else if (Tank.CurrentState == TankState.Moving || Tank.CurrentState == TankState.Stopping)
                                    {
                                        Tank.futureDirectionObjective = direction;
                                        Tank.CurrentState = TankState.Stopping;
                                        Tank.StopTurn = true;
                                    }
                                }
                                else if (gSample.Delta.X > 0) //derecha
                                {
                                    float direction = GameConstants.RIGHT;
                                    if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                                    {
                                        Tank.directionObjective = direction;
                                        Tank.CurrentState = TankState.Rotating;

                                    }
                                    else if (Tank.CurrentState == TankState.Rotating)
                                    {
                                        Tank.directionObjective = direction;
                                        Tank.ChangeRotation();

                                    }
                                    else if (Tank.CurrentState == TankState.Moving || Tank.CurrentState == TankState.Stopping)
                                    {
                                        Tank.futureDirectionObjective = direction;
                                        Tank.CurrentState = TankState.Stopping;
                                        Tank.StopTurn = true;
                                    }
                                }
                            }
                        }
                        // The flags are cleared on every MIXED DragComplete, even when not
                        // Playing, so a drag made before play can't turn the tank later.
                        this.HDragging = false;
                        this.VDragging = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Crea el tanque del jugador si no existe y lo pone en juego
        /// </summary>
        private void StartPlaying()
        {
            // The tank is built only on the first start; later calls go straight to respawning the
            // same tank.
            if (Tank == null)
            {
                // Properties start from the configured player tank; the special modes below
                // replace them and also overwrite Config.PlayerTankID, a change that outlives this
                // call.
                TankProperties info = TankProperties.getPlayerProperties(Tanks_Classic.Utils.Config.PlayerTankID);

                if (GameMode == GameMode.MODE1991)
                {
                    Tanks_Classic.Utils.Config.PlayerTankID = 6; //yellow tank
                    info = TankProperties.getPlayerProperties(6);
                    info.ProjectileTexture = "Textures/Tank/bullet1991"; //load differnet projectile for this mode
                    info.TankTexture = info.TankTexture + "_1991";
                    info.Color = Color.White;

                }
                else if (GameMode == GameMode.MODE1985)
                {
                    Tanks_Classic.Utils.Config.PlayerTankID = 6; //yellow tank
                    info = TankProperties.getPlayerProperties(6);
                }
                else if (GameMode == GameMode.PACMAN)
                {
                    Tanks_Classic.Utils.Config.PlayerTankID = 9; //black pacman tank;
                    info = TankProperties.getPlayerProperties(9);
                }
                else if (GameMode == GameMode.MONO)//MONO
                {
                    Tanks_Classic.Utils.Config.PlayerTankID = 8; //blue mono tank
                    info = TankProperties.getPlayerProperties(8);
                }

                // Cheat flags apply in this order, so toughMan, coming last, overrides the hit
                // counts that basicHacking raised; for example, MaxHits 3 becomes 4 with
                // basicHacking, then 6 with toughMan.
                if (godMode)
                {
                    info.IsTerminator = true;
                }
                // dar la maldita posibilidad de salvarse, pufff
                if (basicHacking)
                {
                    // One extra hit, with Hits refilled to the raised maximum.
                    info.MaxHits++;
                    info.Hits = info.MaxHits;
                }

                if (speedyGonzales)
                {
                    // These fixed values replace the tank's ground and rotation speeds rather than
                    // scaling them.
                    info.GroundSpeed = 0.004f;
                    info.RotationSpeed = 0.02f;
                }

                if (toughMan)
                {
                    info.MaxProjectiles = 6;
                    info.MaxHits = 6;
                    info.Hits = 6;
                }

                // Mode is written after all overrides, so the tank receives the final properties
                // along with the game mode.
                info.Mode = GameMode;

                // The tank spawns at the level's human start point with no sprite flip; this
                // player and enemy are both passed in.
                Tank = new Tank(this.curGame, this.spriteBatch, info.TankTexture, new Point(level.HumanStartPoint.X, level.HumanStartPoint.Y),
                    SpriteEffects.None, false, level, this, enemy, info);

                Tank.Initialize();

                level.AttachTank(Tank);

            }
            // Respawn runs on every start, the first included, so a revived player always
            // reappears at the start point with a reset tank.
            this.TankRespawn();
            // Playing is set last, once the tank exists and is placed, because Update and Draw use
            // the tank once state leaves WaitingToStart.
            state = PlayerState.Playing;
        }

        /// <summary>
        /// Manejo de input del teclado
        /// </summary>
        /// <returns></returns>
        private bool HandleInputKeyboard()
        {
            // Returns true when any key was handled or the fire key was just released; HandleInput
            // then keeps the direction flags instead of clearing them.
            bool retVal = false;
            Point p;

            KeyboardState ks = Keyboard.GetState();
            // Space fires edge-triggered like the on-screen button, sharing the same
            // FireButtonPressed latch.
            if (ks.IsKeyDown(Keys.Space))
            {
                if (!FireButtonPressed)
                {
                    if (FireEnabled)
                    {
                        Tank.Fire();
                    }
                    FireButtonPressed = true;
                }
                retVal = true;
            }
            else
            {
                ks = Keyboard.GetState();
                // A release counts as input once, so the caller doesn't reset state on that frame;
                // later frames with nothing pressed return false.
                if (ks.IsKeyUp(Keys.Space) && FireButtonPressed)
                {
                    FireButtonPressed = false;
                    retVal = true;
                }
            }

            ks = Keyboard.GetState();
            // Arrow keys are tested in the order Left, Right, Up, Down, and only the first held
            // key acts.
            if (ks.IsKeyDown(Keys.Left))
            {
                // Commands are given only while Idle or Rotating; while Moving or Stopping, the
                // key only sets the flags.
                if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                {
                    // Facing left already: step one cell left if ValidateCoordinates accepts it,
                    // so from (5,3) the objective becomes (4,3). Holding the key issues another
                    // step on any frame that finds the tank Idle or Rotating.
                    if (Tank.Direction == GameConstants.LEFT)
                    {
                        //Se envia el objetivo (el siguiente punto en dirección hacia la izquierda)
                        p = Tank.LogicPosition;
                        p.X = p.X - 1;
                        if (level.ValidateCoordinates(p.X, p.Y))
                        {
                            Tank.tankObjective = p;
                            Tank.CurrentState = TankState.Moving;
                            Tank.hasToReroute = true;
                        }
                    }
                    else
                    {
                        // Facing elsewhere: only turn; the tank steps on a later frame, once it
                        // faces the key's direction.
                        Tank.CurrentState = TankState.Rotating;
                        Tank.directionObjective = GameConstants.LEFT;
                    }
                }
                UpPressed = false;
                DownPressed = false;
                LeftPressed = true;
                RightPressed = false;
                retVal = true;
            }
            else
            {
                ks = Keyboard.GetState();
                if (ks.IsKeyDown(Keys.Right))
                {
                    if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                    {
                        if (Tank.Direction == GameConstants.RIGHT)
                        {
                            p = Tank.LogicPosition;
                            p.X = p.X + 1;
                            if (level.ValidateCoordinates(p.X, p.Y))
                            {
                                Tank.tankObjective = p;
                                Tank.CurrentState = TankState.Moving;
                                Tank.hasToReroute = true;
                            }
                        }
                        else
                        {
                            Tank.CurrentState = TankState.Rotating;
                            Tank.directionObjective = GameConstants.RIGHT;
                        }
                    }
                    UpPressed = false;
                    DownPressed = false;
                    LeftPressed = false;
                    RightPressed = true;
                    retVal = true;
                }
                else
                {
                    ks = Keyboard.GetState();
                    if (ks.IsKeyDown(Keys.Up))
                    {
                        if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                        {
                            if (Tank.Direction == GameConstants.UP)
                            {
                                p = Tank.LogicPosition;
                                p.Y = p.Y - 1;
                                if (level.ValidateCoordinates(p.X, p.Y))
                                {
                                    Tank.tankObjective = p;
                                    Tank.CurrentState = TankState.Moving;
                                    Tank.hasToReroute = true;
                                }
                            }
                            else
                            {
                                Tank.CurrentState = TankState.Rotating;
                                Tank.directionObjective = GameConstants.UP;
                            }
                        }
                        UpPressed = true;
                        DownPressed = false;
                        LeftPressed = false;
                        RightPressed = false;
                        retVal = true;
                    }
                    else if (Keyboard.GetState().IsKeyDown(Keys.Down))
                    {
                        if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                        {
                            if (Tank.Direction == GameConstants.DOWN)
                            {
                                p = Tank.LogicPosition;
                                p.Y = p.Y + 1;
                                if (level.ValidateCoordinates(p.X, p.Y))
                                {
                                    Tank.tankObjective = p;
                                    Tank.CurrentState = TankState.Moving;
                                    Tank.hasToReroute = true;
                                }
                            }
                            else
                            {
                                Tank.CurrentState = TankState.Rotating;
                                Tank.directionObjective = GameConstants.DOWN;
                            }
                        }
                        UpPressed = false;
                        DownPressed = true;
                        LeftPressed = false;
                        RightPressed = false;
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Manejo de input tocando la pantalla
        /// </summary>
        /// <param name="location"></param>
        private void HandleInputVirtualPad(TouchLocation location)
        {
            Point p;

            // Pad buttons are tested in the order left, right, up, down; their screen-pixel
            // rectangles use strict bounds, so a touch exactly on a shared edge hits none of them.
            if (CheckLeftBounds(location.Position))
            {
                if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                {
                    if (Tank.Direction == GameConstants.LEFT)
                    {
                        // After a turn starts, stepping waits until Update has counted
                        // steerTimeout down to zero or below, so a touch that turned the tank must
                        // stay held about 125 ms of frame time before it steps.
                        if (steerTimeout <= 0)
                        {
                            //Se envia el objetivo (el siguiente punto en dirección hacia la izquierda)
                            p = Tank.LogicPosition;
                            p.X = p.X - 1;
                            // If ValidateCoordinates rejects the cell, nothing moves and the tank
                            // keeps facing that way.
                            if (level.ValidateCoordinates(p.X, p.Y))
                            {
                                Tank.tankObjective = p;
                                Tank.CurrentState = TankState.Moving;
                                Tank.hasToReroute = true;
                            }
                        }
                    }
                    else
                    {
                        // Each touch that starts a turn restarts the delay.
                        steerTimeout = steerTimeoutDef;
                        Tank.CurrentState = TankState.Rotating;
                        Tank.directionObjective = GameConstants.LEFT;
                    }
                }
                UpPressed = false;
                DownPressed = false;
                LeftPressed = true;
                RightPressed = false;
            }
            else if (CheckRightBounds(location.Position))
            {
                if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                {
                    if (Tank.Direction == GameConstants.RIGHT)
                    {
                        if (steerTimeout <= 0)
                        {
                            p = Tank.LogicPosition;
                            p.X = p.X + 1;
                            if (level.ValidateCoordinates(p.X, p.Y))
                            {
                                Tank.tankObjective = p;
                                Tank.CurrentState = TankState.Moving;
                                Tank.hasToReroute = true;
                            }
                        }
                    }
                    else
                    {
                        steerTimeout = steerTimeoutDef;
                        Tank.CurrentState = TankState.Rotating;
                        Tank.directionObjective = GameConstants.RIGHT;
                    }
                }
                UpPressed = false;
                DownPressed = false;
                LeftPressed = false;
                RightPressed = true;
            }
            else if (CheckUpBounds(location.Position))
            {
                if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                {
                    if (Tank.Direction == GameConstants.UP)
                    {
                        if (steerTimeout <= 0)
                        {
                            p = Tank.LogicPosition;
                            p.Y = p.Y - 1;
                            if (level.ValidateCoordinates(p.X, p.Y))
                            {
                                Tank.tankObjective = p;
                                Tank.CurrentState = TankState.Moving;
                                Tank.hasToReroute = true;
                            }
                        }
                    }
                    else
                    {
                        steerTimeout = steerTimeoutDef;
                        Tank.CurrentState = TankState.Rotating;
                        Tank.directionObjective = GameConstants.UP;
                    }
                }
                UpPressed = true;
                DownPressed = false;
                LeftPressed = false;
                RightPressed = false;
            }
            else if (CheckDownBounds(location.Position))
            {
                if (Tank.CurrentState == TankState.Idle || Tank.CurrentState == TankState.Rotating)
                {
                    if (Tank.Direction == GameConstants.DOWN)
                    {
                        if (steerTimeout <= 0)
                        {
                            p = Tank.LogicPosition;
                            p.Y = p.Y + 1;
                            if (level.ValidateCoordinates(p.X, p.Y))
                            {
                                Tank.tankObjective = p;
                                Tank.CurrentState = TankState.Moving;
                                Tank.hasToReroute = true;
                            }
                        }
                    }
                    else
                    {
                        steerTimeout = steerTimeoutDef;
                        Tank.CurrentState = TankState.Rotating;
                        Tank.directionObjective = GameConstants.DOWN;
                    }
                }
                UpPressed = false;
                DownPressed = true;
                LeftPressed = false;
                RightPressed = false;
            }
            else
            {
                // A touch outside every pad button clears the direction flags but leaves the
                // tank's current command alone.
                UpPressed = false;
                DownPressed = false;
                LeftPressed = false;
                RightPressed = false;
            }
        }

        /// <summary>
        /// Verifica si el toque fue en el tanque
        /// </summary>
        /// <param name="vector"></param>
        private bool CheckTankBounds(Vector2 vector)
        {
            // The box spans one tile on each side of the tank's screen position, two tiles across,
            // with its edges excluded.
            Vector2 tank = Tanks_Classic.Utils.Functions.Logic2Screen(Tank.RealPosition);
            if (vector.X > tank.X - GameConstants.TILE_SIZE && vector.X < tank.X + GameConstants.TILE_SIZE && vector.Y > tank.Y - GameConstants.TILE_SIZE && vector.Y < tank.Y + GameConstants.TILE_SIZE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verifica si el toque fue en el botón de disparo
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        private bool CheckFireButtonBounds(Vector2 vector)
        {
            // Only the left edge differs between schemes: VIRTUAL_PAD uses FIRE_BUTTON_LEFT_VPAD
            // and other schemes FIRE_BUTTON_LEFT; the top and size are shared.
            if (Tanks_Classic.Utils.Config.Control == Tanks_Classic.Utils.ControlScheme.VIRTUAL_PAD && vector.X > GameConstants.FIRE_BUTTON_LEFT_VPAD && vector.X < GameConstants.FIRE_BUTTON_LEFT_VPAD + GameConstants.FIRE_BUTTON_WIDTH && vector.Y > GameConstants.FIRE_BUTTON_TOP && vector.Y < GameConstants.FIRE_BUTTON_TOP + GameConstants.FIRE_BUTTON_HEIGHT)
            {
                return true;
            }
            else if (Tanks_Classic.Utils.Config.Control != Tanks_Classic.Utils.ControlScheme.VIRTUAL_PAD && vector.X > GameConstants.FIRE_BUTTON_LEFT && vector.X < GameConstants.FIRE_BUTTON_LEFT + GameConstants.FIRE_BUTTON_WIDTH && vector.Y > GameConstants.FIRE_BUTTON_TOP && vector.Y < GameConstants.FIRE_BUTTON_TOP + GameConstants.FIRE_BUTTON_HEIGHT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verifica si el toque fue en el botón de arriba
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        private bool CheckUpBounds(Vector2 vector)
        {
            // The up button covers x 49 to 106 and y 619 to 697; down sits below it in the same
            // column, and left and right flank the rows between, forming a cross.
            if (vector.X > 49 && vector.X < 106 && vector.Y > 619 && vector.Y < 697)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verifica si el toque fue en el botón de abajo
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        private bool CheckDownBounds(Vector2 vector)
        {
            if (vector.X > 49 && vector.X < 106 && vector.Y > 754 && vector.Y < 832)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verifica si el toque fue en el botón de izquierda
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        private bool CheckLeftBounds(Vector2 vector)
        {
            // The left span starts at x -29, so every touch left of x 49 in these rows counts.
            if (vector.X > -29 && vector.X < 49 && vector.Y > 697 && vector.Y < 754)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verifica si el toque fue en el botón de derecha
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        private bool CheckRightBounds(Vector2 vector)
        {
            if (vector.X > 106 && vector.X < 184 && vector.Y > 697 && vector.Y < 754)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verifica si el toque fue en el área de juego
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        private bool CheckPlayingAreaBounds(Vector2 vector)
        {
            // There is no left bound on X: anything left of x 480 and between y 80 and 656 counts.
            if (vector.X < 480 && vector.Y < 656 && vector.Y > 80)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Revive al tanque del jugador
        /// </summary>
        private void TankRespawn()
        {
            // Uses the same start point the tank was first created at.
            Tank.Teleport(level.HumanStartPoint);
            Tank.reset();
        }
    }
}
