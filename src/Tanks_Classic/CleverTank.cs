/*
 * Drives a computer-controlled tank that chases the player's tank. Update counts down millisecond
 * timers each frame; every 500 ms UpdateTank inspects the board ahead of the tank and may stop it,
 * fire, rotate it or flag a turn back. When the reroute timer has expired with no active route, or
 * an immediate reroute was requested, Update aims the tank at the player's current logic position
 * and asks it to reroute. UpdateTank and Update communicate through the onRoute, caution and
 * rerouteImmediatly flags, and the tank's own Update runs last each frame.
 */
using Microsoft.Xna.Framework;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class CleverTank : TankBehavior
    {
        /// <summary>
        /// True once a reroute toward the player has been issued; cleared whenever UpdateTank
        /// decides the route should be rebuilt, which lets the next expired reroute timer issue a
        /// new one.
        /// </summary>
        private bool onRoute;
        private bool rerouteImmediatly;
        /// <summary>
        /// Set when the player's tank has line of sight to the tile two ahead; it makes the tank
        /// stop once, and a later sighting of the next tile can turn it toward that tile.
        /// </summary>
        private bool caution;
        
        private int fireTimeout;
        private int rerouteTimeout;
        private int idleTimeout;
        /// <summary>
        /// Drained only by one frame's elapsed time per detected stall, not by the 500 ms between
        /// checks, and never refilled; with 33 ms frames it takes 46 stall checks to drop below
        /// zero.
        /// </summary>
        private int stuckTimeout;

        private Vector2 lastPosition;

        private const int STUCK_TIMEOUT = 1500;
        private const int DEFAULT_IDLE_TIMEOUT = 1000;
        private const int DEFAULT_FIRE_TIMEOUT = 500;
        private const int DEFAULT_REROUTE_TIMEOUT = 4000;

        public CleverTank(Game game, Tank IATank, Human Player, Level gameLevel
            )
            : base(game,IATank,Player,gameLevel)
        {
            fireTimeout = DEFAULT_FIRE_TIMEOUT;
            rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
            idleTimeout = DEFAULT_IDLE_TIMEOUT;
            stuckTimeout = STUCK_TIMEOUT;

            onRoute = false;
            rerouteImmediatly = false;
            caution = false;
            // Starts with the player's position as objective but requests no reroute; the first
            // route comes from Update once rerouteTimeout (4000 ms) runs out.
            IATank.tankObjective = player.Tank.LogicPosition;
            
        }

        public override void Update(GameTime gameTime)
        {
            fireTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            rerouteTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            
            if (Tank.CurrentState == TankState.Idle)
            {
                idleTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // Runs the board check at most every 500 ms; the timer is refilled rather than carried
            // over, so any overshoot is dropped.
            if (fireTimeout < 0)
            {
                UpdateTank(gameTime);
                fireTimeout = DEFAULT_FIRE_TIMEOUT;
            }

            // A pending immediate reroute bypasses both the timer and the onRoute check.
            if ((rerouteTimeout < 0 && !onRoute) || rerouteImmediatly)
            {
                Tank.tankObjective = player.Tank.LogicPosition;
                Tank.hasToReroute = true;
                rerouteImmediatly = false;
                onRoute = true;
                // A tank in mid-rotation keeps rotating; otherwise it is set moving along the new
                // route.
                if (Tank.CurrentState != TankState.Rotating)
                {
                    Tank.CurrentState = TankState.Moving;
                }
            }

            Tank.Update(gameTime);

        }

        protected void UpdateTank(GameTime gameTime)
        {
            // si estamos parados, reencaminar la ruta
            if (Tank.CurrentState == TankState.Moving)
            {
                // Comparing with the position stored at the previous check, about 500 ms earlier,
                // detects a tank meant to move that has not.
                if (Tank.RealPosition == lastPosition && onRoute)
                {
                    Tank.tankObjective = player.Tank.LogicPosition;
                    onRoute = false;
                    rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
                    // stuckTimeout starts at STUCK_TIMEOUT, so TurnBack is set only once stalls
                    // have used it up.
                    stuckTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                    if (stuckTimeout < 0)
                    {
                        Tank.TurnBack = true;
                    }
                }
                lastPosition = Tank.RealPosition;
            }

            // Board checks are skipped while rotating so a turn finishes before new decisions are
            // made.
            if (Tank.CurrentState != TankState.Rotating)
            {

                /* se saca el primer elemento opaco del tablero y se tratan
                    * todas las posibles salidas:
                    * 1. Es un muro rompible cercano: pararse y disparar
                    * 2. Es el tanque del jugador: pararse y disparar
                    */

                int casillas = 0;
                // The out value is used as a tile count: a breakable wall is only shot when it is
                // under 4 tiles away, and another computer tank only matters at 2 or less.
                LevelElements elementoBloqueado = level.GetFirstOpaqueElement(Tank.LogicPosition, Functions.getVectorFromAngle(Tank.Direction), out casillas);
            #region otra vuelta de tuerca
                // The branches are exclusive and checked in priority order: near breakable wall,
                // player tank in line, nearby computer tank, the player seeing two tiles ahead,
                // then the player seeing the next tile.
                if (elementoBloqueado.HasFlag(LevelElements.BreakableWall) && casillas < 4)
                {
                    Tank.CurrentState = TankState.Stopping;

                    if (FireEnabled)
                    {
                        Tank.Fire();
                    }
                }
                else if (elementoBloqueado.HasFlag(LevelElements.PlayerTank))
                {
                    Tank.CurrentState = TankState.Stopping;

                    if (FireEnabled)
                {       
                        Tank.Fire();
                    }
                }
                else if (elementoBloqueado.HasFlag(LevelElements.IATank) && casillas <= 2)
                    {
                        // A computer tank within 2 tiles drops the route so a new one is planned
                        // on a later Update.
                        onRoute = false;
                    }
                else if (player.Tank.CheckLineOfSight(Tank.twoAhead()))
                {
                    //vemos si hemos dado el toque de atencion antes
                    if(!caution){
                    // toque de atencion
                    caution = true;
                    //paramos y nos preparamos para girar (si no hemos llegado al tile todavia...)
                    Tank.CurrentState = TankState.Stopping;
                    }
                }
                else if (player.Tank.CheckLineOfSight(Tank.nexTile()))
                {
                    // si estamos stopped y nos han dado el aviso, rotar hacia el siguiente tile
                    if (Tank.CurrentState == TankState.Idle && caution)
                    {
                        // Turning toward the next tile happens only after the tank has stopped
                        // following a caution; otherwise the tank reverses and reroutes on the
                        // next Update.
                        Tank.directionObjective = Functions.getAngleBetweenPoints(Tank.LogicPosition, Tank.nexTile());
                        Tank.CurrentState = TankState.Rotating;
                    }
                    else
                    {
                        rerouteImmediatly = true;
                        Tank.TurnBack = true;
                    }
                }
                else
                {
                    // Caution is reset only when none of the earlier branches matched.
                    caution = false;
                }

                // si el proximo tile es bloqueado, reencaminar ruta
                if ((level.GetElement(Tank.nexTile())).HasFlag(LevelElements.UnbreakableWall) || ((level.GetElement(Tank.nexTile())).HasFlag(LevelElements.IATank) && onRoute))
                {
                    Tank.tankObjective = player.Tank.LogicPosition;
                    onRoute = false;
                    rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
                }

                #endregion


                // si estamos parados, reencaminar la ruta
                if (Tank.CurrentState == TankState.Idle && onRoute && !caution)
                {
                    // An idle tank still marked on route, with no pending caution, gives up the
                    // route and restarts the reroute and idle timers.
                    onRoute = false;
                    rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
                    idleTimeout = DEFAULT_IDLE_TIMEOUT;
                }
            }
        }


    }
}
