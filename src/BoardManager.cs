using System;
using UnityEngine;

/// <summary>
/// The battle board: the grid of cells the arena is made of, and line of sight between them.
/// </summary>
public class BoardManager : MonoBehaviour
{
    public static BoardManager instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The cell containing the world position.
    /// </summary>
    public BoardNode GetNormalizedNode(Vector3 position)
    {
        throw new NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
    }

    public bool HasLineOfSight(BoardNode from, BoardNode to)
    {
        throw new NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
    }
}
