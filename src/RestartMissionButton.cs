/*
 * Lets the player restart the current mission after confirmation, when retries are allowed.
 */
using GameEvents;
using UnityEngine;

public class RestartMissionButton : ButtonUI {

    protected override void Awake() {
        // Without retries the button deactivates and base.Awake is skipped.
        if(!Balancing.CanRetryMission) {
            gameObject.SetActive(false);
            return;
        }
        base.Awake();
    }

    protected override void onClick() {
        // Rechecks the rule and needs a current mission before asking.
        if(Balancing.CanRetryMission && GameState.CurrentMission != null) {
            Events.instance.Raise(new OpenConfirmEvent {
                Message = "Are you sure you want to restart the mission? All progress will be lost.",
                OKButton = "Restart",
                Action = (bool confirmed)=>{
                    if(confirmed) {
                        // Shows the loading screen first, then asks for a retry of the mission
                        // current at the moment of confirmation.
                        Events.instance.Raise(new ShowLoadingEvent());
                        Events.instance.Raise(new RetryMissionEvent{
                            Mission = GameState.CurrentMission
                        });
                    }
                }
            });
        }
    }
}
