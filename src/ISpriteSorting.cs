/*
 * Lets an object apply its own sprite sorting order when asked.
 */
using UnityEngine;

public interface ISpriteSorting
{
    void SetSortingOrder();
}
