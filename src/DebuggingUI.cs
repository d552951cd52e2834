using GameEvents;
using TMPro;
using UnityEngine;

/// <summary>
/// Item grid for the debug log: each logged message becomes a DebugLogLine, the log object shows
/// while Settings.ShowDebugLog is on, and a hovered line's stack trace shows until help hides.
/// </summary>
public class DebuggingUI : ItemGrid {
    [SerializeField]
    GameObject debugLog = null;

    [SerializeField]
    TextMeshProUGUI stackTrace = null;

    void OnEnable() {
        Application.logMessageReceived += onLogMessage;
        Events.instance.AddListener<ShowDebugLogChangedEvent>(onShowDebugLogChanged);
        Events.instance.AddListener<ShowStackTraceEvent>(onShowStackTrace);
        Events.instance.AddListener<HideHelpEvent>(onHideHelp);
        onShowDebugLogChanged(null);
    }

    void OnDisable() {
        Application.logMessageReceived -= onLogMessage;
        Events.instance.RemoveListener<ShowDebugLogChangedEvent>(onShowDebugLogChanged);
        Events.instance.RemoveListener<ShowStackTraceEvent>(onShowStackTrace);
        Events.instance.RemoveListener<HideHelpEvent>(onHideHelp);
    }

    void onLogMessage(string message, string trace, LogType type) {
        addToGrid().GetComponent<DebugLogLine>().SetDebugLine(message, trace, type);
    }

    void onShowDebugLogChanged(ShowDebugLogChangedEvent e) {
        if (debugLog) {
            debugLog.SetActive(Settings.ShowDebugLog);
        }
    }

    void onShowStackTrace(ShowStackTraceEvent e) {
        if (stackTrace) {
            stackTrace.text = e.StackTrace;
            stackTrace.gameObject.SetActive(true);
        }
    }

    void onHideHelp(HideHelpEvent e) {
        if (stackTrace) {
            stackTrace.gameObject.SetActive(false);
        }
    }
}
