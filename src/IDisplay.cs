using UnityEngine;

/// <summary>
/// Display text, icons and a colour for UI presentation.
/// </summary>
public interface IDisplay
{
    string NameDisplay { get; }
    string DescriptionDisplay { get; }
    string HelpDisplay { get; }
    Sprite IconDisplay { get; }
    Sprite IconLargeDisplay { get; }
    Color ColorDisplay { get; }  // different icons are going to need different colors, there's no way around this.
}
