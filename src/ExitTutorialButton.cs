/*
 * Button that ends the tutorial after confirmation, shown only while a tutorial mission has its
 * dialog open.
 */
using GameEvents;

public class ExitTutorialButton : ButtonUI {
    protected override void OnEnable() {
        // Deactivates when the current mission is not a tutorial or no dialog is open;
        // base.OnEnable still runs afterwards.
        if(!GameState.CurrentMission.IsTutorial || !DialogDisplayUI.Open) {
            gameObject.SetActive(false);
        }
        base.OnEnable();
    }

    protected override void onClick() {
        Events.instance.Raise(new OpenConfirmEvent{
            Message = "Are you sure you want to end the tutorial?",
            OKButton = "End",
            CancelButton = "Continue",
            Action = (bool confirmed)=>{
                if(confirmed) {
                    Events.instance.Raise(new EndDialogEvent());
                }
            }
        });
    }
}
