/*
 * Skips the search entirely: GeneratePath only stores the start and goal IDs and reports success,
 * and getBestPath returns just those two IDs, giving callers a direct start-to-goal route through
 * the base class interface.
 */
using System.Collections.Generic;


namespace Tanks_Classic.PathFinding
{
    class PathFindingNoPathFinding : PathFindingAlgorithm
    {
        private int stID,
                    goID;
        public PathFindingNoPathFinding(PathFindingFunctions Functions)
            :base(Functions)
        {
            functions = Functions;
            bestNode = null;
            this.clearLists();
        }

        public override bool GeneratePath(int startID, int goalID)
        {
            stID = startID;
            goID = goalID;
            return true;
        }
        /// <summary>
        /// Always returns 0, meaning still searching, so it must not be driven by a loop that waits
        /// for a nonzero result.
        /// </summary>
        public override int Step()
        {
            return 0;
        }
        public override void stepInitialize(int startID, int goalID)
        {
        }
        public override IEnumerable<int> getBestPath()
        {
            List<int> lista = new List<int>();
            lista.Add(stID);
            lista.Add(goID);
            return lista;
        }

    }
}
