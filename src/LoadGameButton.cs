/*
 * Opens the saved games screen of the main menu.
 */
using GameEvents;

public class LoadGameButton : ButtonUI {
    protected override void onClick() {
        Events.instance.Raise(new ShowMenuEvent {
            Screen = MainMenu.Screen.Saves
        });
    }
}
