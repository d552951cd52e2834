using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Save slot holding a save: load and delete buttons report the slot's index, which is its place
/// in the slot grid (the grid lists SaveSlots in order).
/// </summary>
public class SlotSaveData : MonoBehaviour
{
    [SerializeField]
    private ButtonUI loadButton;

    [SerializeField]
    private ButtonUI deleteButton;

    [SerializeField]
    private TextMeshProUGUI slotDisplay;

    public Action<int> OnLoadClicked;

    public Action<int> OnDeleteClicked;

    private SaveData save;

    private int slot
    {
        get { return transform.GetSiblingIndex(); }
    }

    private void Awake()
    {
        if (loadButton)
        {
            loadButton.OnClick = () =>
            {
                if (OnLoadClicked != null)
                {
                    OnLoadClicked(slot);
                }
            };
        }

        if (deleteButton)
        {
            deleteButton.OnClick = () =>
            {
                if (OnDeleteClicked != null)
                {
                    OnDeleteClicked(slot);
                }
            };
        }
    }

    public void SetSaveData(SaveData save)
    {
        this.save = save;

        if (slotDisplay)
        {
            slotDisplay.text = string.Format("Slot {0}", slot + 1);
        }
    }

    /// <summary>
    /// Sent before the grid is rebuilt; the slot forgets its save and its listeners.
    /// </summary>
    public void Reset()
    {
        save = null;
        OnLoadClicked = null;
        OnDeleteClicked = null;
    }
}
