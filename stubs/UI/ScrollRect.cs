// Stand-in for Unity UI's UnityEngine.UI.ScrollRect, written for this project.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public float scrollSensitivity = 1f;
    }
}
