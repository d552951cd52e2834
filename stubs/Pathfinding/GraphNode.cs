// Stand-in for the A* Pathfinding Project's GraphNode and NNInfo, written for this project.
namespace Pathfinding
{
    /// <summary>
    /// One cell of the grid graph: its centre (position) and whether paths may pass through it.
    /// </summary>
    public class GraphNode
    {
        public Int3 position;
        public bool Walkable;

        internal readonly int index;
        /// <summary>Nodes with the same area are connected to each other.</summary>
        internal int area;

        internal GraphNode(int index, Int3 position, bool walkable)
        {
            this.index = index;
            this.position = position;
            Walkable = walkable;
        }
    }

    /// <summary>
    /// Result of a nearest-node query.
    /// </summary>
    public struct NNInfo
    {
        public GraphNode node;

        public NNInfo(GraphNode node)
        {
            this.node = node;
        }
    }
}
