/*
 * Drives a computer tank with millisecond countdowns that go down by each frame's elapsed time.
 * When the fire countdown drops below zero, UpdateTank runs a decision pass. That pass detects a
 * stalled tank, fires at breakable walls or at the player seen ahead, and drops the current route
 * when the way is blocked. Separately, Update gives the tank a fresh random destination once the
 * reroute countdown has expired and no route is active. Update then always calls Tank.Update.
 */
using Microsoft.Xna.Framework;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class DumbTank : TankBehavior
    {
        const int STUCK_TIMEOUT = 1500;
        const int DEFAULT_IDLE_TIMEOUT = 3000;
        const int DEFAULT_FIRE_TIMEOUT = 850;
        const int DEFAULT_REROUTE_TIMEOUT = 6000;
        
        /// <summary>
        /// Set when Update assigns a random destination; UpdateTank clears it, which lets Update
        /// choose again.
        /// </summary>
        bool onRoute;
        bool rerouteImmediatly;
        int fireTimeout;
        int rerouteTimeout;
        int idleTimeout;
        int stuckTimeout;
        Vector2 lastPosition;
        public DumbTank(Game game, Tank IATank,Human Player,Level gameLevel)
            : base(game, IATank,Player,gameLevel)
        {
            fireTimeout = DEFAULT_FIRE_TIMEOUT;
            rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
            idleTimeout = DEFAULT_IDLE_TIMEOUT;
            stuckTimeout = STUCK_TIMEOUT;
            onRoute = false;
            rerouteImmediatly = false;
        }
        public override void Update(GameTime gameTime)
        {
            fireTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            rerouteTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            if (Tank.CurrentState==TankState.Moving)
            {
                idleTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }
            // The test is strictly below zero: with 33 ms frames, 850 - 26×33 = -8, so the pass
            // runs every 26th frame and the countdown restarts at a full 850.
            if (fireTimeout < 0)
            {
                UpdateTank(gameTime);
                fireTimeout = DEFAULT_FIRE_TIMEOUT;
            }
            // The reroute countdown stays negative until UpdateTank resets it, so after it expires
            // any cleared route is replaced on the next frame.
            if ((rerouteTimeout < 0 && !onRoute)||rerouteImmediatly)
            {
                Tank.tankObjective = level.GetRandomWalkablePoint();
                Tank.hasToReroute = true;
                rerouteImmediatly = false;
                onRoute = true;
                if (Tank.CurrentState!=TankState.Rotating)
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
                // A tank with no movement over a whole decision interval counts as stuck.
                if (Tank.RealPosition == lastPosition && onRoute)
                {
                    Tank.tankObjective = level.GetRandomWalkablePoint();
                    onRoute = false;
                    rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
                    // Only this frame's elapsed time is subtracted, and the value is never
                    // refilled here, so with 33 ms frames the 46th stuck detection sets TurnBack.
                    stuckTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                    if (stuckTimeout < 0)
                        Tank.TurnBack = true;
                }
                lastPosition = Tank.RealPosition;
            }
            int distance;
            LevelElements element;
            if (Tank.CurrentState != TankState.Rotating)
            {
                distance = 0;
                // The result is a flag set, so each branch below tests its own bit with a mask.
                element = level.GetFirstOpaqueElement(Tank.LogicPosition, Functions.getVectorFromAngle(Tank.Direction), out distance);
                if ((element & LevelElements.BreakableWall) == LevelElements.BreakableWall)
                {
                    if (FireEnabled)
                    {
                        Tank.Fire();
                    }

                }
                else if ((element & LevelElements.PlayerTank) == LevelElements.PlayerTank)
                {
                    // Chasing the player restarts the reroute countdown, so Update does not
                    // replace this objective right away.
                    Tank.tankObjective = player.Tank.LogicPosition;
                    Tank.hasToReroute = true;
                    onRoute = false;
                    rerouteTimeout = DEFAULT_REROUTE_TIMEOUT;
                    if (FireEnabled)
                    {
                        Tank.Fire();
                    }
                }
                else if ((element & LevelElements.IATank) == LevelElements.IATank && distance <= 2)
                {
                    onRoute = false;
                }
                // An unbreakable wall or a computer tank on the next tile forces a new random
                // objective.
                if ((level.GetElement(Tank.nexTile()) & LevelElements.UnbreakableWall) == LevelElements.UnbreakableWall || (level.GetElement(Tank.nexTile()) & LevelElements.IATank) == LevelElements.IATank)
                {
                    Tank.tankObjective = level.GetRandomWalkablePoint();
                    onRoute = false;
                }
                if (Tank.CurrentState == TankState.Moving && onRoute)
                {
                    Tank.tankObjective = level.GetRandomWalkablePoint();
                    onRoute = false;
                }

            }            
        }
    }
}
