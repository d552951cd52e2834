/*
 * Builds a layered character picture under parent with one GameObject per EquipmentType. Each
 * layer comes from PoolManager, receives its character and item via SendMessage, and is reordered
 * by CharacterUtils' layer order. layers holds the objects, and items holds the last item recorded
 * per type, so an unchanged item is skipped unless the character was just updated. Subclasses feed
 * it through updateDisplay and previewEquipment; pooled layers are given back on destroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class CharacterSpriteDisplay : MonoBehaviour, ICharacter {
    [SerializeField]
    [FormerlySerializedAs("avatarParent")]
    Transform parent;

    [SerializeField]
    [FormerlySerializedAs("avatarPrefab")]
    GameObject prefab;

    [SerializeField]
    PoolManager.Object PoolType;  //set to none if you need an instantiated version

    /// <summary>
    /// Created on the first updateDisplay, which also clears parent's children; null before then.
    /// </summary>
    Dictionary<EquipmentType, GameObject> layers;
    Dictionary<EquipmentType, IEquipment> items;

    protected Character character;
    protected bool isCharacterUpdated;

    /// <summary>
    /// Stores the character without touching any layer or the update flag.
    /// </summary>
    public void SetCharacterWithoutEquipment(Character c) {
        character = c;
    }

    public void SetCharacter(Character c) {
        // The flag is set in the base scene, for a different character, or when none was set
        // before, and it stays as set until the next SetCharacter.
        isCharacterUpdated = GameManager.IsBaseScene || c != character || character == null;
        character = c;
        updateDisplay(character.Parts);
    }

    public void SetEquipment(List<IEquipment> items) {
        updateDisplay(items);
    }

    void OnDestroy() {
        clearLayers();
    }

    protected virtual void updateDisplay(List<IEquipment> items) {
        if (layers == null) {
            UIUtils.ClearChildren(parent);
            layers = new Dictionary<EquipmentType, GameObject>();
        }

        //if the character has updated, we need hide the cosmetic pieces sometimes
        if (isCharacterUpdated) {
            // Every layer is hidden first, so only the layers for this call's items reappear.
            foreach (var layer in layers.Values) {
                layer.SetActive(false);
            }
        }

        foreach (IEquipment item in items) {
            addEquipmentLayer(item);
        }

        sortLayers();
    }

    /// <summary>
    /// A null item hides that type's layer; layers must already exist, so this needs an earlier
    /// updateDisplay.
    /// </summary>
    protected void previewEquipment(IEquipment item, EquipmentType type) {
        if (item != null) {
            addEquipmentLayer(item);
            sortLayers();
        }
        else {
            if (layers.ContainsKey(type)) {
                layers[type].SetActive(false);
            }
        }
    }

    void addEquipmentLayer(IEquipment item) {
        // The item is skipped when the character is unchanged and the same item is already
        // recorded for its type. A different item of that type reuses and reactivates the existing
        // layer and replaces the record.
        if (isCharacterUpdated || items == null || !items.ContainsKey(item.Type) || item != items[item.Type]) {
            GameObject go = null;
            if (layers.ContainsKey(item.Type)) {
                go = layers[item.Type];
                go.SetActive(true);
            }
            else {
                go = PoolManager.Instantiate(prefab, PoolType, parent);
                layers.Add(item.Type, go);
            }

            if (character != null) {
                go.SendMessage("SetCharacter", character, SendMessageOptions.DontRequireReceiver);
            }
            if (item != null) {
                go.SendMessage("SetItem", item, SendMessageOptions.DontRequireReceiver);
            }

            //hide the hair if the body hides it
            if (item.Type == EquipmentType.Hair) {
                if (character != null) {
                    if (character.Body.Any(b => b.Asset.HideHair)) {
                        go.SetActive(false);
                    }
                }
            }

            //add or update equipment list
            if (items == null) {
                items = new Dictionary<EquipmentType, IEquipment>();
            }
            if (items.ContainsKey(item.Type)) {
                items[item.Type] = item;
            }
            else {
                items.Add(item.Type, item);
            }
        }
    }

    /// <summary>
    /// Each present type is moved to last in turn, so the type latest in the order draws on top.
    /// </summary>
    void sortLayers() {
        foreach (EquipmentType type in CharacterUtils.GetCharacterLayerOrder()) {
            if (layers.ContainsKey(type)) {
                layers[type].transform.SetAsLastSibling();
            }
        }
    }

    void clearLayers() {
        // Only pooled layers are given back; with PoolType None nothing is done here.
        if (PoolType != PoolManager.Object.None && parent != null && parent.gameObject != null) {
            foreach (Transform child in parent) {
                if (child != null && child.gameObject != null) {
                    PoolManager.GiveBack(child.gameObject, PoolType);
                }
            }
        }
    }
}
