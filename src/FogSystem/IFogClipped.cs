/*
 * Exposes a world-space Center and a settable IsClipped flag for fog clipping.
 */
using UnityEngine;

namespace FogSystem
{
    public interface IFogClipped
    {
        Vector3 Center { get; }

        bool IsClipped { get; set; }
    }
}
