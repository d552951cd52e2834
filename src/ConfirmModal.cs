using System;
using GameEvents;
using TMPro;
using UnityEngine;

/// <summary>
/// Answers OpenConfirmEvent: shows the message with OK and cancel buttons, labelled by the event or
/// else by the prefab, and calls the event's Action with true for OK and false for cancel. The
/// optional close button, and the cancel input when it is shown, close without an answer. Also
/// answers OpenAlertEvent: the message with the OK button alone; OK or the cancel input closes it
/// and calls the event's Action.
/// </summary>
public class ConfirmModal : Modal
{
    public static bool IsOpen { get; private set; }

    [SerializeField]
    private TextMeshProUGUI message;

    [SerializeField]
    private ButtonUI okButton;

    [SerializeField]
    private ButtonUI cancelButton;

    [SerializeField]
    private ButtonUI closeButton;

    private TextMeshProUGUI okLabel;
    private TextMeshProUGUI cancelLabel;
    private string okDefault;
    private string cancelDefault;
    private bool showClose;
    private Action<bool> action;

    protected override void Awake()
    {
        addToInputStack = true;
        base.Awake();

        if (okButton)
        {
            okButton.OnClick = () => answer(true);
            okLabel = okButton.GetComponentInChildren<TextMeshProUGUI>(true);
            okDefault = okLabel ? okLabel.text : null;
        }

        if (cancelButton)
        {
            cancelButton.OnClick = () => answer(false);
            cancelLabel = cancelButton.GetComponentInChildren<TextMeshProUGUI>(true);
            cancelDefault = cancelLabel ? cancelLabel.text : null;
        }

        if (closeButton)
        {
            closeButton.OnClick = close;
        }

        if (panel)
        {
            panel.OnCancelEvent += onCancel;
        }
    }

    protected override void OnEnable()
    {
        Events.instance.AddListener<OpenConfirmEvent>(onOpenConfirm);
        Events.instance.AddListener<OpenAlertEvent>(onOpenAlert);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        Events.instance.RemoveListener<OpenConfirmEvent>(onOpenConfirm);
        Events.instance.RemoveListener<OpenAlertEvent>(onOpenAlert);
        base.OnDisable();
    }

    private void onOpenConfirm(OpenConfirmEvent e)
    {
        action = e.Action;
        showClose = e.ShowClose;

        if (message)
        {
            message.text = e.Message;
        }
        if (okLabel)
        {
            okLabel.text = string.IsNullOrEmpty(e.OKButton) ? okDefault : e.OKButton;
        }
        if (cancelLabel)
        {
            cancelLabel.text = string.IsNullOrEmpty(e.CancelButton) ? cancelDefault : e.CancelButton;
        }
        if (closeButton)
        {
            closeButton.gameObject.SetActive(showClose);
        }
        if (cancelButton)
        {
            cancelButton.gameObject.SetActive(true);
        }

        modalVisible = true;
        IsOpen = true;

        if (panel)
        {
            InputConsolidated.AddPanel(panel);
            if (okButton)
            {
                panel.defaultSelect = okButton.gameObject;
            }
            panel.Select();
        }
    }

    private void onOpenAlert(OpenAlertEvent e)
    {
        onOpenConfirm(new OpenConfirmEvent
        {
            Message = e.Message,
            Action = (bool ok) =>
            {
                if (e.Action != null)
                {
                    e.Action();
                }
            }
        });
        if (cancelButton)
        {
            cancelButton.gameObject.SetActive(false);
        }
    }

    private void onCancel(UIPanel p)
    {
        if (showClose)
        {
            close();
        }
        else
        {
            answer(false);
        }
    }

    /// <summary>
    /// The modal closes before the answer runs, so the answer may open another confirmation.
    /// </summary>
    private void answer(bool ok)
    {
        Action<bool> answered = action;
        close();
        if (answered != null)
        {
            answered(ok);
        }
    }

    private void close()
    {
        action = null;
        modalVisible = false;
        IsOpen = false;

        if (panel)
        {
            InputConsolidated.RemovePanel(panel);
        }
    }
}
