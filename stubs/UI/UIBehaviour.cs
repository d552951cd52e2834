// Stand-in for Unity UI's UnityEngine.EventSystems.UIBehaviour, written for this project.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
