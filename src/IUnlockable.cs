/// <summary>
/// Reports through a read-only flag whether something is unlocked.
/// </summary>
public interface IUnlockable
{
    bool IsUnlocked { get; }
}
