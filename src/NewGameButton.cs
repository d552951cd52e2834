/*
 * Starts a new game, asking first when a save already exists and, when allowed, whether to play
 * the prologue. It also animates itself only while no save is present, checking at the end of the
 * frame after each enable and again on every scene start.
 */
using GameEvents;

public class NewGameButton : ButtonUI {
    protected override void onClick() {
        // A loadable first slot means a new game would overwrite it, so confirmation is asked
        // first.
        if(GameState.CanLoad(0)) {
            Events.instance.Raise(new OpenConfirmEvent{
                Message = "This will overwrite your previous save data. Are you sure?",
                OKButton = "New Game",
                Action = (bool confirmed)=>{
                    if(confirmed) {
                        startGame();
                    }
                }
            });
        } else {
            startGame();
        }
    }

    protected override void OnEnable() {
        Events.instance.AddListener<SceneStartEvent>(onSceneStart);
        base.OnEnable();
        // Waits until the end of the frame before reading the save state, then applies the same
        // check as a scene start.
        StartCoroutine(afterEnable());
    }

    protected override void OnDisable() {
        Events.instance.RemoveListener<SceneStartEvent>(onSceneStart);
        base.OnDisable();
    }

    private System.Collections.IEnumerator afterEnable() {
        yield return new UnityEngine.WaitForEndOfFrame();
        onSceneStart();
    }

    private void onSceneStart(SceneStartEvent e = null) {
        // Optional event argument lets the end-of-frame step call this without an event.
        Animated = !GameState.CanLoad(0); // if there are saved games, do not animate
    }

    private void startGame() {
        // When the tutorial can be skipped, the player chooses; otherwise the prologue always
        // runs.
        if(GameState.instance.CanSkipTutorial) {
            Events.instance.Raise(new OpenConfirmEvent{
                Message = "Would you like to play the Prologue?",
                OKButton = "Skip",
                CancelButton = "Prologue",
                Action = (bool skip)=>{
                    // The OK button means skip, so a true answer starts without the tutorial and
                    // the Prologue button starts with it.
                    startGame(!skip);
                },
                ShowClose = true
            });
        } else {
            startGame(true);
        }
    }

    private void startGame(bool tutorial) {
        Events.instance.Raise(new StartGameEvent{
            Type = GameManager.GameType.New,
            Tutorial = tutorial
        });
    }
}
