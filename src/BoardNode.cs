using UnityEngine;

/// <summary>
/// One cell of the battle board.
/// </summary>
public class BoardNode
{
    public Vector3 Position;

    public bool IsDoor;
}
