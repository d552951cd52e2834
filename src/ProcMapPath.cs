/*
 * Builds a graph of grid cells keyed by integer position and answers neighbour counts and
 * fewest-hop paths over it. A SetNodes overload must run first, because the node table is null
 * until then, and each call replaces the whole graph. The mission overload links nodes only
 * through each mission's listed connection IDs, one direction per listed ID. The position overload
 * links every cell to whichever of its four orthogonal neighbours exist. Nodes store neighbour
 * positions, not references, so every lookup goes back through the shared dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class ProcMapPath
{
    private Dictionary<Pathfinding.Int3, Node> nodes;
    /// <summary>
    /// Built on first use; the offsets go through the same Vector3-to-Int3 cast as the locations,
    /// so a step of one grid unit matches the spacing of converted cells.
    /// </summary>
    private Pathfinding.Int3[] _cardinalDirections;
    private Pathfinding.Int3[] cardinalDirections
    {
        get
        {
            if (_cardinalDirections == null)
            {
                _cardinalDirections = new[]{
                    (Pathfinding.Int3)new Vector3(0, 1),
                    (Pathfinding.Int3)new Vector3(0, -1),
                    (Pathfinding.Int3)new Vector3(1, 0),
                    (Pathfinding.Int3)new Vector3(-1, 0)
                };
            }
            return _cardinalDirections;
        }
    }

    public void SetNodes(IEnumerable<Mission> missions)
    {
        nodes = new Dictionary<Pathfinding.Int3, Node>();
        var missionNodes = new Dictionary<Mission, Node>();
        foreach (var mission in missions)
        {
            var location = (Pathfinding.Int3)(Vector3)mission.GridLocation;
            var node = new Node()
            {
                Location = location
            };
            // A repeated grid location or mission makes Dictionary.Add throw, so every location
            // and mission must be distinct.
            nodes.Add(location, node);
            missionNodes.Add(mission, node);
        }
        foreach (var mission in missions)
        {
            foreach (var connection in mission.NodeConnections)
            {
                // Connections naming an ID that is not in the given missions are skipped; the
                // lookup scans the whole sequence for each connection.
                var otherMission = missions.FirstOrDefault(m => m.ID == connection);
                if (otherMission == null)
                {
                    continue;
                }
                missionNodes[mission].AddConnection(missionNodes[otherMission]);
            }
        }
    }

    public void SetNodes(IEnumerable<Vector2> locations)
    {
        nodes = new Dictionary<Pathfinding.Int3, Node>();
        foreach (var loc in locations)
        {
            var location = (Pathfinding.Int3)(Vector3)loc;
            nodes.Add(location, new Node()
            {
                Location = location
            });
        }
        // Neighbours are found by position, so (2,3) links to (2,4) only if (2,4) was also given;
        // links come out in both directions because each side finds the other.
        foreach (var node in nodes)
        {
            foreach (var dir in cardinalDirections)
            {
                var otherLoc = node.Key + dir;
                if (nodes.ContainsKey(otherLoc))
                {
                    node.Value.AddConnection(nodes[otherLoc]);
                }
            }
        }
    }

    public int GetConnectionCount(Room room)
    {
        if (room.MapCoordinate.HasValue)
        {
            return GetConnectionCount(room.MapCoordinate.Value);
        }
        return 0;
    }

    public int GetConnectionCount(Vector2 location)
    {
        var loc = (Pathfinding.Int3)(Vector3)location;
        // Unknown positions and nodes that were never linked both count as zero.
        if (nodes.ContainsKey(loc) && nodes[loc].Connections != null)
        {
            return nodes[loc].Connections.Count;
        }
        return 0;
    }

    /// <summary>
    /// Breadth-first search from a, so the first time a cell is reached is by a fewest-hop route,
    /// and visited maps each cell to the cell it was reached from. The search does not stop at b
    /// but explores everything reachable. Both a and b must be nodes and b must be reachable, or a
    /// dictionary lookup throws. Example on a row: (0,0) to (2,0) records (1,0)-&gt;(0,0) and
    /// (2,0)-&gt;(1,0); walking back gives [(2,0),(1,0)], then start is added and the list reversed
    /// to [(0,0),(1,0),(2,0)]. If a equals b the result is just [a].
    /// </summary>
    public List<Vector2> GetShortestPath(Vector2 a, Vector2 b)
    {
        var start = (Pathfinding.Int3)(Vector3)a;
        var end = (Pathfinding.Int3)(Vector3)b;
        var visited = new Dictionary<Pathfinding.Int3, Pathfinding.Int3>();
        var queue = new Queue<Pathfinding.Int3>();
        queue.Enqueue(start);
        while (queue.Count > 0)
        {
            var loc = queue.Dequeue();
            // Connections is null for a node that was never linked: it leads nowhere.
            if (nodes[loc].Connections == null)
            {
                continue;
            }
            foreach (var other in nodes[loc].Connections)
            {
                // find first path to connection
                if (!visited.ContainsKey(other))
                {
                    // The start cell is not marked on entry, so a neighbour can later record a
                    // predecessor for it; the walk back stops on reaching start, so that entry is
                    // never followed.
                    visited[other] = loc;
                    queue.Enqueue(other);
                }
            }
        }
        var path = new List<Pathfinding.Int3>();
        while (!end.Equals(start))
        {
            path.Add(end);
            end = visited[end];
        }
        path.Add(start);
        // flip order for path from start to target
        path.Reverse();
        return path.Select(p => (Vector2)(Vector3)p).ToList();
    }

    private class Node
    {
        public Pathfinding.Int3 Location;
        public List<Pathfinding.Int3> Connections;

        /// <summary>
        /// Connections stays null until the first link, which is why readers check for null.
        /// </summary>
        public void AddConnection(Node node)
        {
            if (Connections == null)
            {
                Connections = new List<Pathfinding.Int3>();
            }
            Connections.Add(node.Location);
        }
    }
}
