/*
 * Event carrying a Texture in Minimap and an IsZoomed flag.
 */
using UnityEngine;

namespace GameEvents
{
    public class MinimapReadyEvent : GameEvent
    {
        public bool IsZoomed;
        public Texture Minimap;
    }
}
