/*
 * Shows one sub and lets it be selected. A show event for the sub already remembered raises a
 * select event straight away, so showing the same sub twice confirms it. Preview events display a
 * sub with the button off. Show events of a new sub remember it, enable the button and add the
 * panel to input. Any character preview or show hides the display and forgets the sub.
 */
using GameEvents;
using UnityEngine;

public class LoadoutPreviewSub : MonoBehaviour
{
    [SerializeField] GameObject panelHolder;
    [SerializeField] GameObject display;
    [SerializeField] ButtonUI button;
    [SerializeField] UIPanel panel;

    Sub selectedSub;

    void Awake()
    {
        if (panel == null)
        {
            panel = UIUtils.GetOrAddComponent<UIPanel>(panelHolder);
        }

        if (button)
        {
            button.OnClick = onChoose;
        }
    }

    void OnEnable()
    {
        Events.instance.AddListener<PreviewSubEvent>(onPreviewSub);
        Events.instance.AddListener<ShowSubEvent>(onShowSub);
        Events.instance.AddListener<ShowCharacterEvent>(onShowCharacter);
        Events.instance.AddListener<PreviewCharacterEvent>(onPreviewCharacter);

        // Because enabling clears the selection, the first show after enable always takes the
        // second branch.
        selectedSub = null;
        button.Interactable = false;
        display.SetActive(false);

        panel.OnCancelEvent += onCancel;
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<PreviewSubEvent>(onPreviewSub);
        Events.instance.RemoveListener<ShowSubEvent>(onShowSub);
        Events.instance.RemoveListener<ShowCharacterEvent>(onShowCharacter);
        Events.instance.RemoveListener<PreviewCharacterEvent>(onPreviewCharacter);

        panel.OnCancelEvent -= onCancel;
    }

    void onPreviewSub(PreviewSubEvent e)
    {
        display.SetActive(true);
        display.SendMessage("SetSub", e.Sub);
        button.Interactable = false;
    }

    void onShowSub(ShowSubEvent e)
    {
        // Example: showing A stores and displays A, and a second show of A raises SelectSubEvent
        // for A. Showing B in between replaces the selection, so A then needs two shows again.
        if (e.Sub != null && selectedSub == e.Sub)
        {
            Events.instance.Raise(new SelectSubEvent
            {
                Sub = selectedSub
            });
        }
        else if (e.Sub != null)
        {
            selectedSub = e.Sub;
            display.SetActive(true);
            display.SendMessage("SetSub", e.Sub);
            button.Interactable = true;

            // The panel is added on a fresh selection rather than on enable; onChoose removes it.
            InputConsolidated.AddPanel(panel);
        }
        else
        {
            selectedSub = null;
            display.SetActive(false);
        }
    }

    void onPreviewCharacter(PreviewCharacterEvent e)
    {
        selectedSub = null;
        display.SetActive(false);
    }

    void onShowCharacter(ShowCharacterEvent e)
    {
        selectedSub = null;
        display.SetActive(false);
    }

    void onChoose()
    {
        if (selectedSub != null)
        {
            InputConsolidated.RemovePanel(panel);

            // The display is hidden before the select event is raised.
            display.SetActive(false);

            Events.instance.Raise(new SelectSubEvent
            {
                Sub = selectedSub
            });
        }
    }

    void onCancel(UIPanel obj)
    {
    }
}
