/*
 * Older item display contract, marked obsolete so that any use is flagged and points to IDisplay
 * instead.
 */
using UnityEngine;

[System.Obsolete("Use IDisplay instead")]
public interface IItem
{
    string ID { get; }

    string Name { get; }

    string Description { get; }

    Sprite Icon { get; }

    Color Color { get; }

    int Cooldown { get; }
}
