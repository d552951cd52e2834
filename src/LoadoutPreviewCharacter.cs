/*
 * Side panel that shows one character and lets it be chosen. A preview event displays a character
 * with the choose button off. A show event displays it, remembers it and enables the button. A
 * null show, or any sub preview or show, hides the display and forgets the character. Choosing
 * raises a choose event for the remembered character and removes the panel.
 */
using GameEvents;
using UnityEngine;

public class LoadoutPreviewCharacter : MonoBehaviour
{
    [SerializeField] GameObject panelHolder;
    [SerializeField] GameObject display;
    [SerializeField] ButtonUI button;
    [SerializeField] UIPanel panel;

    Character selectedCharacter;

    void Awake()
    {
        // Falls back to a panel found or added on panelHolder when none is assigned.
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
        Events.instance.AddListener<ShowCharacterEvent>(onShowCharacter);
        Events.instance.AddListener<PreviewCharacterEvent>(onPreviewCharacter);
        Events.instance.AddListener<PreviewSubEvent>(onPreviewSub);
        Events.instance.AddListener<ShowSubEvent>(onShowSub);

        // Each enable starts blank: no remembered character, button off and display hidden, until
        // a show event arrives.
        selectedCharacter = null;
        button.Interactable = false;
        display.SetActive(false);

        panel.OnCancelEvent += onCancel;
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<ShowCharacterEvent>(onShowCharacter);
        Events.instance.RemoveListener<PreviewCharacterEvent>(onPreviewCharacter);
        Events.instance.RemoveListener<PreviewSubEvent>(onPreviewSub);
        Events.instance.RemoveListener<ShowSubEvent>(onShowSub);

        panel.OnCancelEvent -= onCancel;
    }

    void onPreviewCharacter(PreviewCharacterEvent e)
    {
        display.SetActive(true);
        display.SendMessage("SetCharacter", e.Character);
        // A preview leaves selectedCharacter unchanged and only disables the button, so a
        // character has to come from a show event before it can be chosen.
        button.Interactable = false;
    }

    void onShowCharacter(ShowCharacterEvent e)
    {
        if (e.Character != null)
        {
            selectedCharacter = e.Character;
            display.SetActive(true);
            display.SendMessage("SetCharacter", e.Character);
            button.Interactable = true;
        }
        else
        {
            selectedCharacter = null;
            display.SetActive(false);
        }
    }

    void onPreviewSub(PreviewSubEvent e)
    {
        selectedCharacter = null;
        display.SetActive(false);
    }

    void onShowSub(ShowSubEvent e)
    {
        selectedCharacter = null;
        display.SetActive(false);
    }

    void onChoose()
    {
        // Nothing happens unless a show event supplied a character.
        if (selectedCharacter != null)
        {
            InputConsolidated.RemovePanel(panel);

            Events.instance.Raise(new ChooseCharacterEvent
            {
                Character = selectedCharacter
            });
        }
    }

    void onCancel(UIPanel obj)
    {
    }
}
