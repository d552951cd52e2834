/*
 * Keeps this object's UIPanel registered with InputConsolidated only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameEvents.Events;

public class MiniMapExpanded : MonoBehaviour
{
    private UIPanel panel;

    private void Awake()
    {
        panel = UIUtils.GetOrAddComponent<UIPanel>(gameObject);
    }

    private void OnEnable()
    {
        InputConsolidated.AddPanel(panel);
    }

    private void OnDisable()
    {
        InputConsolidated.RemovePanel(panel);
    }
}
