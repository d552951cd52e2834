/*
 * Switches between a controller interaction panel and a mouse interaction panel, so only the one
 * matching the current input device stays active. SetCharacter activates both panels so each can
 * receive SetCharacter, and then showInteractions hides the one that does not match. The same
 * check runs on every SwitchInputEvent.
 */
using UnityEngine;

/// <summary>
/// Script Name: InteractionsController
/// </summary>
/// <description>
/// This script displays the controller or mouse action interaction buttons.
/// </description>
public class InteractionsController : MonoBehaviour
{
    [SerializeField]
    GameObject consoleInteractions;

    [SerializeField]
    GameObject mouseInteractions;

    Character character;

    public void SetCharacter(Character character)
    {
        this.character = character;

        if (consoleInteractions)
        {
            // The panel is activated first, because Unity does not deliver SendMessage to inactive
            // objects; without DontRequireReceiver, Unity logs an error if no receiver exists.
            consoleInteractions.SetActive(true);
            consoleInteractions.SendMessage("SetCharacter", character);
        }

        if (mouseInteractions)
        {
            mouseInteractions.SetActive(true);
            mouseInteractions.SendMessage("SetCharacter", character);
        }
        // Both panels were just activated; this hides the one that does not match the input
        // device.
        showInteractions();
    }

    private void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.SwitchInputEvent>(onSwitchInput);
    }

    private void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.SwitchInputEvent>(onSwitchInput);
    }

    private void onSwitchInput(GameEvents.SwitchInputEvent e)
    {
        showInteractions();
    }

    private void showInteractions()
    {
        // Panels left unassigned are skipped.
        if (consoleInteractions)
        {
            consoleInteractions.SetActive(InputConsolidated.IsControllerInUse);
        }

        if (mouseInteractions)
        {
            mouseInteractions.SetActive(!InputConsolidated.IsControllerInUse);
        }
    }
}
