/*
 * Event carrying the Unity GameObject of a modal in Modal.
 */
using UnityEngine;

namespace GameEvents
{
    public class CloseModalEvent : GameEvent
    {
        public GameObject Modal;
    }
}
