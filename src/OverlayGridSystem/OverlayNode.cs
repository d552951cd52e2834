using Pathfinding;

namespace OverlayGridSystem
{
    /// <summary>
    /// One cell of the movement overlay: its position, its neighbours with their direction bits,
    /// the move value shown on it, the resulting edge mask and the cover drawn on it.
    /// </summary>
    public class OverlayNode
    {
        public Int3 Pos;

        public NeighborInfo[] NeighborInfos;

        /// <summary>
        /// Moves needed to reach this cell; 4 reads as out of range.
        /// </summary>
        public int MoveOverlay;

        /// <summary>
        /// Edge bit mask computed by OverlayGrid from the neighbours' move values.
        /// </summary>
        public int Neighbors;

        public CoverGrouping Cover;

        /// <summary>
        /// Called by OverlayGrid when the cell is removed; subclasses release what they show.
        /// </summary>
        public virtual void OnDelete()
        {
        }
    }
}
