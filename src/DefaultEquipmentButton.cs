using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;

/// <summary>
/// Steps through the default equipment of one slot that fits the character's body, offering each
/// as the new default (PreviewEquipmentEvent); CharacterCustomize keeps the choice until saved.
/// The character's own default comes back as the same item, so returning to it is no change.
/// </summary>
public class DefaultEquipmentButton : ButtonUI, ICharacter
{
    [SerializeField] private EquipmentType type;
    [SerializeField] private TextMeshProUGUI itemName;

    private Character character;
    private IEquipment current;

    public void SetCharacter(Character details)
    {
        character = details;
        current = character.DefaultInventory.FirstOrDefault(e => e.Type == type);
        showName();
    }

    protected override void onClick()
    {
        if (character == null)
        {
            return;
        }

        EquipmentAsset[] options = AssetFinder.AllEquipment.Where(a => a.Type == type && a.Default && a.HasGender(character.Gender)).ToArray();
        if (options.Length == 0)
        {
            return;
        }

        int index = current != null ? System.Array.IndexOf(options, current.Asset) : -1;
        EquipmentAsset next = options[(index + 1) % options.Length];

        IEquipment own = character.DefaultInventory.FirstOrDefault(e => e.Type == type);
        current = own != null && own.Asset == next ? own : Utils.CreateEquipmentInstance(next, character.Gender);

        showName();
        Events.instance.Raise(new PreviewEquipmentEvent { Character = character, Equipment = current, Type = type });

        base.onClick();
    }

    void showName()
    {
        if (itemName)
        {
            itemName.text = current != null ? current.Asset.Name : "";
        }
    }
}
