/*
 * Button that raises the scoreboard event when clicked, but deactivates itself whenever it is
 * enabled.
 */
using GameEvents;

public class OpenScoreboardButton : ButtonUI {

    protected override void OnEnable() {
        // Deactivated both before and after base.OnEnable, so the button ends every enable hidden.
        gameObject.SetActive(false); // disable for now
        base.OnEnable();
        gameObject.SetActive(false); // disable for now
    }

    protected override void onClick() {
        Events.instance.Raise(new ShowScoreboardEvent());
    }
}
