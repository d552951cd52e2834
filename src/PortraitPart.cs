/*
 * A portrait layer: an Image showing an item's Portrait sprite, drawn with a grayscale material
 * when its character is dead.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortraitPart : MonoBehaviour {
    Material grayScale;
    Material spriteMaterial;

    Image portrait;
    Character character;
    EquipmentType type;
    IEquipment item;
    IEquipment tempItem;

    /// <summary>
    /// The Image's own material is kept so setGrayscaleShader can restore it.
    /// </summary>
    void Awake() {
        grayScale = PrefabEffects.instance.GetMaterial(PrefabEffects.Type.Grayscale);
        portrait = GetComponent<Image>();
        spriteMaterial = portrait.material;
    }

    void OnEnable() {
    }

    void OnDisable() {
    }

    void onRevive(GameEvents.ReviveEvent e) {
        if (e.Character == character) {
            setGrayscaleShader();
        }
    }

    void onDeath(GameEvents.DeathEvent e) {
        if (e.Character == character) {
            setGrayscaleShader();
        }
    }

    /// <summary>
    /// Needs a character set first; a living character, or no grayscale material, restores the
    /// original material.
    /// </summary>
    void setGrayscaleShader() {
        if (character.Dead && grayScale != null) {
            portrait.material = grayScale;
        }
        else {
            portrait.material = spriteMaterial;
        }
    }

    public void SetCharacter(Character c) {
        character = c;
        setGrayscaleShader();
    }

    public void SetItem(IEquipment item) {
        this.item = item;
        setAvatar(item);
    }

    void setAvatar(IEquipment newItem) {
        // A null item or one without a portrait sprite hides the Image; it is re-enabled when a
        // later item has one.
        if (newItem != null && newItem.Portrait != null) {
            portrait.enabled = true;
            portrait.sprite = newItem.Portrait;
        }
        else {
            disableAvatar();
        }
    }

    void disableAvatar() {
        portrait.enabled = false;
    }
}
