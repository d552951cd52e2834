/*
 * Puts a character into a sacrifice pose right after it starts. It hides any blobShadow child,
 * then after 0.1 s raises an event to remove the character's first weapon, sets the Sacrifice
 * animation flag and rotates the object about the forward axis.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class CharacterSacrifice : MonoBehaviour, ICharacter
{
    bool sacrifice
    {
        set{ anim.SetBool("Sacrifice", value);}
    }

    ICharacterAnimation anim;
    Character character;

    void Awake()
    {
        anim = GetComponent<ICharacterAnimation>();
    }

    void Start()
    {
        var shadow = Utils.FindTransform(transform, "blobShadow");
        if (shadow != null)
        {
            shadow.gameObject.SetActive(false);
        }

        StartCoroutine(setSacrifice());
    }

    IEnumerator setSacrifice()
    {
        yield return new WaitForSeconds(0.1f);
        // FirstOrDefault yields null when the inventory has no weapon, and the event then carries
        // null; the character must already be set at this point.
        GameEvents.Events.instance.Raise(new GameEvents.RemoveEquipmentEvent() { Character = character, ToRemove = character.Inventory.Where(e => e.Type == EquipmentType.Weapon).FirstOrDefault()});
        sacrifice = true;
        transform.RotateAround(Vector3.forward, 77);
    }

	public void SetCharacter(Character details)
    {
        this.character = details;
    }
}
