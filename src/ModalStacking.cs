/*
 * Moves this UI element to last sibling on enable, so it draws above its siblings.
 */
using UnityEngine;

public class ModalStacking : MonoBehaviour
{
    private RectTransform rt;

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        rt.SetAsLastSibling();
    }
}
