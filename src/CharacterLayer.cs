using UnityEngine;

/// <summary>
/// One equipment layer of a character in the arena, made by CharacterLayers from its animator
/// prefab for each worn part: its Animator takes the character's animation parameters (which
/// CharacterLayers sets on every layer), and its SpriteRenderer shows the part's first sprite.
/// </summary>
public class CharacterLayer : MonoBehaviour, ICharacter
{
    private SpriteRenderer sr;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// The layer draws its part alone; the character's other parts are the other layers.
    /// </summary>
    public void SetCharacter(Character details)
    {
    }

    /// <summary>
    /// The layer is named after the equipment type it shows.
    /// </summary>
    public void SetType(EquipmentType type)
    {
        name = type.ToString();
    }

    /// <summary>
    /// A part without sprites leaves the layer blank.
    /// </summary>
    public void SetItem(IEquipment item)
    {
        sr.sprite = item.Sprites.Length > 0 ? item.Sprites[0] : null;
    }
}
