/*
 * Drives the follow mode status button, showing ON, PAUSE or OFF with a green, gray or red colour
 * taken from FollowManager.CurrentState. The button is hidden while FollowManager.IsDisabled.
 * Update polls the state every frame and redraws only when it differs from the last state drawn.
 * In battle, the OpenFollowUI action does the same as a click unless a dialog is open.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameEvents;

public class FollowModeStateUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI followModeState = null;

    [SerializeField]
    private Image followModeStateColor = null;

    [SerializeField]
    private ButtonUI openButton = null;

    /// <summary>
    /// The last state drawn; it is written only in setButtonMode.
    /// </summary>
    private FollowManager.State currentState;

    private void Awake()
    {
        if (openButton)
        {
            // Assignment replaces any handler already set on the button rather than adding to it.
            openButton.OnClick = onOpenClicked;
        }
    }

    private void OnEnable()
    {
        updateButtonState();
    }

    private void Update()
    {
        if (currentState != FollowManager.CurrentState)
        {
            updateButtonState();
        }

        if (BattleManager.InBattle && ArenaInput.IsActionTriggered(GameActions.OpenFollowUI) && !DialogDisplayUI.Open)
        {
            onOpenClicked();
        }
    }

    private void onOpenClicked()
    {
        // Follow mode can only be toggled when a leader is set and is on the team; otherwise the
        // team menu opens so a leader can be picked.
        if (GameState.FollowLeader == null || !GameState.Team.Contains(GameState.FollowLeader))
        {
            Events.instance.Raise(new ShowMenuEvent()
            {
                Screen = MainMenu.Screen.Team
            });
        }
        else
        {
            GameState.FollowModeEnabled = !GameState.FollowModeEnabled;
        }
        updateButtonState();
    }

    private void onFollowModeUpdated(FollowModeUpdatedEvent e)
    {
        updateButtonState();
    }

    private void updateButtonState()
    {
        // While follow is disabled the button is hidden and setButtonMode is skipped, so
        // currentState is not updated.
        if (FollowManager.IsDisabled)
        {
            openButton.gameObject.SetActive(false);
            return;
        }

        openButton.gameObject.SetActive(true);
        setButtonMode();
    }

    private void setButtonMode()
    {
        currentState = FollowManager.CurrentState;
        if (FollowManager.CurrentState == FollowManager.State.On)
        {
            followModeState.text = "ON";
            followModeStateColor.color = Color.green;
        }
        else if (FollowManager.CurrentState == FollowManager.State.Paused)
        {
            followModeState.text = "PAUSE";
            followModeStateColor.color = Color.gray;
        }
        else
        {
            followModeState.text = "OFF";
            followModeStateColor.color = Color.red;
        }
    }
}
