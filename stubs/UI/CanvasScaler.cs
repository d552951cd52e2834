// Stand-in for Unity UI's UnityEngine.UI.CanvasScaler, written for this project.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public float scaleFactor = 1f;
    }
}
