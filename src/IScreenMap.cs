/*
 * A screen-space map of nodes, with a fixed start node, the list of nodes, a settable current node
 * and the grid area they occupy.
 */
using System.Collections.Generic;
using UnityEngine;

//*************************************************************************
///// <summary>
///// The Screen Space Map
///// </summary>
//*************************************************************************
public interface IScreenMap
{
    IScreenNode StartNode { get; }

    List<IScreenNode> Nodes { get; }

    IScreenNode CurrentNode { get; set; }

    Vector2 GridArea { get; }
}
