/*
 * Shows a character's action points as a row of grid icons, one for each action up to
 * GameSettings.MaxActionsPerTurn. The first call to SetCharacter builds the icons hidden and marks
 * the grid as set up. Later calls return before reaching the base class, so entity stays bound to
 * the first character. refreshStats hides the icons beyond the character's Moves and colors the
 * remaining icons by how many moves are left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MovesGrid : CharacterStatGridUI
{
    [SerializeField]
    private Color availableColor;

    private Dictionary<int, CanvasGroup> actionCGs = new Dictionary<int, CanvasGroup>();
    private Dictionary<int, Image> actionIcons = new Dictionary<int, Image>();

    private bool isSetup;

    protected override void Awake()
    {
        base.Awake();
    }

    #region ICharacter

    public override void SetCharacter(Character details)
    {
        if (isSetup) return;
        // The base refresh runs before any icons exist, so on the first call it finds an empty
        // map.
        base.SetCharacter(details);

        clearGrid();
        // Keys start at 1, and each icon stays hidden until the next refresh decides its
        // visibility.
        for (int action = 1; action <= GameSettings.MaxActionsPerTurn; action++)
        {
            var item = addToGrid();

            actionCGs.Add(action, item.GetOrAddComponent<CanvasGroup>());
            actionIcons.Add(action, item.GetOrAddComponent<Image>());
            item.transform.SetAsLastSibling();


            hideCard(action);
        }

        isSetup = true;
    }

    private void showCard(int action, bool show = true)
    {
        if (actionCGs.ContainsKey(action))
        {
            actionCGs[action].alpha = show ? 1 : 0;
            actionCGs[action].interactable = show;
        }
    }

    private void hideCard(int action)
    {
        showCard(action, false);
    }


    #endregion

    #region Events
    protected override void showHelpHover()
    {
        if (entity is Character)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowHelpEvent
            {
                Title = "Action Points",
                Text = "Number of actions remaining in this turn",
                Value = ((Character)entity).MovesLeft.ToString(),
                GO = hoverObject
            });
        }
    }
    #endregion

    protected override void refreshStats()
    {
        if(entity is Character)
        {
            var character = (Character)entity;
            foreach (var action in actionIcons)
            {
                // With Moves at 3 and MovesLeft at 1, icon 1 is shown as available, icons 2 and 3
                // are shown as disabled, and icons above 3 are hidden.
                if(action.Key > character.Moves)
                {
                    hideCard(action.Key);                    
                }
                else if (character.MovesLeft >= action.Key)
                {
                    showCard(action.Key);
                    action.Value.color = availableColor;
                }
                else
                {
                    showCard(action.Key);
                    action.Value.color = GameColors.disabledColor;
                }
            }
        }
    }
}
