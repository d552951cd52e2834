/*
 * Shows one faction and selects it by raising a SelectFactionEvent when clicked. Unlike class
 * buttons, the selection is exclusive: each enabled faction button receives the event, and only
 * the one whose faction matches stays selected.
 */
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FactionButton : ButtonUI {
    //--- Fields ------
    private Character.Faction faction;
    
    //--- Unity Methods ------
    protected override void OnEnable() {
        Events.instance.AddListener<SelectFactionEvent>(onSelectFaction);
        
        base.OnEnable();
    }

    protected override void OnDisable() {
        Events.instance.RemoveListener<SelectFactionEvent>(onSelectFaction);
        
        base.OnDisable();
    }

    //--- Events ------
    private void onSelectFaction(SelectFactionEvent e) {
        Selected = e.Faction == faction;
    }

    //--- Methods ------
    protected override void onClick() {
        Events.instance.Raise(new SelectFactionEvent {
            Faction = faction
        });
    }
    
    /// <summary>
    /// Until this is called the field holds the enum's default value, and that value is what a
    /// click would raise.
    /// </summary>
    public void SetFaction(FactionAsset asset) {
        faction = asset.Faction;
    }
}
