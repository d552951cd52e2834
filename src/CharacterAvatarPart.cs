/*
 * One avatar layer: an Image showing the first avatar sprite of an item, drawn with a grayscale
 * material when the character is dead. SetCharacter and SetItem match the messages
 * CharacterSpriteDisplay sends to each layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterAvatarPart : MonoBehaviour {
    Material grayScale;
    Material spriteMaterial;

    Image avatar;
    Character character;
    EquipmentType type;
    IEquipment item;
    IEquipment tempItem;

    Vector2 originalSize;

    RectTransform _rt;
    RectTransform rt {
        get {
            if (_rt == null) {
                _rt = GetComponent<RectTransform>();
            }
            return _rt;
        }
    }

    /// <summary>
    /// The Image's own material and the starting size are kept so setGrayscaleShader and setAvatar
    /// can restore them.
    /// </summary>
    void Awake() {
        grayScale = PrefabEffects.instance.GetMaterial(PrefabEffects.Type.Grayscale);
        avatar = GetComponent<Image>();
        spriteMaterial = avatar.material;

        originalSize = rt.sizeDelta;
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

    void setGrayscaleShader() {
        // The original material returns when the character is alive or no grayscale material is
        // available; a character must be set first.
        if (character.Dead && grayScale != null) {
            avatar.material = grayScale;
        }
        else {
            avatar.material = spriteMaterial;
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
        // A null item or one with no avatar sprites hides the Image; a later item with sprites
        // shows it again.
        if (newItem != null && newItem.Avatar.Length > 0) {
            avatar.enabled = true;

            avatar.sprite = newItem.Avatar[0];
            // A 128-pixel-wide sprite doubles the layer, for example 64x64 becomes 128x128; any
            // other width restores the original size.
            if (avatar.sprite.rect.width == 128) {
                rt.sizeDelta = originalSize * 2;
            }
            else {
                rt.sizeDelta = originalSize;
            }
        }
        else {
            disableAvatar();
        }
    }

    void disableAvatar() {
        avatar.enabled = false;
    }
}
