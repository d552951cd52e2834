/*
 * Marks a ground location as a target for the current player's area attack. Update switches the
 * object off once the player is neither selecting an area nor aiming. ShowUI and HideUI toggle the
 * attack circle and the context UI. A click rates the spot with HitChance and turns the result
 * into one of three events: choose an attack in battle, focus and ready outside battle, or an "Out
 * of range" alert.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AreaSelectionUI : SelectionUI
{
  
    private void Update()
    {
        // With no current player the check is skipped and the object stays as it is.
        if(ArenaManager.CurrentPlayer != null && !ArenaManager.CurrentPlayer.IsSelectingArea && !ArenaManager.CurrentPlayer.Aiming && gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public void ShowUI()
    {
        showSelectionCircle(SelectType.Attack);
        if (contextUI != null)
            contextUI.Select(transform.position);
    }

    public void HideUI()
    {
        hideAll();
        deselect();
    }


    protected override void onClick()
    {
        HitChance hc = new HitChance()
        {
            Attacker = ArenaManager.CurrentPlayer,
            DefendLocation = transform.position
        };

        // In battle but off the player-controlled turn, both attack branches fail and only the
        // range check below can fire. A zero chance that is not out of range does nothing.
        if (BattleManager.InBattle && BattleManager.IsPlayerControlledTurn() && hc.ChanceToHit > 0)
        {            
            GameEvents.Events.instance.Raise(new GameEvents.ChooseAttackEvent()
            {
                Attacker = ArenaManager.CurrentPlayer,
                TargetLocation = transform.position
            });
        }
        else if (!BattleManager.InBattle && hc.ChanceToHit > 0)
        {
            GameEvents.Events.instance.Raise(new GameEvents.FocusOnTargetEvent()
            {
                OriginEntity = ArenaManager.CurrentPlayer,
                Target = transform.position
            });

            GameEvents.Events.instance.Raise(new GameEvents.ReadyAttackEvent()
            {
                Attacker = ArenaManager.CurrentPlayer,
                TargetLocation = transform.position
            });
        }
        else if (hc.OutOfRange)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowMessageEvent()
            {
                Message = "Out of range",
                Receiver = ArenaManager.CurrentPlayer,
                MessageType = GameEvents.ShowMessageEvent.Type.Alert
            });
        }
    }
    
}
