// Stand-in for Unity UI's UnityEngine.UI.ScrollRect, written for this project.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float m_ScrollSensitivity = 1f;

        public float scrollSensitivity
        {
            get { return m_ScrollSensitivity; }
            set { m_ScrollSensitivity = value; }
        }
    }
}
