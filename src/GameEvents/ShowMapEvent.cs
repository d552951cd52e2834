/*
 * Event carrying one Unity Texture in its Minimap field only.
 */
using UnityEngine;

namespace GameEvents
{
    public class ShowMapEvent : GameEvent
    {
        public Texture Minimap;
    }
}
