using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The equipment a character can change on the inventory screen: the items it wears that can be
/// taken off, then the items of the base and of the squad's objective under way that no one wears
/// and it can equip (Equipment.CanEquip). Each entry receives the character and its item.
/// </summary>
public class CharacterInventoryGrid : ItemGrid, ICharacter
{
    public void SetCharacter(Character character)
    {
        clearGrid(false);

        List<IEquipment> items = character.Inventory.Where(character.CanRemoveItem).ToList();

        if (GameState.BaseInventory != null)
        {
            IEnumerable<Character> wearers = GameState.BaseInventory.Team.Concat(GameState.Team ?? new List<Character>());
            IEnumerable<IEquipment> stock = GameState.CurrentObjective != null ? GameState.BaseInventory.Equipment.Concat(GameState.CurrentObjective.Inventory.Equipment) : GameState.BaseInventory.Equipment;
            items.AddRange(stock.Where(e => e != null && !wearers.Any(c => c.HasEquipment(e)) && e.CanEquip(character)));
        }

        foreach (IEquipment item in items)
        {
            GameObject entry = addToGrid();
            entry.SendMessage("SetCharacter", character);
            entry.SendMessage("SetEquipment", item);
        }

        if (empty)
        {
            empty.SetActive(items.Count == 0);
        }
    }
}
