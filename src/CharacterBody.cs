/*
 * Holds a character's gender, voice and worn body parts, serialized through FullSerializer with
 * SerializableProcessor hooks. Two lists work together: defaultParts holds a fallback piece per
 * slot type, and parts holds what is worn. Removing a worn piece puts the default of its type back
 * on, and default pieces cannot be removed. After loading, parts without an asset are dropped,
 * every piece takes the body's gender, and the voice is restored from its stored ID or chosen by
 * gender.
 */
#region using

using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;

#endregion


[fsObject(Processor = typeof(SerializableProcessor))]
public class CharacterBody : ISerializable {
    /// <summary>
    /// Both lists start empty, so a new body can be equipped before any deserialization.
    /// </summary>
    public CharacterBody() {
        parts = new List<IEquipment>();
        defaultParts = new List<IEquipment>();
    }

    public GenderType Gender = GenderType.None;

    #region voice

    /// <summary>
    /// The ID is what gets serialized; the VoicePack reference is rebuilt from it in
    /// OnDeserialized.
    /// </summary>
    [SerializeField]
    string voiceId;
    VoicePack voicePack;
    public VoicePack Voice {
        get { return voicePack; }
        set {
            if(value != null) { // don't set to null
                voiceId = value.ID;
                voicePack = value;
            }
        }
    }

    #endregion

    #region body parts

    [SerializeField]
    List<IEquipment> parts;
    public List<IEquipment> Parts {
        get { return parts; }
    }
    [SerializeField]
    List<IEquipment> defaultParts;
    public List<IEquipment> DefaultParts {
        get { return defaultParts; }
    }

    /// <summary>
    /// Add a body part without removing the last equpment of that type.
    /// </summary>
    void equip(IEquipment item) {
        // Pieces already worn are ignored; a newly worn piece takes on the body's gender.
        if(item != null && !Parts.Contains(item)) {
            Parts.Add(item);
            item.Gender = Gender;
        }
    }
    /// <summary>
    /// The new piece is equipped before the old one is removed. In the other order, RemoveItem
    /// would find the slot empty and put the default back on, leaving two pieces of that type.
    /// Without an oldItem, the first worn piece of the same type is replaced; if newItem is already
    /// worn, only a given oldItem is removed.
    /// </summary>
    public void ReplaceItem(IEquipment newItem, IEquipment oldItem = null) {
        if(newItem != null) {
            if(!Parts.Contains(newItem)) {
                if(oldItem == null) {
                    oldItem = Parts.Where(p => p.Type == newItem.Type).FirstOrDefault();
                }
                equip(newItem);
            }
            if(oldItem != null) {
                RemoveItem(oldItem);
            }
        }
    }
    /// <summary>
    /// Default pieces can never be removed, only pieces that are worn and not defaults.
    /// </summary>
    public bool CanRemoveItem(IEquipment item) {
        return parts.Contains(item) && !defaultParts.Contains(item);
    }
    public void RemoveItem(IEquipment equipment) {
        if(Parts.Contains(equipment)) {
            Parts.Remove(equipment);
        }

        // When no worn piece of that type remains, the first default of the type is put back on,
        // so removal never empties a slot that has a default.
        if(!parts.Where(p => p.Type == equipment.Type).Any()) {
            var defEquipment = defaultParts.Where(p => p.Type == equipment.Type).FirstOrDefault();
            if(defEquipment != null) {
                equip(defEquipment);
            }
        }
    }
    /// <summary>
    /// Drops the first default of the type from both lists, including from parts if it is currently
    /// worn.
    /// </summary>
    public void ClearDefaultEquiment(EquipmentType type) {
        if(DefaultParts.Where(p => p.Type == type).Any()) {
            var item = DefaultParts.Where(p => p.Type == type).First();
            defaultParts.Remove(item);
            parts.Remove(item);
        }
    }
    public void AddDefaultEquipment(IEquipment equipment) {
        if(equipment != null) {
            // Also true when the slot has neither a worn nor a default piece, because both lookups
            // give null; so a default added to an empty slot is put on, while a slot wearing a
            // non-default piece keeps it.
            var previousDefaultWasEquipped = getEquipment(equipment.Type) == getDefaultEquipment(equipment.Type);
            ClearDefaultEquiment(equipment.Type);
            defaultParts.Add(equipment);
            if(previousDefaultWasEquipped) {
                equip(equipment);
            }
        }
    }
    IEquipment getDefaultEquipment(EquipmentType type) {
        return DefaultParts.Where(i => i.Type == type).FirstOrDefault();
    }
    IEquipment getEquipment(EquipmentType type) {
        return parts.Where(i => i.Type == type).FirstOrDefault();
    }

    #endregion

    #region life cycle

    public void LoadAssetData(CharacterAsset asset) {
    }
    /// <summary>
    /// Records voiceId from the current voice if it was never set, so the voice can be restored
    /// after loading.
    /// </summary>
    public void OnSerializing() {
        if(string.IsNullOrEmpty(voiceId) && Voice != null) {
            voiceId = Voice.ID;
        }
    }
    public void OnDeserialized() {
        // Parts without an asset are collected and removed after the loop, because the list cannot
        // change while it is being enumerated.
        var toRemove = new List<Equipment>();
        foreach(Equipment p in Parts) {
            if(p.Asset == null) {
                toRemove.Add(p);
            } else {
                p.Gender = Gender;
            }
        }
        foreach(Equipment def in DefaultParts) {
            def.Gender = Gender;
        }
        foreach(Equipment part in toRemove) {
            Parts.Remove(part);
        }
        // Looks up the stored ID among all voices. When it is not found, an error is logged that
        // says whether an ID existed, and a voice is picked by gender.
        if(Voice == null) {
            var voice = System.Array.Find(AssetFinder.AllVoices, x => x.ID == voiceId);
            if(voice == null) {

                if(string.IsNullOrEmpty(voiceId)) {
                    Debug.LogError(string.Format("no voice for {0} and no id", Gender));
                } else {
                    Debug.LogError(string.Format("no voice for {0} but had ID {1}", Gender, voiceId));
                }
                voice = CharacterUtils.GetCharacterVoice(Gender);
            }
            Voice = voice;
        }
    }

    #endregion

    #region enum

    public enum GenderType {
        None,
        Male,
        Female,
        Android,
        Turret,
    }

    #endregion

}
