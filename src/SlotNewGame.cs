using System;
using UnityEngine;

/// <summary>
/// Empty save slot: starts a new game in the slot, or saves the game in play into it. The slot's
/// index is its place in the slot grid. Saving needs a game in play, so the save button is hidden on
/// the title screen.
/// </summary>
public class SlotNewGame : MonoBehaviour
{
    [SerializeField]
    private ButtonUI newButton;

    [SerializeField]
    private ButtonUI saveButton;

    public Action<int> OnNewClicked;

    public Action<int> OnSaveClicked;

    private int slot
    {
        get { return transform.GetSiblingIndex(); }
    }

    private void Awake()
    {
        if (newButton)
        {
            newButton.OnClick = () =>
            {
                if (OnNewClicked != null)
                {
                    OnNewClicked(slot);
                }
            };
        }

        if (saveButton)
        {
            saveButton.OnClick = () =>
            {
                if (OnSaveClicked != null)
                {
                    OnSaveClicked(slot);
                }
            };
        }
    }

    private void OnEnable()
    {
        if (saveButton)
        {
            saveButton.gameObject.SetActive(!GameManager.IsTitleScene);
        }
    }

    /// <summary>
    /// Sent before the grid is rebuilt; the slot forgets its listeners.
    /// </summary>
    public void Reset()
    {
        OnNewClicked = null;
        OnSaveClicked = null;
    }
}
