/*
 * Event carrying one Unity Transform in its Transform field.
 */
using UnityEngine;

namespace GameEvents
{
    public class HideControllerOutlineEvent : GameEvent
    {
        public Transform Transform;
    }
}
