/*
 * Shows help text on hover and opens the credits when clicked.
 */
using GameEvents;

public class OpenCreditsButton : ButtonUI {
    protected override void onShowHelp() {
        Events.instance.Raise(new ShowHelpEvent{
            Title = "Credits",
            Text = "See the project developers and contributors",
            GO = buttonObject
        });
    }

    protected override void onClick() {
        Events.instance.Raise(new ShowCreditsEvent());
    }
}
