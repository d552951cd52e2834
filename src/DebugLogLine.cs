/*
 * One row of the debug log: it shows a message coloured by log type and, while hovered, asks for
 * its stack trace to be shown, raising HideHelpEvent when the pointer leaves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class DebugLogLine : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    [SerializeField]
    TextMeshProUGUI value = null;

    static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>() {
        { LogType.Assert, Color.white },
        { LogType.Error, Color.red },
        { LogType.Exception, Color.red },
        { LogType.Log, Color.white },
        { LogType.Warning, Color.yellow }
    };

     string stackTrace;

    void Awake() {
        // Falls back to a text component on the same object when none is assigned.
        if (!value) {
            value = GetComponent<TextMeshProUGUI>();
        }
    }

    public void SetDebugLine(string message, string stackTrace, LogType type) {
        value.text = message;
        if (logTypeColors.ContainsKey(type)) {
            value.color = logTypeColors[type];
        }
        this.stackTrace = stackTrace;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Lines with no stack trace raise nothing on hover.
        if (!string.IsNullOrEmpty(stackTrace)) {
            GameEvents.Events.instance.Raise(new GameEvents.ShowStackTraceEvent() { StackTrace = stackTrace,
                GO = gameObject
            });
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        GameEvents.Events.instance.Raise(new GameEvents.HideHelpEvent());
    }
}
