/*
 * Describes a grid neighbour by its position and an edge bit mask in which each of eight
 * directions owns one bit.
 */
using Pathfinding;

namespace OverlayGridSystem
{
    public struct NeighborInfo
    {
        public Int3 Pos;

        /// <summary>
        /// Bit mask built from the direction constants below and combined with OR; for example,
        /// South and East together give 1 + 4 = 5.
        /// </summary>
        public int Edge;

        public const int South = 1;

        public const int West = 2;

        public const int East = 4;

        public const int North = 8;

        public const int SW = 16;

        public const int NW = 32;

        public const int SE = 64;

        public const int NE = 128;

        /// <summary>
        /// Test with (Edge &amp; Cardinal) != 0 to see whether any straight-neighbour bit is set,
        /// and use Diagonal the same way for corner bits.
        /// </summary>
        public const int Cardinal = NeighborInfo.South + NeighborInfo.West + NeighborInfo.East + NeighborInfo.North; // = 15;

        public const int Diagonal = NeighborInfo.SW + NeighborInfo.NW + NeighborInfo.SE + NeighborInfo.NE;// = 240;
    }

    public enum CoverIconStyle
    {
        AlwaysOn,
        OnHover,
        Never,
    }
}
