// Stand-in for the A* Pathfinding Project's Int3 (integer world coordinates), written for this project.
using System;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A position in thousandths of a world unit: (Int3)new Vector3(1.5f, -2f, 0f) is
    /// (1500, -2000, 0), and (Vector3) converts back. Equal positions give equal keys.
    /// </summary>
    public struct Int3 : IEquatable<Int3>
    {
        public const int Precision = 1000;

        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static explicit operator Int3(Vector3 v)
        {
            return new Int3((int)Math.Round(v.x * (double)Precision),
                (int)Math.Round(v.y * (double)Precision),
                (int)Math.Round(v.z * (double)Precision));
        }

        public static explicit operator Vector3(Int3 v)
        {
            return new Vector3(v.x / (float)Precision, v.y / (float)Precision, v.z / (float)Precision);
        }

        public static Int3 operator +(Int3 a, Int3 b)
        {
            return new Int3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static bool operator ==(Int3 a, Int3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Int3 a, Int3 b)
        {
            return !(a == b);
        }

        public bool Equals(Int3 other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Int3 && this == (Int3)obj;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }
}
