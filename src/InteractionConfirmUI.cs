/*
 * Sets up the confirmation button for a chosen interaction. It takes the interaction's hotkey,
 * switches off any area targeting the current player has open, sets the label text and decides
 * whether the button can be pressed. SetInteraction must run before a click, because onClick
 * executes the interaction stored here.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Script Name: InteractionConfirmationUI
/// </summary>
/// <description>
/// This script extends the confirm action class to perform Defer and
/// EndTurn actions.
/// </description>
public class InteractionConfirmUI : ActionConfirmUI
{
    InteractionAsset interaction;

    public void SetInteraction(InteractionAsset interaction)
    {
        this.interaction = interaction;
        Action = interaction.HotKey;

        if (ArenaManager.CurrentPlayer != null)
        {
            // Any open area-target selection is closed before the prompt is shown.
            if (ArenaManager.CurrentPlayer.IsSelectingArea)
            {
                GameEvents.Events.instance.Raise(new GameEvents.ToggleAreaAttackEvent
                {
                    Character = ArenaManager.CurrentPlayer,
                    SelectArea = false
                });
            }
        }

        showDefaultAction();

        switch (interaction.Type)
        {
            case Interaction.Reload:
                if (ArenaManager.CurrentPlayer != null && ArenaManager.CurrentPlayer.Weapon != null)
                {
                    // When the equipped item is not a Weapon, a second toggle event is raised with
                    // Equipment set to null, which also clears the equipment used for area
                    // selection.
                    if (!(ArenaManager.CurrentPlayer.Weapon is Weapon))
                    {
                        GameEvents.Events.instance.Raise(new GameEvents.ToggleAreaAttackEvent
                        {
                            Character = ArenaManager.CurrentPlayer,
                            Equipment = null,
                            SelectArea = false
                        });
                    }
                    // The equipped weapon must implement IDisplay; for example, a button text of
                    // "Reload {weapon}" becomes "Reload " followed by the weapon's display name.
                    IDisplay display = (IDisplay)ArenaManager.CurrentPlayer.Weapon;
                    buttonLabel.text = interaction.ButtonText.Replace("{weapon}", display.NameDisplay);
                }
                // A reload with no current player or no weapon leaves the label text unchanged.
                break;
            default:
                buttonLabel.text = interaction.ButtonText;
                break;
        }

        // Interactability is judged for the current player, which may be null here.
        button.Interactable = interaction.IsInteractable(ArenaManager.CurrentPlayer);
    }

    protected override void onClick()
    {
        interaction.ExecuteAction();
    }
}
