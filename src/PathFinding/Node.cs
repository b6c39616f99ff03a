/*
 * Holds one node of a pathfinding search, with a parent link, a next link, up to eight child slots
 * and integer costs G, F and H; the comparison operators order nodes by F alone.
 */
namespace Tanks_Classic.PathFinding
{
    class Node
    {
        public Node Parent;
        public Node Next;
        public int NumChlidren;
        /// <summary>
        /// Children always has eight slots, and NumChlidren starts at 0 as the count of filled
        /// ones.
        /// </summary>
        public Node[] Children;
        public int Number;
        public int G, F, H;

        /// <summary>
        /// The id goes into Number; every link starts null and every cost starts at 0.
        /// </summary>
        public Node(int id)
        {
            this.Number = id;
            this.NumChlidren = 0;
            this.Next = null;
            this.Children = new Node[8];
            this.G = 0;
            this.F = 0;
            this.H = 0;
            this.Parent = null;
        }

        /// <summary>
        /// Gives Number -1 when no id is supplied.
        /// </summary>
        public Node()
            : this(-1)
        { }

        //operators for comparisons depending on F parameter in order to sort de Node list
        public static bool operator <(Node node1, Node node2)
        {
            // Only F is compared, so nodes with equal F are neither less nor greater than each
            // other; both operands must be non-null, or reading F throws.
            return (node1.F < node2.F);
        }

        public static bool operator >(Node node1, Node node2)
        {
            return (node1.F > node2.F);
        }

        public static bool operator >=(Node node1, Node node2)
        {
            return (node1.F >= node2.F);
        }

        public static bool operator <=(Node node1, Node node2)
        {
            return (node1.F <= node2.F);
        }
    }
}
