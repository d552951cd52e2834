/*
 * Quit-to-desktop button: hovering shows help text, and a click opens a confirmation whose
 * positive answer raises the exit event.
 */
using System;
using GameEvents;

public class ExitGameButton : ButtonUI {
    protected override void Awake() {
        base.Awake();
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    protected override void onShowHelp() {
        Events.instance.Raise(new ShowHelpEvent{
            Title = "Quit",
            Text = "Go back to your desktop",
            GO = buttonObject
        });
    }

    protected override void onClick() {
        Events.instance.Raise(new OpenConfirmEvent{
            Message = "Are you sure you want to exit to your desktop?",
            OKButton = "Exit",
            Action = (bool confirmed)=>{
                if(confirmed) {
                    Events.instance.Raise(new ExitEvent());
                }
            }
        });
    }
}
