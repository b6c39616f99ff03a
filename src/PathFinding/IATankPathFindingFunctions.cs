using Microsoft.Xna.Framework;
using Tanks_Classic;

namespace Tanks_Classic.PathFinding
{
    /// <summary>
    /// Path costs for AI tanks: besides the tile weight, a tile on another tank's route and a
    /// tile in the human tank's line of fire cost more, so AI routes keep clear of both.
    /// </summary>
    class IATankPathFindingFunctions : TankPathFindingFunctions
    {
        // In the scale of Level.GetTileWeight: dearer than any wall or mud, far below water.
        const int RouteWeight = 8;
        const int LineOfSightWeight = 10;

        private Human human;

        public IATankPathFindingFunctions(Level level, Human enemy)
            : base(level)
        {
            human = enemy;
        }

        public override int Distance(int idOrigin, int idDestiny)
        {
            Point destiny = getPosXY(idDestiny);
            int distance = base.Distance(idOrigin, idDestiny);
            if (Level.CheckRoutes(destiny))
            {
                distance += RouteWeight;
            }
            if (human.Tank != null && human.Tank.CheckLineOfSight(destiny))
            {
                distance += LineOfSightWeight;
            }
            return distance;
        }
    }
}
