/*
 * Event carrying one Unity GameObject in its SelectedElement field.
 */
using UnityEngine;

namespace GameEvents
{
    public class SelectedElementUpdatedEvent : GameEvent
    {
        public GameObject SelectedElement;
    }
}
