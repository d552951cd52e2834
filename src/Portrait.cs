/*
 * Shows a character, or the parts of an entity implementing IPortrait; any other entity changes
 * nothing.
 */
using UnityEngine;

public class Portrait : CharacterSpriteDisplay {
    public void SetEntity(IEntity entity) {
        if (entity is Character) {
            SetCharacter(entity as Character);
        }
        else if (entity is IPortrait) {
            updateDisplay((entity as IPortrait).Parts);
        }
    }
}
