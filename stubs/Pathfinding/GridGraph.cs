// Stand-in for the A* Pathfinding Project's GridGraph and AstarData, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Holds the scene's graph (copied with its AstarPath component when that is instantiated).
    /// </summary>
    [Serializable]
    public class AstarData
    {
        public GridGraph gridGraph = new GridGraph();
    }

    /// <summary>
    /// A width x depth grid of square cells of side nodeSize, centred on center and lying in the
    /// XY plane (depth runs along +Y). Cell (x, z) has its node at
    /// center + ((x + 0.5 - width/2) * nodeSize, (z + 0.5 - depth/2) * nodeSize, 0).
    /// Walkability is decided per node when the graph is scanned: a node is blocked when a collider
    /// on one of BlockingLayers lies under its centre
    /// (Physics2D.RaycastAll with a zero direction). The graph scans itself at the first query
    /// after it was made or resized (UpdateSizeFromWidthDepth); Scan() redoes it.
    /// Moves go to the 8 neighbours; straight steps cost 1, diagonal steps sqrt(2); a diagonal
    /// step needs both cells beside it walkable (no corner cutting).
    /// </summary>
    [Serializable]
    public class GridGraph
    {
        /// <summary>
        /// Layers whose colliders block a node by default: the static obstacle layers the game
        /// refuses to walk onto (Layers.IsWalkable), leaving out characters, enemies and the
        /// battle and light areas, which move or cover whole rooms.
        /// </summary>
        public static readonly string[] BlockingLayers =
        {
            "Environment", "Obstructions", "Interactable", "WallCollision", "CeilingCollision", "DoorCollision", "DoorBlockCollision"
        };

        private const int StraightCost = 1000;
        private const int DiagonalCost = 1414;
        private static readonly int[] stepX = { 1, -1, 0, 0, 1, 1, -1, -1 };
        private static readonly int[] stepZ = { 0, 0, 1, -1, 1, -1, 1, -1 };

        public Vector3 center;
        public int width = 10;
        public int depth = 10;
        public float nodeSize = 1f;

        [NonSerialized]
        private GraphNode[] nodes;
        private int scannedWidth;
        private int scannedDepth;

        /// <summary>
        /// Call after changing width, depth or nodeSize: the old cells are dropped and the graph is
        /// scanned again at its next use.
        /// </summary>
        public void UpdateSizeFromWidthDepth()
        {
            nodes = null;
        }

        public void Scan()
        {
            int blockingMask = 0;
            foreach (string layerName in BlockingLayers)
            {
                int layer = LayerMask.NameToLayer(layerName);
                if (layer >= 0)
                {
                    blockingMask |= 1 << layer;
                }
            }

            scannedWidth = Math.Max(0, width);
            scannedDepth = Math.Max(0, depth);
            nodes = new GraphNode[scannedWidth * scannedDepth];
            for (int z = 0; z < scannedDepth; z++)
            {
                for (int x = 0; x < scannedWidth; x++)
                {
                    Vector3 position = center + new Vector3((x + 0.5f - scannedWidth / 2f) * nodeSize, (z + 0.5f - scannedDepth / 2f) * nodeSize, 0f);
                    bool walkable = isClear(position, blockingMask);
                    int index = z * scannedWidth + x;
                    nodes[index] = new GraphNode(index, (Int3)position, walkable);
                }
            }
            markAreas();
        }

        private static bool isClear(Vector3 position, int blockingMask)
        {
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(position, Vector2.zero))
            {
                if (hit.collider != null && (blockingMask & (1 << hit.collider.gameObject.layer)) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        private GraphNode[] scannedNodes
        {
            get
            {
                if (nodes == null)
                {
                    Scan();
                }
                return nodes;
            }
        }

        /// <summary>
        /// Numbers the connected groups of walkable nodes (flood fill over the allowed moves).
        /// </summary>
        private void markAreas()
        {
            foreach (GraphNode node in nodes)
            {
                node.area = 0;
            }
            int area = 0;
            Stack<GraphNode> open = new Stack<GraphNode>();
            foreach (GraphNode seed in nodes)
            {
                if (!seed.Walkable || seed.area != 0)
                {
                    continue;
                }
                area++;
                seed.area = area;
                open.Push(seed);
                while (open.Count > 0)
                {
                    GraphNode node = open.Pop();
                    for (int dir = 0; dir < 8; dir++)
                    {
                        GraphNode next = neighbour(node, dir);
                        if (next != null && next.area == 0)
                        {
                            next.area = area;
                            open.Push(next);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The node one step in direction dir, or null when that step leaves the grid, ends on a
        /// blocked node or cuts a blocked corner.
        /// </summary>
        private GraphNode neighbour(GraphNode node, int dir)
        {
            int x = node.index % scannedWidth + stepX[dir];
            int z = node.index / scannedWidth + stepZ[dir];
            if (x < 0 || z < 0 || x >= scannedWidth || z >= scannedDepth)
            {
                return null;
            }
            if (dir >= 4 && (!nodes[z * scannedWidth + x - stepX[dir]].Walkable || !nodes[(z - stepZ[dir]) * scannedWidth + x].Walkable))
            {
                return null;
            }
            GraphNode next = nodes[z * scannedWidth + x];
            return next.Walkable ? next : null;
        }

        /// <summary>
        /// The node of the cell that holds position (positions outside the grid use the nearest
        /// edge cell), walkable or not; no node when the grid is empty.
        /// </summary>
        public NNInfo GetNearest(Vector3 position)
        {
            GraphNode[] all = scannedNodes;
            if (all.Length == 0)
            {
                return new NNInfo(null);
            }
            int x = Mathf.Clamp((int)Math.Floor((position.x - center.x) / nodeSize + scannedWidth / 2f), 0, scannedWidth - 1);
            int z = Mathf.Clamp((int)Math.Floor((position.y - center.y) / nodeSize + scannedDepth / 2f), 0, scannedDepth - 1);
            return new NNInfo(all[z * scannedWidth + x]);
        }

        /// <summary>
        /// The walkable node closest to position, limited to one area when area is not 0.
        /// </summary>
        private GraphNode nearestWalkable(Vector3 position, int area)
        {
            GraphNode best = null;
            float bestDistance = float.PositiveInfinity;
            foreach (GraphNode node in scannedNodes)
            {
                if (!node.Walkable || (area != 0 && node.area != area))
                {
                    continue;
                }
                Vector3 offset = (Vector3)node.position - position;
                float distance = offset.x * offset.x + offset.y * offset.y;
                if (distance < bestDistance)
                {
                    best = node;
                    bestDistance = distance;
                }
            }
            return best;
        }

        /// <summary>
        /// A* search. The start snaps to the nearest walkable node and the end to the nearest
        /// walkable node reachable from it, so a path to a blocked or walled-off point ends as
        /// close to it as the start can get. Fails (error) only when no node is walkable.
        /// </summary>
        internal void FindPath(Path p, Vector3 startPoint, Vector3 endPoint)
        {
            p.path.Clear();
            p.vectorPath.Clear();
            GraphNode start = nearestWalkable(startPoint, 0);
            if (start == null)
            {
                p.error = true;
                return;
            }
            GraphNode end = nearestWalkable(endPoint, start.area);

            int count = nodes.Length;
            int[] cost = new int[count];
            GraphNode[] parent = new GraphNode[count];
            bool[] closed = new bool[count];
            for (int i = 0; i < count; i++)
            {
                cost[i] = int.MaxValue;
            }
            // Ordered by estimated total cost, then by remaining estimate.
            PriorityQueue<GraphNode, (int, int)> open = new PriorityQueue<GraphNode, (int, int)>();
            cost[start.index] = 0;
            open.Enqueue(start, (estimate(start, end), estimate(start, end)));
            while (open.Count > 0)
            {
                GraphNode node = open.Dequeue();
                if (closed[node.index])
                {
                    continue;
                }
                if (node == end)
                {
                    break;
                }
                closed[node.index] = true;
                for (int dir = 0; dir < 8; dir++)
                {
                    GraphNode next = neighbour(node, dir);
                    if (next == null || closed[next.index])
                    {
                        continue;
                    }
                    int nextCost = cost[node.index] + (dir < 4 ? StraightCost : DiagonalCost);
                    if (nextCost < cost[next.index])
                    {
                        cost[next.index] = nextCost;
                        parent[next.index] = node;
                        int h = estimate(next, end);
                        open.Enqueue(next, (nextCost + h, h));
                    }
                }
            }

            for (GraphNode node = end; node != null; node = parent[node.index])
            {
                p.path.Add(node);
            }
            p.path.Reverse();
            foreach (GraphNode node in p.path)
            {
                p.vectorPath.Add((Vector3)node.position);
            }
        }

        /// <summary>
        /// Cost of the cheapest move sequence on an empty grid (octile distance).
        /// </summary>
        private int estimate(GraphNode a, GraphNode b)
        {
            int dx = Math.Abs(a.index % scannedWidth - b.index % scannedWidth);
            int dz = Math.Abs(a.index / scannedWidth - b.index / scannedWidth);
            return StraightCost * Math.Max(dx, dz) + (DiagonalCost - StraightCost) * Math.Min(dx, dz);
        }
    }
}
