/*
 * Button that raises a RotateAvatarEvent for its assigned character on each click, with an index
 * cycling 1, 2, 3, 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameEvents;

[RequireComponent(typeof(Button))]
public class RotateAvatarButton : MonoBehaviour, ICharacter
{
    private Character character;
    private Button button;
    private int avatarIndex = 0;

    void Awake()
    {
        this.button = this.GetComponent<Button>();
    }

    void OnEnable()
    {
        // Clearing first keeps repeated enables from stacking duplicate click handlers.
        this.button.onClick.RemoveAllListeners();
        this.button.onClick.AddListener(this.onClick);
    }

    private void onClick()
    {
        Events.instance.Raise(new RotateAvatarEvent() { Character = this.character, Index = incrementAvatarIndex() });
    }

    private int incrementAvatarIndex()
    {
        avatarIndex += 1;
        if (avatarIndex == 4) avatarIndex = 0;

        return avatarIndex;
    }

    /// <summary>
    /// The character stays null until this is called; each click sends whatever is set at that
    /// time.
    /// </summary>
    public void SetCharacter(Character details)
    {
        this.character = details;
    }
}
