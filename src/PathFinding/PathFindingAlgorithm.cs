/*
 * Runs an A* search over graph nodes identified by integers, taking costs, neighbours and the
 * heuristic from a PathFindingFunctions object. stepInitialize clears both lists and seeds the
 * open list with the start node. Each Step moves the lowest-F open node to the closed list, then
 * reports success, reports failure on an empty open list, or expands that node's neighbours
 * through LinkChild. GeneratePath repeats Step until it returns nonzero, and getBestPath then
 * follows Parent links back from bestNode. Each node's Children array records the links LinkChild
 * makes, which UpdateParents uses to push a cheaper cost down through nodes that are already
 * closed.
 */
using System.Collections.Generic;
using System.Linq;


namespace Tanks_Classic.PathFinding
{
    class PathFindingAlgorithm
    {

        protected PathFindingFunctions functions;

        /// <summary>
        /// Nodes waiting to be expanded, kept in ascending F order because every insert or cost
        /// change re-sorts the list; GetBest relies on this to take the cheapest node from the
        /// front.
        /// </summary>
        protected List<Node> openList = new List<Node>();

        /// <summary>
        /// Expanded nodes, newest first; if a cheaper route to one of them turns up later,
        /// UpdateParents pushes the new cost on to its children.
        /// </summary>
        protected List<Node> closedList = new List <Node>();

        /// <summary>
        /// Work stack for UpdateParents; it is empty again by the time that method returns.
        /// </summary>
        protected Stack<Node> propStack = new Stack<Node>();

        /// <summary>
        /// The node most recently taken from the open list; after a successful GeneratePath it is
        /// the goal node, and after a failed one it is null.
        /// </summary>
        protected Node bestNode;

        public Node BestNode
        {
            get { return bestNode; }
        }

        public PathFindingAlgorithm(PathFindingFunctions Functions)
        {
            functions = Functions;
            bestNode = null;
            this.clearLists();
        }

        public virtual bool GeneratePath(int startID, int goalID)
        {
            this.stepInitialize(startID, goalID);

            // Step returns 0 while still searching, 1 when the goal is taken from the open list
            // and -1 when the open list runs out.
            int estado = 0;
            while (estado == 0)
            {
                estado = this.Step();            
            }

            if (estado == -1 || bestNode == null)
            {
                bestNode = null;
                return false;
            }

            return true;
        }

        public virtual int Step()
        {
            //obtener el mejor nodo de la lista abierta
            bestNode = this.GetBest();

            //si no hay nodo en la lista abierta, no existe camino!
            if (bestNode == null)
            {
                return -1;
            }

            //si es el objetivo, se ha encontrado el camino!
            if (bestNode.Number == gID)
            {
                return 1;
            }
            else
            {
                //si no hemos llegado al objetivo, obtenemos los vecinos del mejor nodo
                this.CreateChildren(bestNode);
            }
            return 0;
        }

        /// <summary>
        /// Goal ID set by stepInitialize, compared in Step and passed to the heuristic for new
        /// nodes.
        /// </summary>
        protected int gID;

        public virtual void stepInitialize(int startID, int goalID)
        {
            this.clearLists();

            gID = goalID;

            Node startNode = new Node(startID);
            startNode.G = 0;
            startNode.H = functions.Heuristic(startID, goalID);
            startNode.F = startNode.G + startNode.H;
            this.openList.Add(startNode);
        }

        /// <summary>
        /// Walks Parent links from bestNode back to the start and reverses them with a stack, so
        /// the list runs from start to goal; e.g. goal 9 with parent 4 and start 1 gives 1, 4, 9.
        /// Returns an empty list if no node is held.
        /// </summary>
        public virtual IEnumerable<int> getBestPath()
        {
            List<int> lista = new List<int>();

            if(bestNode == null)
                return lista;

            Node actual = bestNode;
            Stack<int> pila = new Stack<int>();
            while (actual != null)
            {
                pila.Push(actual.Number);
                actual = actual.Parent;
            }

            while (pila.Count != 0)
            {
                lista.Add(pila.Pop());
            }

            return lista;
        }

        //protected methods

        protected void clearLists()
        {
            this.openList.Clear();
            this.closedList.Clear();
        }

