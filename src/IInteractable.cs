using UnityEngine;

//*************************************************************************
///// <summary>
///// Interface for interactable component
///// </summary>
//*************************************************************************
public interface IInteractable
{
    /// <summary>
    /// Interact with this component
    /// </summary>
    void Interact(Transform child = null);

    /// <summary>
    /// Returns whether this object can auto interact
    /// </summary>
    bool CanAutoInteract(Character actor);

    /// <summary>
    /// Returns whether this object can be interacted with
    /// </summary>
    bool CanInteract { get; }
}
