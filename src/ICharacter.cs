/// <summary>
/// Lets an implementer receive the Character whose details it should use.
/// </summary>
public interface ICharacter
{
    void SetCharacter(Character details);
}
