using UnityEngine;

namespace GameEvents
{
    public class HoverMapNodeEvent : GameEvent
    {
        public IScreenNode Node;
        public Objective Objective;
        public GameObject GO;

        /// <summary>
        /// Raisers set GO; the details panels read the node's RectTransform from it.
        /// </summary>
        public RectTransform RT => GO != null ? GO.GetComponent<RectTransform>() : null;
    }
}
