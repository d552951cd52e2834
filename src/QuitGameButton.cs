using GameEvents;
using UnityEngine;

public class QuitGameButton : ButtonUI {
    protected override void onClick() {
        Events.instance.Raise(new OpenConfirmEvent {
            Message = "Are you sure you want to quit and return to the title screen?",
            OKButton = "Quit",
            Action = (bool obj)=>{
                // Leaves the game only after the player confirms.
                if(obj) {
                    Events.instance.Raise(new QuitEvent());
                }
            }
        });
    }
}
