/*
 * Copies the current mission's goal text into its label each time it is enabled, and skips this
 * when there is no mission or no label.
 */
using TMPro;
using UnityEngine;

public class MinimapGoal : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI goalDisplay;

    void OnEnable()
    {
        if (GameState.CurrentMission != null)
        {
            if (goalDisplay)
            {
                goalDisplay.text = GameState.CurrentMission.CurrentGoal;
            }
        }
    }
}
