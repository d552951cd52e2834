/*
 * A node on the screen map, with its name, its connections given as strings, a screen position, a
 * grid location and an objective. CompleteNode and the read-only Completed flag track whether it
 * is finished, and Direction and Object are the only settable members.
 */
using UnityEngine;

//*************************************************************************
///// <summary>
///// Representation of the a Node on a Map
///// </summary>
//*************************************************************************
public interface IScreenNode
{
    string NodeName { get; }

    string[] NodeConnections { get; }

    Vector2 Position { get; }

    Vector2 GridLocation { get; }

    Vector2 Direction { get; set; }

    bool Completed { get; }

    Objective Objective { get; }

    GameObject Object { get; set; }

    void CompleteNode();
}
