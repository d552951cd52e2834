using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;

namespace OverlayGridSystem
{
	// keeps track of all of the movement on the world, and can compare results to the standard nav mesh, when possible.
	public class OverlayGrid
	{
        private OverlayNode originNode;
        private List<NeighborInfo> edgeNeighbors;
        private Dictionary<Int3, OverlayNode> overlayGraph = new Dictionary<Int3, OverlayNode>();

        private System.Func<Int3, OverlayNode> nodeFactory;

        public OverlayGrid(System.Func<Int3, OverlayNode> overlayFactory)
        {
            this.nodeFactory = overlayFactory;
        }

        public IEnumerable<OverlayNode> Nodes { get { return overlayGraph.Select(kvp => kvp.Value); } }
        
        public bool Exists(Int3 pos)
        {
            return overlayGraph.ContainsKey(pos);
        }

        /// <summary>
        /// Adding a node refreshes the node itself, its neighbours, and their neighbours, because
        /// cover edges depend on a node two steps away.
        /// </summary>
        public OverlayNode GetOrCreate(Int3 pos)
        {
            if (!overlayGraph.TryGetValue(pos, out _))
            {
                OverlayNode node = nodeFactory.Invoke(pos);
                overlayGraph.Add(pos, node);

                RecomputeNeighbors(node);

                // this new node probably affected it's neighbors too
                foreach (var neighborInfo in overlayGraph[pos].NeighborInfos)
                {
                    if (overlayGraph.TryGetValue(neighborInfo.Pos, out OverlayNode neighbor))
                    {
                        RecomputeNeighbors(neighbor);

                        // now look at their neighbors... mainly for the cover system
                        foreach (var neighborneighborInfo in overlayGraph[neighborInfo.Pos].NeighborInfos)
                        {
                            if (overlayGraph.TryGetValue(neighborneighborInfo.Pos, out OverlayNode neighborNeighbor))
                            {
                                RecomputeNeighbors(neighborNeighbor);
                            }
                        }
                    }
                }
            }

            return overlayGraph[pos];
        }
        
        // finds paths that are less or equal than the current moveValue
        // moveValue == 4 is a path that ends outside of the current movement
        private int FindEdges(OverlayNode node)
		{
			// Starts with all half-edge bits (0xF0) set and no full-edge bits; full edges are
			// turned on below only toward neighbours that are reachable.
			int edge = NeighborInfo.Diagonal;
			
			originNode = node;
			// A neighbour counts as connected only if its move value is no greater than this
			// node's. For example, if this node is 2, neighbours at 0 to 2 qualify.
			int moveValueForPathTest = originNode.MoveOverlay;
            if (edgeNeighbors == null)
            {
                edgeNeighbors = new List<NeighborInfo>(5000);
            }
            else
            {
                edgeNeighbors.Clear();
            }

			// find neighbors that do not have a walkable move, back of of our raise/lower edge detection
			for (int i=0; i<originNode.NeighborInfos.Length; i++)
			{
				var neighborInfo = originNode.NeighborInfos [i];

                // safety check for neighbor existance
                if (!overlayGraph.TryGetValue(neighborInfo.Pos, out OverlayNode neighbor)) continue;

				// make sure this neighbor is in our list (this should ALWAYS be the case!)            
                if (!overlayGraph.TryGetValue(neighborInfo.Pos, out neighbor)) continue;

				// check for terminus's before checking edges (check connection between nodes)
				if (neighbor.MoveOverlay <= moveValueForPathTest) {
                    // Low nibble bits are full edges and are added; high nibble bits are half
                    // edges and are removed for reachable neighbours.
                    if ((neighborInfo.Edge & NeighborInfo.Cardinal) > 0) {
						edge = edge | neighborInfo.Edge;
					} else if ((neighborInfo.Edge & NeighborInfo.Diagonal) > 0) {
						edge = edge & ~(neighborInfo.Edge);
					}
				}
			}

			// detect raise/lower shit for half-height edges that lead up or down to non-visible nodes
			// and also add the half-height connections in
			for (int i=0; i<originNode.NeighborInfos.Length; i++)
			{
				var neighborInfo = originNode.NeighborInfos [i];

				// check half-edges, if there is a corresponding full edge, don't despawn (except relevant diagonals, ugh)
				if((neighborInfo.Edge & NeighborInfo.Diagonal) > 0) {
				
					// 9 -- top left
					if((neighborInfo.Edge & NeighborInfo.NE) > 0) {
                        if ((edge & NeighborInfo.North) == 0)
                        {
                            edge &= ~neighborInfo.Edge;
                        }

                        if ((edge & NeighborInfo.East) == 0)
                        {
                            edge &= ~neighborInfo.Edge;
                        }
					}
					// 6 -- bottom left
					if((neighborInfo.Edge & NeighborInfo.SE) > 0) {
                        if ((edge & NeighborInfo.South) == 0)
                        {
                            edge &= ~neighborInfo.Edge;
                        }

                        if ((edge & NeighborInfo.East) == 0)
                        {
                            edge &= ~neighborInfo.Edge;
                        }
                    }
					// 3 -- top right
					if((neighborInfo.Edge & NeighborInfo.NW) > 0) {
                        if ((edge & NeighborInfo.North) == 0)
                        {
                            edge &= ~neighborInfo.Edge;
                        }

                        if ((edge & NeighborInfo.West) == 0)
                        {
                            edge &= ~neighborInfo.Edge;
                        }
					}
					// 12 -- bottom right
					if((neighborInfo.Edge & NeighborInfo.SW) > 0) {
                        if ((edge & NeighborInfo.South) == 0)
		                {
		                    edge &= ~neighborInfo.Edge;
		                }

		                if ((edge & NeighborInfo.West) == 0)
		                {
		                    edge &= ~neighborInfo.Edge;
		                }
                    }
				}
			}

			return edge;
		}


