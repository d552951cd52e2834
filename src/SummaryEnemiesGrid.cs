/*
 * Fills the summary's enemy grid with one item per kill recorded in the mission and passes each
 * item the mission and the killed character. The grid hides itself when no item was added.
 */
using UnityEngine;

public class SummaryEnemiesGrid : ItemGrid {
    //--- Methods ------
    public void SetMission(Mission mission) {
        clearGrid(false);

        // With no experience data the grid is cleared but left active.
        if (mission.Experiences != null) {
            foreach (Character killer in mission.Experiences.Keys) {
                foreach (Character enemy in mission.Experiences[killer].Kills) {
                    GameObject go = addToGrid();
                    go.SendMessage("SetMission", mission);
                    go.SendMessage("SetCharacter", enemy);
                }
            }

            if (parent.childCount == 0) {
                gameObject.SetActive(false);
            }
        }
    }
}
