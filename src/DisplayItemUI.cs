using GameEvents;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows one display item (a stat, class, skill or piece of equipment): its name and description,
/// and passes it on to its elements (a SkillsGrid among them lists the skills of a stat or class).
/// With showOnEvent it is the details panel of the level-up screen and shows the item of each
/// ShowDisplayItemEvent; an event without an item clears it.
/// </summary>
public class DisplayItemUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI nameDisplay;
    [SerializeField] private TextMeshProUGUI descriptionDisplay;
    [SerializeField] private GameObject[] elements;
    [SerializeField] private bool showOnEvent;

    void OnEnable()
    {
        if (showOnEvent)
        {
            Events.instance.AddListener<ShowDisplayItemEvent>(onShowDisplayItem);
        }
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<ShowDisplayItemEvent>(onShowDisplayItem);
    }

    void onShowDisplayItem(ShowDisplayItemEvent e)
    {
        SetDisplayItem(e.DisplayItem);
    }

    public void SetDisplayItem(IDisplay item)
    {
        if (nameDisplay)
        {
            nameDisplay.text = item != null ? item.NameDisplay : "";
        }

        if (descriptionDisplay)
        {
            descriptionDisplay.text = item != null ? item.DescriptionDisplay : "";
        }

        foreach (GameObject element in elements)
        {
            if (element && element.activeInHierarchy)
            {
                element.SendMessage("SetDisplayItem", item);
            }
        }
    }

    public void SetEquipment(IEquipment item)
    {
        SetDisplayItem(item as IDisplay);
    }

    public void SetClass(CharacterClass klass)
    {
        SetDisplayItem(klass);
    }

    /// <summary>
    /// A reward of the mission's haul (the summary's reward grid).
    /// </summary>
    public void SetMissionReward(MissionReward reward)
    {
        SetDisplayItem(reward);
    }

    /// <summary>
    /// A status effect on a character (a row of the context panel's buffs grid).
    /// </summary>
    public void SetUsableItem(IUsable usable)
    {
        SetDisplayItem(usable as IDisplay);
    }
}
