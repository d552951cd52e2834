// Stand-in for the A* Pathfinding Project's Seeker component, written for this project.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Component that asks the active AstarPath for paths.
    /// </summary>
    public class Seeker : MonoBehaviour
    {
        /// <summary>
        /// Searches at once; callback has run by the time this returns.
        /// </summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            ABPath p = ABPath.Construct(start, end, callback);
            AstarPath.StartPath(p);
            return p;
        }
    }
}
