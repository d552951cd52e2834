using System.Collections.Generic;
using GameEvents;
using TMPro;
using UnityEngine;

/// <summary>
/// The tutorial hint box, kept for the whole run beside the game manager. ShowTutorialBoxEvent
/// opens the hint of its key (TutorialBox) once: a key already shown, or one no hint has, is
/// ignored; a hint asked for while another is open waits for it to close. IsTutorialLoading is
/// true while a hint is on screen.
/// </summary>
public class TutorialManager : Modal
{
    private static TutorialManager instance;

    private static readonly HashSet<string> shown = new HashSet<string>();

    public static bool IsTutorialLoading { get; private set; }

    [SerializeField]
    private TextMeshProUGUI titleDisplay;

    [SerializeField]
    private TextMeshProUGUI textDisplay;

    [SerializeField]
    private ButtonUI closeButton;

    private readonly Queue<TutorialBox> waiting = new Queue<TutorialBox>();

    protected override void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        base.Awake();
        if (closeButton)
        {
            closeButton.OnClick = close;
        }
        modalVisible = false;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Events.instance.AddListener<ShowTutorialBoxEvent>(onShowTutorialBox);
    }

    protected override void OnDisable()
    {
        Events.instance.RemoveListener<ShowTutorialBoxEvent>(onShowTutorialBox);
        base.OnDisable();
    }

    private void onShowTutorialBox(ShowTutorialBoxEvent e)
    {
        if (string.IsNullOrEmpty(e.Key) || shown.Contains(e.Key))
        {
            return;
        }
        TutorialBox box = TutorialBox.Get(e.Key);
        if (box == null)
        {
            Debug.LogWarningFormat("no tutorial hint {0}", e.Key);
            return;
        }
        shown.Add(e.Key);
        if (modalVisible)
        {
            waiting.Enqueue(box);
        }
        else
        {
            show(box);
        }
    }

    private void show(TutorialBox box)
    {
        if (titleDisplay)
        {
            titleDisplay.text = box.Title;
        }
        if (textDisplay)
        {
            textDisplay.text = box.Text;
        }
        modalVisible = true;
        IsTutorialLoading = true;
        Debug.LogFormat("tutorial hint {0}", box.ID);
    }

    private void close()
    {
        if (waiting.Count > 0)
        {
            show(waiting.Dequeue());
            return;
        }
        modalVisible = false;
        IsTutorialLoading = false;
    }
}
