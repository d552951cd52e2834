/*
 * An action button bound to one InteractionAsset and, optionally, to one character. Clicks become
 * game events. Menu-type interactions open a menu screen, the area toggle switches area targeting
 * for the current player's weapon, and most other types raise a select event followed by a
 * show-interaction event. Selection follows ShowInteractionEvent and ToggleAreaAttackEvent, with
 * area selection read one frame later. Interactability is recomputed when the interaction is set,
 * when area targeting toggles and when this button's character starts a move.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Script Name: InteractionButton
/// </summary>
/// <description>
/// This script manages what happens when an action is selected.
/// </description>
public class InteractionsButton : ActionButton, ICharacter
{
    [SerializeField]
    InteractionAsset interaction;

    /// <summary>
    /// Backing field; while it is null, the button acts for the current player.
    /// </summary>
    Character _character;
    /// <summary>
    /// Without an assigned character, each read returns whoever is ArenaManager.CurrentPlayer at
    /// that moment.
    /// </summary>
    private Character character
    {
        get {
            if (_character != null)
            {
                return _character;
            }
            return ArenaManager.CurrentPlayer;
        }
        set {
            _character = value;
        }
    }

    protected override void Awake()
    {
        // A serialized asset is applied before base.Awake, so the hotkey and interactability are
        // in place when the base class initialises.
        if (interaction != null)
        {
            SetInteraction(interaction);
        }
        base.Awake();
    }

    protected override void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.ToggleAreaAttackEvent>(onToggleAreaAttack);
        GameEvents.Events.instance.AddListener<GameEvents.StartMoveEvent>(onStartMoveEvent);
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.ToggleAreaAttackEvent>(onToggleAreaAttack);
        GameEvents.Events.instance.RemoveListener<GameEvents.StartMoveEvent>(onStartMoveEvent);
        base.OnDisable();
    }

    protected override void showHelpHover()
    {
        if (interaction != null)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowHelpEvent
            {
                DisplayItem = interaction,
                GO = buttonObject
            });
        }
    }

    protected override void onClick()
    {
        // Outside a cutscene a click needs CanAcceptInput; in the arena the button must also
        // belong to the current player.
        if ((!GameManager.IsCutscene && !GameManager.CanAcceptInput) ||
        (GameManager.IsArenaScene && character != ArenaManager.CurrentPlayer))
        {
            return;
        }

        if (interaction.Type == Interaction.AreaToggle)
        {
            // The area toggle acts only for area-effect weapons that are not usable items;
            // otherwise the click does nothing.
            if (ArenaManager.CurrentPlayer.Weapon.AreaEffect && !(ArenaManager.CurrentPlayer.Weapon is IUsable))
            {
                GameEvents.Events.instance.Raise(new GameEvents.SelectEvent());
                // A button that is already selected clears the shown interaction with None;
                // otherwise its own type is shown.
                GameEvents.Events.instance.Raise(new GameEvents.ShowInteractionEvent
                {
                    Interaction = Selected ? Interaction.None : interaction.Type
                });
                // The weapon is passed as Equipment while this button is selected and null
                // otherwise; SelectArea inverts the player's current area-selection state.
                GameEvents.Events.instance.Raise(new GameEvents.ToggleAreaAttackEvent
                {
                    Character = ArenaManager.CurrentPlayer,
                    Equipment = Selected ? (IEquipment)ArenaManager.CurrentPlayer.Weapon : null,
                    SelectArea = !ArenaManager.CurrentPlayer.IsSelectingArea
                });
            }
        }
        else if (interaction.Type == Interaction.Loot)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowMenuEvent { Screen = MainMenu.Screen.Mission });
        }
        else if (interaction.Type == Interaction.Menu)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowMenuEvent { Screen = MainMenu.Screen.Saves });
        }
        else if (interaction.Type == Interaction.Help)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowMenuEvent { Screen = MainMenu.Screen.Help });
        }
        else if (interaction.Type == Interaction.Settings)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowMenuEvent { Screen = MainMenu.Screen.Settings });
        }
        else if (interaction.Type == Interaction.BugReport)
        {
            GameEvents.Events.instance.Raise(new GameEvents.OpenBugReportEvent());
        }
        else if (interaction.Type != Interaction.Evac)
        {
            GameEvents.Events.instance.Raise(new GameEvents.SelectEvent());
            // As with the area toggle, clicking a selected button clears the shown interaction.
            GameEvents.Events.instance.Raise(new GameEvents.ShowInteractionEvent { Interaction = Selected ? Interaction.None : interaction.Type });
        }
    }

    protected override void onShowInteraction(GameEvents.ShowInteractionEvent e)
    {
        // For the area toggle, selection comes from the player's area state rather than from the
        // event's interaction.
        if (interaction.Type == Interaction.AreaToggle)
        {
            selectArea();
        }
        else
        {
            Selected = e.Interaction == interaction.Type;
        }
        // With a controller in use, the Overwatch glyph icon is visible only while no interaction
        // is shown.
        if (interaction.Type == Interaction.Overwatch && InputConsolidated.IsControllerInUse)
        {
            if (glyph != null && glyph.icon != null)
                glyph.icon.gameObject.SetActive(e.Interaction == Interaction.None);
        }
    }

    private void onToggleAreaAttack(GameEvents.ToggleAreaAttackEvent e)
    {
        selectArea();
        // Toggling area targeting can change what this character may do, so interactability is
        // checked again.
        Interactable = interaction.IsInteractable(character);
    }

    private void onStartMoveEvent(GameEvents.StartMoveEvent e)
    {
        // Only moves by this button's character refresh it.
        if (e.Character == character)
        {
            updateInteraction();
        }
    }

    private void selectArea()
    {
        StartCoroutine(selectAreaAfterDelay());
    }

    private IEnumerator selectAreaAfterDelay()
    {
        // The check runs on the next frame instead of inside the event handler; isDestroyed covers
        // the button being destroyed during that frame.
        yield return null;
        if (!isDestroyed && interaction.Type == Interaction.AreaToggle)
        {
            if (!ArenaManager.CurrentPlayer.IsSelectingArea)
            {
                Selected = false;
            }
            else
            {
                // IsSelectingArea is true on this branch, so the button is selected unless the
                // weapon is a usable item.
                Selected = !(ArenaManager.CurrentPlayer.Weapon is IUsable) && ArenaManager.CurrentPlayer.IsSelectingArea;
            }
        }
    }

    public void SetInteraction(InteractionAsset asset)
    {
        interaction = asset;
        Action = asset.HotKey;
        // Setting the asset also refreshes interactability for the current character.
        updateInteraction();
    }

    private void updateInteraction()
    {
        Interactable = interaction.IsInteractable(character);
    }

    public void SetCharacter(Character details)
    {
        // Assigning a character does not refresh Interactable; the next move start or area toggle
        // does that.
        character = details;
    }
}
