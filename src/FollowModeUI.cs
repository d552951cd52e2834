/*
 * Builds a per-character follow settings form. The leader and trailer toggles assign the shown
 * character to the global FollowLeader and FollowTrailer, while the on and offensive toggles set
 * the global follow flags. Every change raises FollowModeUpdatedEvent, and each open form, this
 * one included, answers it by redrawing from GameState in updateFormState. One character cannot
 * hold both roles: checking one role unchecks the other toggle, whose own handler then clears that
 * role. Help text follows TriggerHelpEvent for the hovered toggle, and is hidden on HideHelpEvent
 * and when the form is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using GameEvents;

public class FollowModeUI : MonoBehaviour
{
    [SerializeField]
    private Toggle followLeaderToggle = null;

    [SerializeField]
    private Toggle followTrailerToggle = null;

    [SerializeField]
    private Toggle followOnToggle = null;

    [SerializeField]
    private Toggle followOffensiveToggle = null;

    [SerializeField]
    private GameObject helpBox = null;

    [SerializeField]
    private GameObject leaderHelp = null;

    [SerializeField]
    private GameObject trailerHelp = null;

    [SerializeField]
    private GameObject followHelp = null;

    [SerializeField]
    private GameObject offensiveHelp = null;

    private Character character;

    private bool isEnabled;

	/// <summary>
	/// Reads and writes GameState directly, so assigning point changes the leader for every form
	/// and listener.
	/// </summary>
	private Character point
	{
		get
		{
			return GameState.FollowLeader;
		}
		set
		{
			GameState.FollowLeader = value;
		}
	}

	private Character trailer
	{
		get
		{
			return GameState.FollowTrailer;
		}
		set
		{
			GameState.FollowTrailer = value;
		}
	}

	private void Awake()
    {
        if (followLeaderToggle)
        {
            followLeaderToggle.onValueChanged.AddListener(onLeaderToggled);
        }

        if (followTrailerToggle)
        {
            followTrailerToggle.onValueChanged.AddListener(onTrailerToggled);
        }

        if (followOnToggle)
        {
            followOnToggle.onValueChanged.AddListener(onOnToggled);
        }

        if (followOffensiveToggle)
        {
            followOffensiveToggle.onValueChanged.AddListener(onOffensiveToggled);
        }
    }

    private void OnEnable()
    {
        // The form is drawn from the current state before the listeners are added.
        updateFormState();
        Events.instance.AddListener<FollowModeUpdatedEvent>(onFollowModeUpdated);
        Events.instance.AddListener<TriggerHelpEvent>(onTriggerHelp);
        Events.instance.AddListener<HideHelpEvent>(onHideHelp);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<FollowModeUpdatedEvent>(onFollowModeUpdated);
        Events.instance.RemoveListener<TriggerHelpEvent>(onTriggerHelp);
        Events.instance.RemoveListener<HideHelpEvent>(onHideHelp);
        // Called with no argument, so every help object and the help box are hidden when the form
        // goes away.
        showHelp();
    }

    private void onTriggerHelp(TriggerHelpEvent e)
    {
        GameObject activeHelp = null;
        // IsChildOf is true when the toggle is the hovered object itself or sits below it. The
        // checks run in order leader, trailer, on, offensive and the first match wins. With no
        // match, activeHelp stays null and all help is hidden.
        if (followLeaderToggle && followLeaderToggle.transform.IsChildOf(e.HoverObject.transform))
        {
            activeHelp = leaderHelp;
        }
        else if (followTrailerToggle && followTrailerToggle.transform.IsChildOf(e.HoverObject.transform))
        {
            activeHelp = trailerHelp;
        }
        else if (followOnToggle && followOnToggle.transform.IsChildOf(e.HoverObject.transform))
        {
            activeHelp = followHelp;
        }
        else if (followOffensiveToggle && followOffensiveToggle.transform.IsChildOf(e.HoverObject.transform))
        {
            activeHelp = offensiveHelp;
        }
        showHelp(activeHelp);
    }

    private void onHideHelp(HideHelpEvent e)
    {
        showHelp();
    }

    /// <summary>
    /// Shows only activeHelp among the help objects and shows the box only if activeHelp is one of
    /// them; null hides everything.
    /// </summary>
    private void showHelp(GameObject activeHelp = null)
    {
        // Becomes true only when activeHelp equals one of the assigned help objects. For example,
        // passing followHelp while it is assigned turns the box on, and passing null leaves it
        // off.
        bool visible = false;
        if (leaderHelp)
        {
            if (!visible && activeHelp == leaderHelp)
            {
                visible = true;
            }
            leaderHelp.SetActive(activeHelp == leaderHelp);
        }

        if (trailerHelp)
        {
            if (!visible && activeHelp == trailerHelp)
            {
                visible = true;
            }

            trailerHelp.SetActive(activeHelp == trailerHelp);
        }

        if (followHelp)
        {
            if (!visible && activeHelp == followHelp)
            {
                visible = true;
            }

            followHelp.SetActive(activeHelp == followHelp);
        }
        
        if (offensiveHelp)
        {
            if (!visible && activeHelp == offensiveHelp)
            {
                visible = true;
            }

            offensiveHelp.SetActive(activeHelp == offensiveHelp);
        }

        if (helpBox)
        {
            helpBox.SetActive(visible);
        }
    }

    private void onFollowModeUpdated(FollowModeUpdatedEvent e)
    {
        updateFormState();
    }

    public void SetCharacter(Character character)
    {
        this.character = character;
        updateFormState();
    }

    private void onLeaderToggled(bool value)
    {
        // Changes for an absent or dead character are ignored, and no event is raised.
        if (character == null || character.Dead)
        {
            return;
        }
        
        if (value)
        {
            bool isNewLeader = point != character;
            point = character;
            // The character was the trailer, so that toggle is unchecked. Its onValueChanged runs
            // onTrailerToggled(false), which sets trailer to null because trailer still equals
            // character.
            if (trailer == character)
            {
                followTrailerToggle.isOn = false;
            }

            // Picking a new leader switches follow mode on (the same leader set again, as
            // updateFormState does, leaves it as it is); dropping the current leader switches it
            // off.
            if (isNewLeader)
            {
                followOnToggle.isOn = true;
            }
        }
        else if (point == character)
        {
            point = null;
            followOnToggle.isOn = false;
        }
        Events.instance.Raise(new FollowModeUpdatedEvent());
    }

    private void onTrailerToggled(bool value)
    {
        if (character == null || character.Dead)
        {
            return;
        }

        if (value)
        {
            // Unlike the leader, picking a trailer leaves follow mode as it is.
            trailer = character;
            if (point == character)
            {
                // Unchecking the leader toggle runs onLeaderToggled(false). Because point equals
                // character, that sets point to null and unchecks followOnToggle, which sets
                // FollowModeEnabled to false.
                followLeaderToggle.isOn = false;
            }
        }
        else if (trailer == character)
        {
            trailer = null;
        }
        Events.instance.Raise(new FollowModeUpdatedEvent());
    }

    private void onOnToggled(bool value)
    {
        // This is a global flag, so it affects every character and not just the one shown.
        GameState.FollowModeEnabled = value;
        Events.instance.Raise(new FollowModeUpdatedEvent());
    }

    private void onOffensiveToggled(bool value)
    {
        GameState.FollowModeOffensive = value;
        Events.instance.Raise(new FollowModeUpdatedEvent());
    }

    private void updateFormState()
    {
        // A null character counts as dead, which disables the role toggles.
        bool died = character == null || character.Dead;

        // Setting isOn fires onValueChanged when the value changes, so these writes can run the
        // toggle handlers. The handlers write back the same global values and raise
        // FollowModeUpdatedEvent again.
        if (followOnToggle)
        {
            followOnToggle.isOn = GameState.FollowModeEnabled;
        }

        if (followOffensiveToggle)
        {
            followOffensiveToggle.isOn = GameState.FollowModeOffensive;
        }

        if (followLeaderToggle)
        {
            followLeaderToggle.enabled = !died;
            // The toggle is checked only when this character is the current leader.
            followLeaderToggle.isOn = character == GameState.FollowLeader;
        }

        if (followTrailerToggle)
        {
            followTrailerToggle.enabled = !died;
            followTrailerToggle.isOn = character == GameState.FollowTrailer;
        }
    }
}
