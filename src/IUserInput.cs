/// <summary>
/// Polls user input for battle and for world movement through two separate calls.
/// </summary>
public interface IUserInput
{
    void GetBattleInput();

    void GetWorldMoveInput();
}
