/*
 * Sub list screen. SetSubs forwards the list to the sub grid by message and registers the panel
 * for input. Cancelling or disabling removes the panel, and cancelling also raises the event
 * returning to the loadout screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadoutSubs : MonoBehaviour
{
    [SerializeField] GameObject subsGrid;

    UIPanel panel;

    void Awake()
    {
        panel = UIUtils.GetOrAddComponent<UIPanel>(gameObject);
    }

    void OnEnable()
    {
        panel.OnCancelEvent += onCancel;
    }

    void OnDisable()
    {
        InputConsolidated.RemovePanel(panel);

        panel.OnCancelEvent -= onCancel;
    }

    /// <summary>
    /// The panel is added here rather than in OnEnable, so input reaches this screen only after
    /// subs are set.
    /// </summary>
    public void SetSubs(List<Sub> subs)
    {
        if (subsGrid)
        {
            subsGrid.SendMessage("SetSubs", subs);
        }

        InputConsolidated.AddPanel(panel);
    }

    void onCancel(UIPanel obj)
    {
        InputConsolidated.RemovePanel(panel);

        GameEvents.Events.instance.Raise(new GameEvents.ShowScreenEvent<ObjectiveLoadoutPanel.Screen>
        {
            Screen = ObjectiveLoadoutPanel.Screen.Loadout
        });
    }
}
