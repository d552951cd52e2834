using GameEvents;

/// <summary>
/// A character to pick as the target (of the sub's revive): a click raises SelectItemTargetEvent.
/// Shows the character's name on its label.
/// </summary>
public class ItemTargetButton : ButtonUI, ICharacter
{
    private Character character;

    public void SetCharacter(Character character)
    {
        this.character = character;
        TMPro.TextMeshProUGUI label = GetComponentInChildren<TMPro.TextMeshProUGUI>(true);
        if (label != null)
        {
            label.text = character.Name;
        }
    }

    protected override void onClick()
    {
        if (character != null)
        {
            Events.instance.Raise(new SelectItemTargetEvent { Target = character });
        }
    }
}
