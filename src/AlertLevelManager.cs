/*
 * Polls BattleManager.AlertLevel once per second and, when it differs from the last recorded
 * level, raises an alert-change event followed by a map grid refresh. The static currentLevel is
 * updated only by this component's own listener for that event.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// The AlertLevelManager object watches for changes in the alert level and fires
/// events for it..
/// </summary>
public class AlertLevelManager : MonoBehaviour
{
    public static AlertLevel currentLevel;

    void Start()
    {
        StartCoroutine(watchAlertLevel());
    }

    IEnumerator watchAlertLevel()
    {
        WaitForSeconds delay = new WaitForSeconds(1f);

        while (true)
        {

            setAlertLevel(BattleManager.AlertLevel);

            yield return delay;
        }
    }

    private void setAlertLevel(AlertLevel level)
    {
        // If the change event does not reach onAlertLevelChanged, currentLevel stays unchanged and
        // both events are raised again on every poll.
        if (currentLevel != level)
        {
            GameEvents.Events.instance.Raise(new GameEvents.AlertLevelChangedEvent() { AlertLevel = level });
            GameEvents.Events.instance.Raise(new GameEvents.MapGridRefreshEvent());
        }
    }

    private void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.AlertLevelChangedEvent>(onAlertLevelChanged);
    }

    private void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.AlertLevelChangedEvent>(onAlertLevelChanged);
    }

    private void onAlertLevelChanged(GameEvents.AlertLevelChangedEvent e)
    {
        currentLevel = e.AlertLevel;
    }
}
