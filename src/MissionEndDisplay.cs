/*
 * Shows the controls for leaving a mission, reading evac, abort and leave availability from the
 * scene's MissionManager. A general button appears when any exit is possible, and separate
 * displays and buttons appear for each exit. Every button runs the same onClick, which takes the
 * first available exit in the order evac, abort, leave, and then hides the menu. Visibility is
 * refreshed on enable, turn start, mission step start, death and input switches. Controller input
 * hides the separate exit buttons.
 */
using UnityEngine;
using GameEvents;

public class MissionEndDisplay : MonoBehaviour
{
    [SerializeField]
    private ButtonUI button = null;

    [SerializeField]
    private GameObject evacDisplay = null;

    [SerializeField]
    private ButtonUI evacButton = null;

    [SerializeField]
    private GameObject abortDisplay = null;

    [SerializeField]
    private ButtonUI abortButton = null;

    [SerializeField]
    private GameObject leaveDisplay = null;

    [SerializeField]
    private ButtonUI leaveButton = null;

    /// <summary>
    /// Found lazily with FindObjectOfType and cached. While no MissionManager exists, the scene is
    /// searched again on each read.
    /// </summary>
    private MissionManager _mgr;

    private MissionManager mgr
    {
        get
        {
            if (_mgr == null)
            {
                _mgr = FindObjectOfType<MissionManager>();
            }
            return _mgr;
        }
    }

    private bool canEvac
    {
        get
        {
            // With no manager, every exit reads as unavailable.
            return mgr && mgr.CanEvac;
        }
    }

    private bool canAbort
    {
        get
        {
            return mgr && mgr.CanAbort;
        }
    }

    private bool canLeave
    {
        get
        {
            return mgr && mgr.CanLeave;
        }
    }

    private void Awake()
    {
        if (button)
        {
            // All four buttons share onClick, so the exit taken depends only on availability. For
            // example, with abort and leave both possible, clicking the leave button aborts.
            button.OnClick = onClick;
        }

        if (evacButton)
        {
            evacButton.OnClick = onClick;
        }

        if (abortButton)
        {
            abortButton.OnClick = onClick;
        }

        if (leaveButton)
        {
            leaveButton.OnClick = onClick;
        }

        if (button)
        {
            // The general button starts hidden until displayEvacButtons finds an exit.
            button.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        displayEvacButtons();

        Events.instance.AddListener<StartTurnEvent>(onStartTurn);
        Events.instance.AddListener<DeathEvent>(onDeath);
        Events.instance.AddListener<MissionStepStartEvent>(onMissionStepStart);
        Events.instance.AddListener<SwitchInputEvent>(onSwitchInput);
        Events.instance.AddListener<SwitchControllerEvent>(onSwitchController);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<StartTurnEvent>(onStartTurn);
        Events.instance.RemoveListener<DeathEvent>(onDeath);
        Events.instance.RemoveListener<MissionStepStartEvent>(onMissionStepStart);
        Events.instance.RemoveListener<SwitchInputEvent>(onSwitchInput);
        Events.instance.RemoveListener<SwitchControllerEvent>(onSwitchController);
    }

    private void onClick()
    {
        // Read before the action: an exit taken ends the mission and with it every exit.
        bool canExit = canEvac || canAbort || canLeave;

        if (canEvac)
        {
            mgr.Evac();
        }
        else if (canAbort)
        {
            mgr.Abort();
        }
        else if (canLeave)
        {
            mgr.Leave();
        }

        // The menu hides when an exit was available.
        if (canExit)
        {
            Events.instance.Raise(new HideMenuEvent());
        }
    }

    private void displayEvacButtons()
    {
        if (button)
        {
            // The general button shows when at least one exit is possible.
            button.gameObject.SetActive(canEvac || canAbort || canLeave);
        }

        if (evacDisplay)
        {
            evacDisplay.SetActive(canEvac);
        }

        if (abortDisplay)
        {
            abortDisplay.SetActive(canAbort);
        }

        if (leaveDisplay)
        {
            leaveDisplay.SetActive(canLeave);
        }

        if (evacButton)
        {
            evacButton.gameObject.SetActive(canEvac);
        }

        if (abortButton)
        {
            abortButton.gameObject.SetActive(canAbort);
        }

        if (leaveButton)
        {
            leaveButton.gameObject.SetActive(canLeave);
        }
    }

    /// <summary>
    /// Hides only the separate exit buttons; the general button and the displays keep their current
    /// state.
    /// </summary>
    private void hideEvacButtons()
    {
        if (evacButton)
        {
            evacButton.gameObject.SetActive(false);
        }

        if (abortButton)
        {
            abortButton.gameObject.SetActive(false);
        }

        if (leaveButton)
        {
            leaveButton.gameObject.SetActive(false);
        }
    }

    private void onMissionStepStart(MissionStepStartEvent e)
    {
        displayEvacButtons();
    }

    private void onStartTurn(StartTurnEvent e)
    {
        displayEvacButtons();
    }

    private void onDeath(DeathEvent e)
    {
        // Visibility is refreshed first, since a death can change which exits are open, and
        // canAbort is read again below.
        displayEvacButtons();

        // A player death in Easy mode, during a non-tutorial mission with an encounter outcome,
        // shows the revive tip. The abort tip below has its own test, so a single death can raise
        // both tips.
        if (e.Character.IsPlayerCharacter &&
            GameState.GameMode == GameMode.Easy &&
            GameState.CurrentMission != null &&
            GameState.CurrentMission.EncounterOutcome != null &&
            !GameState.CurrentMission.IsTutorial)
        {
            Events.instance.Raise(new ShowTutorialBoxEvent()
            {
                Key = "ReviveSub"
            });
        }
        if (e.Character.IsPlayerCharacter &&
            GameState.CurrentMission != null &&
            GameState.CurrentMission.EncounterOutcome != null &&
            !GameState.CurrentMission.IsTutorial &&
            canAbort)
        {
            Events.instance.Raise(new ShowTutorialBoxEvent()
            {
                Key = "AbortMission"
            });
        }
    }

    private void onSwitchInput(SwitchInputEvent e)
    {
        // Controller input hides the separate exit buttons, and any other input type redraws every
        // exit control.
        if (e.InputType == InputConsolidated.InputType.Controller)
        {
            hideEvacButtons();
        }
        else
        {
            displayEvacButtons();
        }
    }

    private void onSwitchController(SwitchControllerEvent e)
    {
        if (e.InputType == InputConsolidated.InputType.Controller)
        {
            hideEvacButtons();
        }
        else
        {
            displayEvacButtons();
        }
    }

    /// <summary>
    /// Returns the general button if it is assigned, otherwise the abort button, otherwise null.
    /// </summary>
    private GameObject getAbortHelpButton()
    {
        if (button)
        {
            return button.gameObject;
        }
        else if (abortButton)
        {
            return abortButton.gameObject;
        }

        return null;
    }
}
