/*
 * Shows how many action points a pending move would cost, as a row of grid items with one item per
 * point. Each Set method builds a Move for the current attacker and passes it to showMoves. For a
 * valid move, showMoves draws RequiredMoves items; otherwise it clears the grid. The drawn count
 * is kept in actions, so the help tooltip raised when the parent is hovered can say whether an
 * action will remain.
 */
using UnityEngine;

/// <summary>
/// Script Name: InteractionMovesGrid
/// </summary>
/// <description>
/// This script manages the number of moves a specific interaction will have.
/// </description>
public class InteractionMovesGrid : ItemGrid
{
    /// <summary>
    /// The count last drawn; the tooltip compares it with the attacker's MovesLeft.
    /// </summary>
    int actions;

    private void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.TriggerHelpEvent>(onTriggerHelp);
    }

    private void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.TriggerHelpEvent>(onTriggerHelp);
    }

    private void onTriggerHelp(GameEvents.TriggerHelpEvent e)
    {
        // Only hovers over this grid's parent object are answered; other help triggers are
        // ignored.
        if (e.HoverObject == parent.gameObject)
        {
            // Example: with 2 moves left, a 1-point move gives the "action left" text and a
            // 2-point move gives the "consume" text.
            GameEvents.Events.instance.Raise(
                new GameEvents.ShowHelpEvent
                {
                    Title = "Action Points",
                    Text = actions < BattleManager.CurrentAttacker.MovesLeft ?
                        "This character will have an action left after this move" :
                        "This move will consume your character's remaining actions",
                    Value = actions.ToString(),
                    GO = e.HoverObject
                }
            );
        }
    }

    public void SetInteraction(InteractionAsset interaction)
    {
        if (interaction.Type == Interaction.Defer)
        {
            // A defer is shown as costing nothing.
            showMoves(0);
        }
        else if (interaction.Type == Interaction.EndTurn)
        {
            // Ending the turn is shown as using every move the attacker has left.
            showMoves(BattleManager.CurrentAttacker.MovesLeft);
        }
        else
        {
            Move move = new Move()
            {
                Mover = BattleManager.CurrentAttacker,
                Type = interaction.MoveType
            };
            showMoves(move);
        }
    }

    public void SetUsableItem(IUsable usable)
    {
        Move move = new Move()
        {
            Mover = BattleManager.CurrentAttacker,
            Type = MoveType.Item,
            Item = usable
        };
        showMoves(move);
    }

    public void SetTarget(IEntity target)
    {
        Move move = new Move()
        {
            Mover = BattleManager.CurrentAttacker,
            TargetCharacter = target,
            Type = MoveType.Attack
        };
        showMoves(move);
    }

    public void SetTarget(Vector3 location)
    {
        Move move = new Move()
        {
            Mover = BattleManager.CurrentAttacker,
            Type = MoveType.Area
        };
        showMoves(move);
    }

    private void showMoves(Move move)
    {
        if (move.IsValid)
        {
            showMoves(move.RequiredMoves);
        }
        else
        {
            // An invalid move shows no items.
            clearGrid(false);
        }
    }

    private void showMoves(int moves)
    {
        actions = moves;
        // The grid is cleared before it is refilled, so exactly moves items are shown; a count of
        // zero or less leaves it empty.
        clearGrid(false);
        for (int i = 0; i < moves; i++)
        {
            addToGrid();
        }
    }
}
