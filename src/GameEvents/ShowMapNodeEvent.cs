/*
 * Event with an IScreenNode, an Objective and a RectTransform RT.
 */
using UnityEngine;

namespace GameEvents
{
    public class ShowMapNodeEvent : GameEvent
    {
        public IScreenNode Node;
        public Objective Objective;
        public RectTransform RT;
    }
}
