/*
 * A character sprite display that applies equipment previews for its own character when
 * showSelected is set, and rescales to the character's SpriteScale after every display update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterAvatar : CharacterSpriteDisplay {

    [SerializeField]
    bool showSelected = false;
        
    void OnEnable() {
        GameEvents.Events.instance.AddListener<GameEvents.PreviewEquipmentEvent>(onPreviewEquipment);
    }

    void OnDisable() {
        GameEvents.Events.instance.RemoveListener<GameEvents.PreviewEquipmentEvent>(onPreviewEquipment);
    }

    void onPreviewEquipment(GameEvents.PreviewEquipmentEvent e) {
        // Previews for other characters, or with showSelected off, are ignored.
        if (showSelected && character == e.Character) {
            previewEquipment(e.Equipment, e.Type);
        }
    }

    protected override void updateDisplay(List<IEquipment> items) {
        base.updateDisplay(items);
        //scale for half-body vs normal avatar
        transform.localScale = character.SpriteScale;
    }
}
