/*
 * Controls the extra panels of a loading screen. Each time the object is enabled, it hides the
 * mission, base and enemy displays, waits briefly, then shows only the panels that the current
 * scene and GameState support, passing the mission or the strongest spotted enemy to them through
 * SendMessage.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class LoadingUI : MonoBehaviour
{
    [SerializeField] GameObject missionDisplay = null;
    [SerializeField] GameObject enemyDisplay = null;
    [SerializeField] GameObject baseDisplay = null;

    private void OnEnable()
    {
        StartCoroutine(startLoading());
    }

    private IEnumerator startLoading()
    {
        if (missionDisplay)
            missionDisplay.SetActive(false);

        if (baseDisplay)
            baseDisplay.SetActive(false);

        if (enemyDisplay)
            enemyDisplay.SetActive(false);

        // WaitForSeconds counts scaled time. If the object is disabled during the wait, the
        // coroutine stops, and the next OnEnable starts over.
        yield return new WaitForSeconds(0.2f);
        showMission();
    }

    private void showMission()
    {
        if (missionDisplay)
        {
            missionDisplay.SetActive(GameManager.IsArenaScene && GameState.CurrentMission != null);
            if (missionDisplay.activeSelf)
                missionDisplay.SendMessage("SetMission", GameState.CurrentMission);
        }

        if(baseDisplay)
        {
            baseDisplay.SetActive(GameManager.instance.SceneData.SceneName == "Base");
        }

        if (enemyDisplay && GameManager.IsArenaScene && GameState.CurrentMission != null && !GameState.CurrentMission.TacticalCompleted && GameState.instance.EnemiesSpotted != null)
        {
            // Keeps the spotted enemies whose ID matches one of the mission's enemy room assets
            // and takes the one with the highest level. OrderByDescending is stable, so with
            // levels 3, 5, 5 the first level-5 enemy wins.
            Character maxEnemy = GameState.instance.EnemiesSpotted.Where(e => GameState.CurrentMission.EnemyRoomAssets.Any(a => a.ID == e.ID)).OrderByDescending(e=> e.Level).FirstOrDefault();
            enemyDisplay.SetActive(maxEnemy != null);
            if (maxEnemy != null)
                enemyDisplay.SendMessage("SetCharacter", maxEnemy);
        }
        else if (enemyDisplay)
        {
            enemyDisplay.SetActive(false);
        }
    }
}
