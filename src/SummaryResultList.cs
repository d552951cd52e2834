/*
 * Fills the summary's result list over time. After a one second pause it adds one row per
 * character with recorded experience, sends each row the mission and the character, and waits 1.25
 * seconds between rows. It then appends a rating row if a rating prefab is set; with 3 characters
 * that row appears after about 1 + 3 × 1.25 = 4.75 seconds.
 */
using System.Collections;
using UnityEngine;

public class SummaryResultList : ItemGrid {
    //--- Properties ------
    [SerializeField] private GameObject ratingPrefab;
    
    //--- Methods ------
    public void SetMission(Mission mission) {
        StartCoroutine(addCharacters(mission));
    }

    private IEnumerator addCharacters(Mission mission) {
        clearGrid(false);

        yield return new WaitForSeconds(1.0f);

        var characters = mission.Experiences.Keys;
        Debug.LogFormat("mission experiences {0}", mission.Experiences.Count);
        foreach (Character character in characters) {
            GameObject go = addToGrid();
            go.SendMessage("SetMission", mission);
            go.SendMessage("SetCharacter", character);
            yield return new WaitForSeconds(1.25f);
        }

        if (ratingPrefab != null) {
            // Swapping the prefab makes addToGrid build the rating row, and the swap stays in
            // place for later additions to this grid.
            gridItemPrefab = ratingPrefab;
            addToGrid();
        }
    }
}