        protected void CreateChildren(Node node)
        {
            // A single scratch node carries each neighbour ID in turn, since LinkChild only reads
            // its Number.
            Node child = new Node();            
            IEnumerable<int> neighbours = functions.GetNeighbours(node.Number);
            foreach (int n in neighbours)
            {                
                child.Number = n;
                this.LinkChild(node, child);
            }
        }

        protected void LinkChild(Node node, Node child)
        {            
            // Cost of reaching the neighbour through node; e.g. node G 3 plus distance 2 gives 5,
            // which replaces an existing G of 7 but not one of 4.
            int tentativeG = node.G + functions.Distance(node.Number, child.Number);
            int tentativeID = child.Number;
            Node oChild = null;

            //comprobar si se ha calculado anteriormente
            if((oChild = CheckOpenList(tentativeID))!=null)
            {
                // The link is recorded even when the cost does not improve, so UpdateParents can
                // reach this child later.
                node.Children[node.NumChlidren++] = oChild;

                if (tentativeG < oChild.G)
                {
                    oChild.Parent = node;
                    oChild.G = tentativeG;
                    oChild.F = tentativeG + oChild.H;
                    openList.Sort((Node n1, Node n2) => n1.F.CompareTo(n2.F));
                }
            }
            else if((oChild = CheckClosedList(tentativeID))!=null)
            {
                node.Children[node.NumChlidren++] = oChild;

                if (tentativeG < oChild.G)
                {
                    oChild.Parent = node;
                    oChild.G = tentativeG;
                    oChild.F = tentativeG + oChild.H;
                    // The closed node may already have children whose G came from its old cost, so
                    // the improvement is pushed down to them.
                    this.UpdateParents(oChild);
                    openList.Sort((Node n1, Node n2) => n1.F.CompareTo(n2.F));
                }
            }
            else
            {
                //no se ha calculado, crear el hijo y añadir a la lista
                Node newChild = new Node(tentativeID);
                newChild.Parent = node;
                newChild.G = tentativeG;
                newChild.H = functions.Heuristic(tentativeID, gID);
                newChild.F = tentativeG + newChild.H;
                openList.Add(newChild);
                openList.Sort((Node n1, Node n2) => n1.F.CompareTo(n2.F));

                node.Children[node.NumChlidren++] = newChild;
            }
        }

        /// <summary>
        /// Lowers G for each recorded child when reaching it through node is cheaper and re-parents
        /// that child. It then repeats depth-first from every changed child via propStack until no
        /// child improves.
        /// </summary>
        protected void UpdateParents(Node node)
        {
            int tentativeG = node.G;
            int numChildren = node.NumChlidren;
            Node oChild = null;
            for (int i = 0; i < numChildren; i++)
            {
                oChild = node.Children[i];
                
                // Children are tested and updated with the real step cost, as in propagation below.
                if( tentativeG + functions.Distance(node.Number, oChild.Number) < oChild.G )
                {                    
                    oChild.G = tentativeG + functions.Distance(node.Number, oChild.Number);
                    oChild.F = oChild.G + oChild.H;
                    oChild.Parent = node;
                    propStack.Push(oChild);
                }
            }

            if (propStack != null)
            {
                while (propStack.Count != 0)
                {
                    Node newNode = propStack.Pop();
                    numChildren = newNode.NumChlidren;
                    for (int i = 0; i < numChildren; i++)
                    {
                        oChild = newNode.Children[i];
                        if (newNode.G + functions.Distance(newNode.Number, oChild.Number) < oChild.G)
                        {
                            oChild.G = newNode.G + functions.Distance(newNode.Number, oChild.Number);
                            oChild.F = oChild.G + oChild.H;
                            oChild.Parent = newNode;
                            propStack.Push(oChild);
                        }
                    }
                }
            }
        }

        protected Node CheckOpenList(int id)
        {
            foreach (Node node in openList)
            {
                if (node.Number == id)
                {
                    return node;
                }
            }
            return null;
        }

        protected Node CheckClosedList(int id)
        {
            foreach (Node node in closedList)
            {
                if (node.Number == id)
                {
                    return node;
                }
            }
            return null; 
        }

        protected Node GetBest()
        {
            if (openList.Count() == 0)
            {
                return null;
            }
            Node best = openList.First();
            openList.Remove(best);

            // The newest closed node goes in front of the earlier ones.
            closedList.Insert(0, best);

            return best;
        }


    }

}
