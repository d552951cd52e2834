/*
 * Switches an avatar Image to another view among its item's sprites when a RotateAvatarEvent names
 * its character.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterAvatarRotate : MonoBehaviour {
    Image avatar;
    Character character;
    EquipmentType type;
    IEquipment item;

    void Awake() {
        avatar = GetComponent<Image>();
    }

    void OnEnable() {
        GameEvents.Events.instance.AddListener<GameEvents.RotateAvatarEvent>(onRotateAvatar);
    }

    void OnDisable() {
        GameEvents.Events.instance.RemoveListener<GameEvents.RotateAvatarEvent>(onRotateAvatar);
    }

    void onRotateAvatar(GameEvents.RotateAvatarEvent e) {
        // An item with fewer views than the index keeps its current sprite.
        if (e.Character == character && item != null && item.Avatar.Length > e.Index) {
            avatar.sprite = item.Avatar[e.Index];
        }
    }

    /// <summary>
    /// Setting the character or item changes no sprite; only the next rotate event does.
    /// </summary>
    public void SetCharacter(Character c) {
        character = c;
    }

    public void SetItem(IEquipment item) {
        this.item = item;
    }
}
