/*
 * Fills the battle summary screen from a finished mission and gives it input focus. SetMission
 * shows either the objective panel, for a final mission with an objective, or the mission panel.
 * It sets the title and subtitle and forwards the mission by message to the reward, character and
 * enemy grids. The panel is registered with InputConsolidated at the end even when the mission is
 * null, and again whenever a SelectPanelEvent carries a null panel.
 */
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SummaryUI : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI titleDisplay;
    [SerializeField] private TextMeshProUGUI subtitleDisplay;
    [SerializeField] private GameObject rewardGrid;
    [SerializeField] private GameObject charactersGrid;
    [SerializeField] private GameObject enemiesGrid;
    [SerializeField] private GameObject objectiveDisplay;
    [SerializeField] private GameObject missionDisplay;

    private UIPanel panel;
    private Mission mission;

    /// <summary>
    /// This throws when mission is null; SetMission reads it only inside its null check.
    /// </summary>
    private Objective objective => mission.Objective;
    
    private void Awake() {
        panel = gameObject.GetOrAddComponent<UIPanel>();
    }

    private void OnEnable() {
        Events.instance.AddListener<SelectPanelEvent>(onSelectPanel);
    }
    
    private void OnDisable() {
        Events.instance.RemoveListener<SelectPanelEvent>(onSelectPanel);
    }

    private void onSelectPanel(SelectPanelEvent e) {
        if (e.Panel == null) {
            InputConsolidated.AddPanel(panel);
        }
    }

    //--- Methods ------
    public void SetMission(Mission mission) {
        this.mission = mission;

        if (mission != null) {
            // Both panels must be assigned; if either is missing, neither is touched.
            if (objectiveDisplay && missionDisplay) {
                if (objective != null && mission.IsFinalMission) {
                    objectiveDisplay.SetActive(true);
                    objectiveDisplay.SendMessage("SetObjective", objective);
                    missionDisplay.SetActive(false);
                } else if (mission != null) {
                    objectiveDisplay.SetActive(false);
                    missionDisplay.SetActive(true);
                    missionDisplay.SendMessage("SetMission", mission);
                } else {
                    objectiveDisplay.SetActive(false);
                    missionDisplay.SetActive(false);
                }
            }

            titleDisplay.text = mission.SummaryTitle;
            titleDisplay.color = mission.SummaryTitleColor;
            subtitleDisplay.text = mission.SummarySubTitle;

            if (rewardGrid) {
                // The reward grid appears only when the mission asks for rewards and something was
                // picked up. activeInHierarchy also stays false while a parent is inactive, and in
                // that case the grid is not filled.
                rewardGrid.SetActive(mission.ShowSummaryRewards && mission.LootPickedUp.Count > 0);
                if (rewardGrid.activeInHierarchy) {
                    rewardGrid.SendMessage("SetMission", mission);
                }
            }

            if (charactersGrid) {
                charactersGrid.SendMessage("SetMission", mission);
            }

            if (enemiesGrid) {
                enemiesGrid.SendMessage("SetMission", mission);
            }
        }
        
        InputConsolidated.AddPanel(panel);
    }
}
