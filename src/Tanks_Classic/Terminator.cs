/*
 * Drives an AI tank that keeps chasing the player's tank. Update counts down its timers every
 * frame, and each time fireTimeout runs out it calls UpdateTank. UpdateTank checks for stalls,
 * walls and other AI tanks ahead, and when the path looks blocked it clears onRoute and restarts
 * rerouteTimeout. Once that timer has run out with onRoute clear, Update aims at the player's
 * current logical position, asks the tank to reroute and sets it moving. Tank.Update runs last on
 * every frame, after any new objective is set.
 */
using Microsoft.Xna.Framework;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class Terminator:TankBehavior
    {
        /// <summary>
        /// Budget in milliseconds; each detected stall subtracts only one frame's elapsed time from
        /// it.
        /// </summary>
        private const int STUCK_TIMEOUT = 1500;
        private const int DEFAULT_IDLE_TIMEOUT = 1000;
        private const int DEFAULT_FIRE_TIMEOUT = 500;
        private const int DEFAULT_REROUTE_TIMEOUT = 3000;
        bool onRoute;
        bool rerouteImmediatly;
        bool caution;
        int fireTimeout;
        int rerouteTimeout;
        int idleTimeout;
        int stuckTimeout;
        Vector2 lastPosition;

        public Terminator(Game game, Tank IATank, Human Player, Level gameLevel)
            : base(game, IATank, Player, gameLevel)
        {
            fireTimeout = DEFAULT_FIRE_TIMEOUT;
            rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
            idleTimeout = DEFAULT_IDLE_TIMEOUT;
            stuckTimeout = STUCK_TIMEOUT;
            onRoute = false;
            rerouteImmediatly = false;
            caution = false;
            // The tank starts with the player's position at construction time as its objective.
            IATank.tankObjective = player.Tank.LogicPosition;
        }

        public override void Update(GameTime gameTime)
        {
            // Both timers count down every frame; idleTimeout does so only while the tank is Idle.
            fireTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            rerouteTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            if (Tank.CurrentState == TankState.Idle)
            {
                idleTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // Throttles the checks: with 16 ms frames the timer drops from 500 below 0 after 32
            // frames, then restarts at 500.
            if (fireTimeout < 0)
            {
                UpdateTank(gameTime);
                fireTimeout = DEFAULT_FIRE_TIMEOUT;
            }

            // Rerouting waits until the timer has expired and the tank is off route, unless
            // rerouteImmediatly forces it. Setting onRoute stops it from repeating until
            // UpdateTank clears the flag.
            if ((rerouteTimeout < 0 && onRoute == false)||rerouteImmediatly==true)
            {
                Tank.tankObjective = player.Tank.LogicPosition;
                Tank.hasToReroute = true;
                rerouteImmediatly = false;
                onRoute = true;

                // A rotating tank keeps its state so the turn finishes first.
                if (Tank.CurrentState != TankState.Rotating)
                {
                    Tank.CurrentState = TankState.Moving;
                }
            }

            Tank.Update(gameTime);
        }

        protected void UpdateTank(GameTime gameTime)
        {
            if (Tank.CurrentState == TankState.Moving)
            {
                // Exact comparison with the position saved at the previous check, about 500 ms
                // earlier, so any movement at all counts as progress.
                if (Tank.RealPosition == lastPosition
                    && onRoute == true)
                {
                    Tank.tankObjective = player.Tank.LogicPosition;
                    onRoute = false;
                    rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
                    
                    // stuckTimeout starts at STUCK_TIMEOUT and is never reset, so TurnBack is set
                    // once stalls have used it up, and on every stall after that.
                    stuckTimeout -= gameTime.ElapsedGameTime.Milliseconds; 
                    if (stuckTimeout < 0)
                    {
                        Tank.TurnBack = true;
                    }
                }
                // Updated only while Moving, so the comparison always spans two moving checks.
                lastPosition = Tank.RealPosition;
            }

            if (Tank.CurrentState != TankState.Rotating)
            {
                int distance=0;
                LevelElements element = level.GetFirstOpaqueElement(Tank.LogicPosition,
                    Functions.getVectorFromAngle(Tank.Direction), out distance);

                // A breakable wall closer than 2 stops the tank.
                if ((element & LevelElements.BreakableWall) == LevelElements.BreakableWall && distance < 2)
                {
                    Tank.CurrentState = TankState.Stopping;
                }
                else if ((element & LevelElements.PlayerTank) != LevelElements.PlayerTank)
                {
                    // When the first thing ahead is not the player, another AI tank within 2 drops
                    // onRoute, and anything else clears caution.
                    if ((element & LevelElements.IATank) == LevelElements.IATank && distance <= 2)
                    {
                        onRoute = false;
                    }
                    else
                    {
                        caution = false;
                    }
                }

                // If the next tile is an unbreakable wall, or holds another AI tank while on
                // route, the tank re-aims at the player, drops the route and waits the full 3000
                // ms before Update reroutes.
                if (((level.GetElement(Tank.nexTile()) & LevelElements.UnbreakableWall) ==
                    LevelElements.UnbreakableWall)||(((level.GetElement(Tank.nexTile()) & LevelElements.IATank)
                    == LevelElements.IATank)&&onRoute))
                {
                    Tank.tankObjective = player.Tank.LogicPosition;
                    onRoute = false;
                    rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
                }

                // An idle tank that is still on route drops the route, so Update reroutes it once
                // the timer expires.
                if (Tank.CurrentState == TankState.Idle && onRoute == true && caution == false)
                {
                    onRoute = false;
                    rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
                    idleTimeout = DEFAULT_IDLE_TIMEOUT;
                }
            }
        }
    }
}
