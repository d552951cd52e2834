// Stand-in for the A* Pathfinding Project's Path, ABPath and OnPathDelegate, written for this project.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    /// <summary>
    /// A path request and, once searched, its result: path holds the nodes from start to end and
    /// vectorPath their centres. When no path exists, error is true and both lists are empty.
    /// </summary>
    public abstract class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public List<GraphNode> path = new List<GraphNode>();
        public bool error;

        internal OnPathDelegate callback;
        private readonly List<object> claimedBy = new List<object>();

        /// <summary>
        /// Sum of the straight distances between consecutive points of vectorPath.
        /// </summary>
        public float GetTotalLength()
        {
            float length = 0f;
            for (int i = 1; i < vectorPath.Count; i++)
            {
                length += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
            }
            return length;
        }

        /// <summary>
        /// Marks the path as in use by o. Paths are never pooled here, so claims only track users.
        /// </summary>
        public void Claim(object o)
        {
            claimedBy.Add(o);
        }

        public void Release(object o)
        {
            claimedBy.Remove(o);
        }

        internal abstract void Search(GridGraph graph);
    }

    /// <summary>
    /// A path from one point to another.
    /// </summary>
    public class ABPath : Path
    {
        internal Vector3 startPoint;
        internal Vector3 endPoint;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            ABPath p = new ABPath();
            p.startPoint = start;
            p.endPoint = end;
            p.callback = callback;
            return p;
        }

        internal override void Search(GridGraph graph)
        {
            graph.FindPath(this, startPoint, endPoint);
        }
    }
}