		// data manipulation

		public void Delete(Int3 pos)
		{
			if (overlayGraph.TryGetValue(pos, out OverlayNode toDelete))
			{
                overlayGraph.Remove(pos);
				foreach (var neighborInfo in toDelete.NeighborInfos)
				{
                    if (overlayGraph.TryGetValue(neighborInfo.Pos, out OverlayNode neighbor))
					{
						RecomputeNeighbors(neighbor);

						// now look at their neighbors... mainly for the cover system
                        foreach (var neighborneighborInfo in neighbor.NeighborInfos)
						{
                            if (overlayGraph.TryGetValue(neighborneighborInfo.Pos, out OverlayNode neighborNeighbor))
							{
								RecomputeNeighbors(neighborNeighbor);
							}
						}
					}
				}
                
                toDelete.OnDelete();
			}
		}
		
		void RecomputeNeighbors(OverlayNode node)
        {
            node.Neighbors = FindEdges(node);
        }

		/// <summary>
		/// Refreshes two rings of neighbours, then the node itself last, so its own mask uses the
		/// updated neighbour values.
		/// </summary>
		public void SetMoveOverlay(Int3 pos, int move)
		{
			GetOrCreate(pos).MoveOverlay = move;
			
			// update all adjacent
			foreach (var neighborInfo in overlayGraph[pos].NeighborInfos)
			{
				if (overlayGraph.TryGetValue(neighborInfo.Pos, out OverlayNode neighbor))
				{
					RecomputeNeighbors(neighbor);
					
					// now look at their neighbors... mainly for the cover system
                    foreach (var neighborneighborInfo in overlayGraph[neighborInfo.Pos].NeighborInfos)
                    {
                        if (overlayGraph.TryGetValue(neighborneighborInfo.Pos, out OverlayNode neighborNeighbor))
						{
							RecomputeNeighbors(neighborNeighbor);
						}
					}
				}
			}

			if (overlayGraph.TryGetValue(pos, out OverlayNode node))
			{
				RecomputeNeighbors(node);
			}
		}
		
		public void SetCoverOverlay(Int3 pos, CoverGrouping cover)
		{
			GetOrCreate(pos).Cover = cover;
		}

		/// <summary>
		/// Sets every move value to 4, which reads as out of range, and clears cover. Neighbour
		/// masks are not recomputed here.
		/// </summary>
		public void ResetMoves()
		{
            foreach (var kvp in overlayGraph)
			{
                overlayGraph[kvp.Value.Pos].MoveOverlay = 4; // movement look ahead distance, 4 is way more than we need
                SetCoverOverlay(kvp.Value.Pos, null);
			}
		}
	}
}
