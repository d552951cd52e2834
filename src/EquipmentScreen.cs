using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The base's equipment screen (PanelScreenManager's Equipment, behind the database button): the
/// squad, each member opening the character screens to change its equipment, and the equipment the
/// base holds.
/// </summary>
public class EquipmentScreen : MonoBehaviour
{
    [SerializeField] private CharacterGrid team;
    [SerializeField] private DisplayItemGrid equipment;

    /// <summary>
    /// Sent by PanelScreenManager each time the screen opens.
    /// </summary>
    public void Startup()
    {
        if (team)
        {
            team.SetCharacters(GameState.Team ?? new List<Character>());
        }

        if (equipment && GameState.BaseInventory != null)
        {
            equipment.SetDisplayItems(GameState.BaseInventory.Equipment.OfType<IDisplay>());
        }
    }
}
