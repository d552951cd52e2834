/*
 * Builds one side of a split action bar, with skill buttons and interaction buttons in a single
 * row and a glyph placed just past the row's outer edge. With isWeaponType set, the row holds the
 * interactions followed by weapon-type usables, and the glyph goes on the right. Without it,
 * non-weapon usables come first and the glyph goes on the left. Interaction buttons are cached by
 * type and reused on rebuild, and at each move start the PutOut button is shown or hidden
 * depending on whether the character is burning.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Script Name: InteractionsGridSplit
/// </summary>
/// <description>
/// This script manages interaction buttons where some are left and some are right.
/// </description>
public class InteractionsGridSplit : ItemGrid, ICharacter
{
    [SerializeField]
    GameObject usableSkillButtonPrefab;

    [SerializeField]
    GameObject interactionButtonPrefab;

    [SerializeField]
    GameObject evacButtonPrefab;

    [SerializeField]
    RectTransform glyph;

    [SerializeField]
    public InteractionAsset[] interactions;

    [SerializeField]
    bool isWeaponType;

    [SerializeField]
    bool isCharacterInteraction;

    Character character;
    /// <summary>
    /// One cached button per interaction type, kept across rebuilds.
    /// </summary>
    Dictionary<Interaction, GameObject> buttons;

    // Start is called before the first frame update
    private void Start()
    {
        // Character-bound grids wait for SetCharacter instead of building at Start.
        if (!isCharacterInteraction)
        {
            createInteractionButtons();
        }
    }

    private void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.StartMoveEvent>(onStartMove);
    }

    private void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.StartMoveEvent>(onStartMove);
    }

    private void onStartMove(GameEvents.StartMoveEvent e)
    {
        // This applies only when a PutOut button exists and the move belongs to this grid's
        // character.
        if (this.buttons != null && this.buttons.ContainsKey(Interaction.PutOut) && e.Character == character)
        {
            bool isBurning = character.HasStatusEffect(CharacterStatus.Effect.Burning);
            // The layout is redone only when the button's visibility actually changes.
            if (this.buttons[Interaction.PutOut].activeSelf != isBurning)
            {
                if (grid)
                {
                    // The grid is enabled for the relayout and then turned off again, and the
                    // glyph is moved to the new row edge.
                    grid.enabled = true;
                }
                buttons[Interaction.PutOut].SetActive(isBurning);
                turnOffGrid();
                positionGlyph();
            }
        }
    }

    public void SetCharacter(Character character)
    {
        this.character = character;
        List<IDisplay> actions = new List<IDisplay>();
        if (!isWeaponType)
        {
            // The source order sets the row order: non-weapon usables go before the interactions,
            // and weapon usables go after them.
            actions.AddRange(character.Usables.Where(u => !u.IsWeaponType).Cast<IDisplay>());
        }
        actions.AddRange(interactions.Cast<IDisplay>());
        if (isWeaponType)
        {
            actions.AddRange(character.Usables.Where(u => u.IsWeaponType).Cast<IDisplay>());
        }
        createInteractionButtons(actions);
    }

    private void createInteractionButtons()
    {
        createInteractionButtons(interactions.Cast<IDisplay>());
    }

    private void createInteractionButtons(IEnumerable<IDisplay> toAdd)
    {
        clearGrid(false);
        if (grid)
        {
            grid.enabled = true;
        }
        foreach (IDisplay action in toAdd)
        {
            // Items that are neither interaction assets nor usables get no button.
            if (action is InteractionAsset)
            {
                createInteractionButton((InteractionAsset)action);
            }
            else if (action is IUsable)
            {
                createSkillButton((IUsable)action);
            }
        }
        Canvas.ForceUpdateCanvases();
        turnOffGrid();
        positionGlyph();
    }

    private void positionGlyph()
    {
        if (glyph)
        {
            // The glyph sits 22 units past the full row width; for example, 3 children, a cell
            // width of 80 and a spacing of 8 give 240 + 16 + 22 = 278, placed at -278 on the
            // non-weapon side.
            float x = 22f + parent.childCount * grid.cellSize.x + (parent.childCount - 1) * grid.spacing.x, direction = 1;
            if (!isWeaponType)
            {
                direction = -1;
            }

            glyph.anchoredPosition = new Vector2(x * direction, glyph.anchoredPosition.y);
        }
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

        GameObject button = getInteractionButton(interaction);
        if (character != null)
        {
            button.SendMessage("SetCharacter", character);
        }
    }

    private void createSkillButton(IUsable usable)
    {
        addToGrid(usableSkillButtonPrefab, PoolManager.Object.None).SendMessage("SetUsableItem", usable);
    }

    private GameObject getInteractionButton(InteractionAsset interaction)
    {
        if (buttons == null)
        {
            buttons = new Dictionary<Interaction, GameObject>();
        }
        if (!buttons.ContainsKey(interaction.Type))
        {
            // Evac uses its own prefab; every other type uses the shared interaction prefab.
            GameObject button = addToGrid(interaction.Type == Interaction.Evac ? evacButtonPrefab : interactionButtonPrefab, PoolManager.Object.None);
            button.SendMessage("SetInteraction", interaction);
            buttons.Add(interaction.Type, button);
        }
        else
        {
            // A cached button is moved back under the grid's parent, reactivated and given the
            // asset again, so a rebuild reuses it instead of creating a second one.
            buttons[interaction.Type].transform.SetParent(parent);
            buttons[interaction.Type].SetActive(true);
            buttons[interaction.Type].SendMessage("SetInteraction", interaction);
        }

        // Both branches leave the button in the cache, so this lookup always succeeds.
        return buttons[interaction.Type];
    }
}
