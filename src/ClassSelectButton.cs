/*
 * Lets a button toggle one character class in or out of the selection through the shared event
 * bus. A click raises a SelectClassEvent with the inverted Selected flag. Each enabled button of
 * that class, this one included, then takes its Selected state from the event, so the state
 * follows the event rather than the click.
 */
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClassSelectButton : ButtonUI {
    //--- Fields ------
    private Character.ClassType klass;
    
    //--- Unity Methods ------
    protected override void OnEnable() {
        Events.instance.AddListener<SelectClassEvent>(onSelectClass);
        
        base.OnEnable();
    }

    protected override void OnDisable() {
        Events.instance.RemoveListener<SelectClassEvent>(onSelectClass);
        
        base.OnDisable();
    }

    private void onSelectClass(SelectClassEvent e) {
        // Events for other classes are ignored, so several class buttons can be selected at once.
        if (e.Class == klass) {
            Selected = e.Selected;
        } 
    }

    //--- Methods ------
    protected override void onClick() {
        Events.instance.Raise(new SelectClassEvent {
            Class = klass,
            Selected = !Selected
        });
    }

    public void SetClass(CharacterClass asset) {
        klass = asset.Class;
    }

    public void SetCharacter(Character character) {
        klass = character.Class;
    }
}
