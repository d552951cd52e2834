using GameEvents;

/// <summary>
/// One item in a character's equipment list: clicking an item the character wears takes it off
/// (RemoveEquipmentEvent), clicking another puts it on in its slot (ReplaceEquipmentEvent).
/// </summary>
public class EquipmentButton : ButtonUI, ICharacter
{
    private Character character;
    private IEquipment equipment;

    public void SetCharacter(Character details)
    {
        character = details;
    }

    public void SetEquipment(IEquipment item)
    {
        equipment = item;
    }

    protected override void onClick()
    {
        if (character == null || equipment == null)
        {
            return;
        }

        if (character.HasEquipment(equipment))
        {
            Events.instance.Raise(new RemoveEquipmentEvent { Character = character, ToRemove = equipment });
        }
        else
        {
            Events.instance.Raise(new ReplaceEquipmentEvent { Character = character, ToAdd = equipment });
        }

        base.onClick();
    }
}
