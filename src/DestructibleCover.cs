/// <summary>
/// Cover that takes damage. Phase tells the debris which particles to show for a hit.
/// </summary>
public class DestructibleCover
{
    public enum Phase
    {
        Hit,
        Milestone,
        Destroyed
    }
}
