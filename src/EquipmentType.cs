using UnityEngine;

/// <summary>
/// Right and Left are the hand slots.
/// </summary>
public enum EquipmentType
{
	None,
	Underneath,
	Body,
	Hair,
	Extra,
    Feature,    
	Weapon,
    Armor,
    Item,
    Head,
    Right, // right hand,  actually used at the moment. 
    Left, // left hand, not in uSpe at the moment.
    Usable,
    Class,
    Floor
}
