// Stand-in for Unity UI's UnityEngine.EventSystems.EventSystem (current system and selection), written for this project.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        private GameObject currentSelected;

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        /// <summary>
        /// Sends deselect to the previously selected object and select to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelected)
            {
                return;
            }
            BaseEventData data = new BaseEventData(this);
            ExecuteEvents.Execute(currentSelected, data, ExecuteEvents.deselectHandler);
            currentSelected = selected;
            ExecuteEvents.Execute(currentSelected, data, ExecuteEvents.selectHandler);
        }

        protected virtual void OnEnable()
        {
            systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            systems.Remove(this);
        }
    }
}
