using GameEvents;
using UnityEngine;

/// <summary>
/// A tab of the character screens: opens its sub-screen for the character shown.
/// </summary>
public class CharacterScreenButton : ButtonUI
{
    [SerializeField] private CharacterScreensManager.Screen screen;

    protected override void onClick()
    {
        Events.instance.Raise(new ShowScreenEvent<CharacterScreensManager.Screen> { Screen = screen });
        base.onClick();
    }
}
