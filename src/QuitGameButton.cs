/*
 * Returns to the title screen by raising the quit event once the player confirms.
 */
using GameEvents;
using UnityEngine;

public class QuitGameButton : ButtonUI {
    protected override void onClick() {
        Events.instance.Raise(new OpenConfirmEvent {
            Message = "Are you sure you want to quit and return to the title screen?",
            OKButton = "Quit",
            Action = (bool confirmed)=>{
                if(confirmed) {
                    Events.instance.Raise(new QuitEvent());
                }
            }
        });
    }
}
