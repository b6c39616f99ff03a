/*
 * Turns the level grid into a graph for a generic path finder. Tile ids are row-major integers
 * that every method converts to grid points through getPosXY and back through getAbsolutePos.
 * Neighbours are the four orthogonal tiles that lie on the board and whose tile weight is not -1.
 * The step cost grows with the weight of the tile being entered, and the heuristic is the
 * Manhattan distance between two tiles.
 */
using System.Collections.Generic;
using System.Collections;
using Microsoft.Xna.Framework;
using System;
using Tanks_Classic;
using Tanks_Classic.Utils;

namespace Tanks_Classic.PathFinding
{
    class TankPathFindingFunctions : PathFindingFunctions
    {
        protected Level Level;

        public TankPathFindingFunctions(Level level)
        {
            Level = level;
        }
        /// <summary>
        /// GetNeighbours tries these offsets in this order: (0,-1), (1,0), (0,1), (-1,0), so the
        /// search sees neighbours in that order.
        /// </summary>
        readonly Point[] movements = new Point[]{
                                    new Point(0, -1),
                                    new Point(1, 0),
                                    new Point(0, 1),
                                    new Point(-1, 0)};

        /// <summary>
        /// Calcula la heurística para una casilla, tal y como la calculaban Russel y
        /// Norving. Es la distancia entre el punto actual y el destino final.
        /// </summary>
        public int Heuristic(int idOrigin, int idDestiny)
        {
            Point originPos = getPosXY(idOrigin);
            Point destinyPos = getPosXY(idDestiny);
            // Sums the gaps on each axis: going from the tile at (2,3) to the tile at (5,1) gives
            // 3 + 2 = 5.
            return Math.Abs(originPos.X - destinyPos.X) + Math.Abs(originPos.Y - destinyPos.Y);
        }

        /// <summary>
        /// Cost of entering idDestiny is 1 plus that tile's weight, so a weight-0 tile costs 1 and
        /// a weight-3 tile costs 4. idOrigin is not read, and the method is virtual so subclasses
        /// can replace the cost.
        /// </summary>
        public virtual int Distance(int idOrigin, int idDestiny)
        { 
            return 1 + Level.GetTileWeight(getPosXY(idDestiny));
        }

        /// <summary>
        /// Recupera las casillas vecinas transitables a una propuesta.
        /// </summary>
        public IEnumerable<int> GetNeighbours(int idNode)
        {
            Point nodo = getPosXY(idNode);

            for (int i = 0; i < movements.Length; i++)
            {
                Point move = movements[i];
                Point newNode = new Point(nodo.X + move.X, nodo.Y + move.Y);

                // Since this is an iterator, these checks run only as the caller enumerates, and
                // only passable on-board tiles are yielded.
                if (CheckTransitability(newNode))
                {
                    yield return getAbsolutePos(newNode);
                }
            }
        }

        public Point getPosXY(int idNodo)
        {
            // Example with LEVEL_COLUMNS of 10: id 23 gives (3, 2), and getAbsolutePos of (3, 2)
            // gives 10*2 + 3 = 23 again.
            return new Point(idNodo % GameConstants.LEVEL_COLUMNS, idNodo / GameConstants.LEVEL_COLUMNS);
        }

        public int getAbsolutePos(Point node)
        {
            return (GameConstants.LEVEL_COLUMNS * node.Y) + node.X;
        }

        /// <summary>
        /// Accepts only X from 0 to 9 and Y from 0 to 11 inclusive, so off-board points are
        /// rejected before the level is queried.
        /// </summary>
        bool ValidatePoint(Point point)
        {
            if (point.X < 0)
            {
                return false;
            }

            if (point.Y < 0)
            {
                return false;
            }

            if (point.Y > 11)
            {
                return false;
            }

            if (point.X > 9)
            {
                return false;
            }

            return true;

        }

        bool CheckTransitability(Point point)
        {
            // Bounds are checked first so GetTileWeight is never asked about an off-board point.
            if(!ValidatePoint(point))
            {
                return false;
            }
            else if(Level.GetTileWeight(point.X, point.Y) == -1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
