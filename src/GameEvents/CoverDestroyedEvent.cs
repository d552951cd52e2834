/*
 * Event carrying one Unity GameObject in the field named Cover.
 */
using UnityEngine;

namespace GameEvents
{
    public class CoverDestroyedEvent : GameEvent
    {
        public GameObject Cover;
    }
}
