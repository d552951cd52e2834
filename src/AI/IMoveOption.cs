/*
 * A candidate move for a Character, produced through the ComputeMove enumerator and exposed as
 * Move.
 */
namespace AI
{
    public interface IMoveOption
    {
        System.Collections.IEnumerator ComputeMove();

        Move Move { get; }

        Character Character { get; }
    }
}
