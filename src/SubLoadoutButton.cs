using GameEvents;

/// <summary>
/// The sub slot of an objective's loadout: opens the list of subs to choose from.
/// </summary>
public class SubLoadoutButton : ButtonUI
{
    protected override void onClick()
    {
        Events.instance.Raise(new ShowScreenEvent<ObjectiveLoadoutPanel.Screen>
        {
            Screen = ObjectiveLoadoutPanel.Screen.Subs
        });
    }
}
