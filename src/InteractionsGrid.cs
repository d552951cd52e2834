/*
 * Builds the row of arena action buttons, with one button for each of the character's usable
 * skills followed by one for each configured interaction, and lets a controller step through them.
 * createInteractionButtons rebuilds the grid, the button list and the interaction-to-position map,
 * then sizes the grid and places the previous and next glyphs at its edges. Update moves an index
 * through the buttons on the Action Next and Action Previous inputs, skipping non-interactable
 * ones, and triggers the button it reaches. ShowInteractionEvent and ChooseReloadEvent keep that
 * index in step with selections made in other ways.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script Name: InteractionHUD
/// </summary>
/// <description>
/// This script manages all the standard actions in the arena.
/// </description>
public class InteractionsGrid : ItemGrid
{
    [SerializeField]
    GameObject usableSkillButtonPrefab;

    [SerializeField]
    GameObject interactionButtonPrefab;

    [SerializeField]
    GameObject evacButtonPrefab;

    [SerializeField]
    ShowJoystickGlyph glyphPrevious;

    [SerializeField]
    ShowJoystickGlyph glyphNext;

    [SerializeField]
    public InteractionAsset[] interactions;

    /// <summary>
    /// When set, no buttons are built at Start; they are built once SetCharacter supplies a
    /// character.
    /// </summary>
    [SerializeField]
    bool isCharacterInteraction;

    GameAction actionPrevious;
    GameAction actionNext;

    Character character;
    List<ActionButton> buttons;
    Dictionary<Interaction, int> interactionIndexes;
    /// <summary>
    /// -1 means no button is focused; the next increment moves to 0, and the next decrement moves
    /// to the last button.
    /// </summary>
    int index = -1;

    // Start is called before the first frame update
    private void Start()
    {
        if (!isCharacterInteraction)
        {
            createInteractionButtons();
        }

        if (glyphPrevious)
        {
            // An action that already has a value is kept; otherwise one is created with the same
            // name that Update polls.
            if (actionPrevious == null || !actionPrevious.HasValue)
            {
                actionPrevious = new GameAction { Name = "Action Previous" };
            }
            glyphPrevious.Action = actionPrevious;
        }

        if (glyphNext)
        {
            if (actionNext == null || !actionNext.HasValue)
            {
                actionNext = new GameAction { Name = "Action Next" };
            }
            glyphNext.Action = actionNext;
        }
    }

    private void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.ShowInteractionEvent>(onShowInteraction);
        GameEvents.Events.instance.AddListener<GameEvents.ChooseReloadEvent>(onChooseReload);
    }

    private void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.ShowInteractionEvent>(onShowInteraction);
        GameEvents.Events.instance.RemoveListener<GameEvents.ChooseReloadEvent>(onChooseReload);
    }

    private void Update()
    {
        // Controller stepping works only in battle, on this grid's character's turn, with a
        // controller in use and at least one button.
        if (BattleManager.InBattle && character != null && BattleManager.CurrentAttacker == character && InputConsolidated.IsControllerInUse && 
            buttons != null && buttons.Count > 0)
        {
            if(ArenaInput.IsActionTriggered("Action Next"))
            {
                increment();
                // Trigger is called on the button reached, so stepping also activates it.
                buttons[index].Trigger();
            }
            else if (ArenaInput.IsActionTriggered("Action Previous"))
            {
                decrement();
                buttons[index].Trigger();
            }
        }
    }

    private void onShowInteraction(GameEvents.ShowInteractionEvent e)
    {
        if (e.Interaction == Interaction.None)
        {
            index = -1;
        }
        else if (interactionIndexes != null && interactionIndexes.ContainsKey(e.Interaction))
        {
            // The stored sibling index is used as the list position, which assumes grid children
            // and list entries are added in the same order.
            index = interactionIndexes[e.Interaction];
        }
    }

    private void onChooseReload(GameEvents.ChooseReloadEvent e)
    {
        // Choosing a reload clears focus, so the next step starts again from the first or last
        // button.
        index = -1;
    }

    public void SetCharacter(Character character)
    {
        this.character = character;
        createInteractionButtons();
    }

    private void createInteractionButtons()
    {
        // The list and the map are cleared along with the grid, so entries from an earlier
        // character do not remain.
        clearGrid(false);
        if (grid)
        {
            grid.enabled = true;
        }
        if (buttons == null)
        {
            buttons = new List<ActionButton>();
        }
        if (interactionIndexes == null)
        {
            interactionIndexes = new Dictionary<Interaction, int>();
        }
        buttons.Clear();
        interactionIndexes.Clear();
        
        if (character != null)
        {
            // Skill buttons are added first, so interaction buttons follow them in both the grid
            // and the list.
            foreach (IUsable usable in character.Usables)
            {
                createSkillButton(usable);
            }
        }
        foreach (InteractionAsset interaction in interactions)
        {
            createInteractionButton(interaction);
        }
        // Layout is forced here so sizes are current before the grid is turned off and the glyphs
        // are placed.
        Canvas.ForceUpdateCanvases();
        turnOffGrid();
        positionGlyphs();
    }

    private void createInteractionButton(InteractionAsset interaction)
    {
        if (interaction.Type == Interaction.AreaToggle)
        {
            // The area toggle is offered only for a character whose weapon is of the Area type.
            if (character == null || character.Weapon.WeaponType != WeaponType.Area)
            {
                return;
            }
        }

        GameObject button = addToGrid(interactionButtonPrefab, PoolManager.Object.None);
        button.SendMessage("SetInteraction", interaction);
        if (character != null)
        {
            button.SendMessage("SetCharacter", character);
        }
        buttons.Add(button.GetComponent<ActionButton>());
        // Dictionary.Add throws on a repeated key, so two assets of the same type would fail here.
        interactionIndexes.Add(interaction.Type, button.transform.GetSiblingIndex());
    }

    private void createSkillButton(IUsable usable)
    {
        GameObject button = addToGrid(usableSkillButtonPrefab, PoolManager.Object.None);
        button.SendMessage("SetUsableItem", usable);
        buttons.Add(button.GetComponent<ActionButton>());
    }

    private void increment()
    {
        // Example: with 3 buttons and the index at 2, this wraps to 0; if button 0 is disabled and
        // button 1 is enabled, the recursion lands on 1.
        index++;
        if (index >= buttons.Count)
        {
            index = 0;
        }

        // Non-interactable buttons are skipped by recursing; if no button is interactable the
        // index stays on a disabled one, which ignores the trigger.
        if (!buttons[index].Interactable && buttons.Exists(b => b.Interactable))
        {
            increment();
        }
    }

    private void decrement()
    {
        // From 0, or from -1 when nothing is focused, the index wraps to the last button.
        index--;
        if (index < 0)
        {
            index = buttons.Count - 1;
        }

        if (!buttons[index].Interactable && buttons.Exists(b => b.Interactable))
        {
            decrement();
        }
    }

    private void positionGlyphs()
    {
        if (glyphPrevious)
        {
            positionGlyph(glyphPrevious.GetComponent<RectTransform>(), true);
        }

        if (glyphNext)
        {
            positionGlyph(glyphNext.GetComponent<RectTransform>(), false);
        }
    }

    private void positionGlyph(RectTransform glyph, bool isLeft)
    {
        if (glyph && grid && parent)
        {
            // The glyph sits 20 units past half the row width; for example, 4 children, a cell
            // width of 100 and a spacing of 10 give (400 + 30) / 2 + 20 = 235, so the previous
            // glyph goes to -235 and the next glyph to +235.
            float x = 20f + ((parent.childCount * grid.cellSize.x) + ((parent.childCount - 1) * grid.spacing.x)) / 2, direction = 1;
            if (isLeft)
            {
                direction = -1;
            }

            glyph.anchoredPosition = new Vector2(x * direction, glyph.anchoredPosition.y);
        }
    }
}
