using Dialog;
using GameEvents;
using TMPro;
using UnityEngine;

/// <summary>
/// Dialog window: shows a speaker's dialog tree line by line with the options of each line, and
/// passes the player's choice back to the tree. Open tells the rest of the game (input, battle
/// queue, tutorial exit button) whether a dialog is on screen; the window is the modal object, and
/// EndDialogEvent closes it. A line's tags to clear and to add now are applied when it shows, its
/// tags to add when the player leaves it; an option's tags when it is chosen. While open, the
/// game sees a cinematic dialog (CinematicDialogStart/EndEvent) and, in a tutorial mission, the
/// tutorial (ShowTutorialEvent, HideTutorialEvent).
/// </summary>
public class DialogDisplayUI : Modal
{
    public static bool Open { get; private set; }

    private static DialogDisplayUI instance;

    [SerializeField]
    private TextMeshProUGUI speakerDisplay;

    [SerializeField]
    private TextMeshProUGUI lineDisplay;

    /// <summary>
    /// One button per option a line can offer; the ones a line does not use are hidden.
    /// </summary>
    [SerializeField]
    private ButtonUI[] optionButtons;

    private DialogTree tree;

    private DialogLine line;

    /// <summary>
    /// Opens the window on the speaker's dialog at the branch (the first available branch when
    /// none is given). False when there is no window in the scene or the speaker has no dialog.
    /// </summary>
    public static bool Show(IEntity speaker, string id = null)
    {
        if (instance == null || speaker == null || speaker.Dialog == null)
        {
            return false;
        }
        instance.open(speaker, id);
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Events.instance.AddListener<EndDialogEvent>(onEndDialog);
    }

    protected override void OnDisable()
    {
        Events.instance.RemoveListener<EndDialogEvent>(onEndDialog);
        base.OnDisable();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            Open = false;
        }
    }

    private void open(IEntity speaker, string id)
    {
        tree = speaker.Dialog;
        if (speakerDisplay)
        {
            speakerDisplay.text = speaker.Name;
        }

        bool wasOpen = Open;
        // Open is set first: what the window holds (the tutorial exit button) reads it as it wakes.
        Open = true;
        modalVisible = true;
        if (!wasOpen)
        {
            Events.instance.Raise(new CinematicDialogStartEvent());
            if (GameManager.IsTutorial)
            {
                Events.instance.Raise(new ShowTutorialEvent());
            }
        }
        show(tree.GetNextLine(id));
    }

    private void show(DialogLine next)
    {
        line = next;
        if (!string.IsNullOrEmpty(line.Clear))
        {
            GameState.instance.RemoveTag(line.Clear);
        }
        if (!string.IsNullOrEmpty(line.Addnow))
        {
            GameState.instance.AddTag(line.Addnow);
        }

        if (lineDisplay)
        {
            lineDisplay.text = line.Line;
        }
        DialogOption[] options = line.DisplayOptions ?? new DialogOption[0];
        for (int i = 0; i < optionButtons.Length; i++)
        {
            ButtonUI button = optionButtons[i];
            bool used = i < options.Length && options[i] != null;
            button.gameObject.SetActive(used);
            if (used)
            {
                DialogOption option = options[i];
                TextMeshProUGUI label = button.GetComponentInChildren<TextMeshProUGUI>(true);
                if (label)
                {
                    label.text = option.Text;
                }
                button.OnClick = () => choose(option);
            }
        }
        Debug.LogFormat("dialog: {0}", line.Line);
    }

    /// <summary>
    /// The option leaves the line: a close option closes the window, an option naming a branch
    /// goes to that branch's first line, any other goes on to the next line.
    /// </summary>
    private void choose(DialogOption option)
    {
        if (!string.IsNullOrEmpty(line.Add))
        {
            GameState.instance.AddTag(line.Add);
        }
        if (!string.IsNullOrEmpty(option.Clear))
        {
            GameState.instance.RemoveTag(option.Clear);
        }
        if (!string.IsNullOrEmpty(option.Add))
        {
            GameState.instance.AddTag(option.Add);
        }
        if (!string.IsNullOrEmpty(option.Addnow))
        {
            GameState.instance.AddTag(option.Addnow);
        }

        tree.ProcessOption(option);
        if (DialogUtils.ParseAction(option.Action) == DialogAction.Close)
        {
            close();
        }
        else
        {
            show(tree.GetNextLine(option.Id));
        }
    }

    private void onEndDialog(EndDialogEvent e)
    {
        if (Open)
        {
            // The dialog starts over at its first available branch next time.
            tree.ProcessOption(new DialogOption { Action = "close" });
            close();
        }
    }

    private void close()
    {
        modalVisible = false;
        Open = false;
        line = null;
        Events.instance.Raise(new CinematicDialogEndEvent());
        if (GameManager.IsTutorial)
        {
            Events.instance.Raise(new HideTutorialEvent());
        }
    }
}
