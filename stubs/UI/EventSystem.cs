// Stand-in for Unity UI's UnityEngine.EventSystems.EventSystem (current system and selection), written for this project.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        private GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
            set
            {
                s_EventSystems.Remove(value);
                s_EventSystems.Insert(0, value);
            }
        }

        /// <summary>
        /// Sends deselect to the previously selected object and select to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == m_CurrentSelected)
            {
                return;
            }
            BaseEventData data = new BaseEventData(this);
            ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.selectHandler);
        }

        protected virtual void OnEnable()
        {
            s_EventSystems.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_EventSystems.Remove(this);
        }
    }
}
