/*
 * Context panel bound to an entity that can be shown, hidden, and can select entities or
 * locations.
 */
using UnityEngine;

public interface IContextUI
{
    void SetEntity(IEntity entity);
    void Show();
    void Hide();

    void Select(IEntity entity);
    void Select(Vector3 location);
}
