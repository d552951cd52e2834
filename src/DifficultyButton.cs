/*
 * Shows one mission difficulty and selects it by raising a SelectDifficultyEvent when clicked. Its
 * base class calls setState whenever the chosen faction or difficulty changes, and setState then
 * works out Selected and Interactable.
 */
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
    
public class DifficultyButton : MissionLauncherButton {
    private Mission.Difficulty difficulty;
    
    protected override void onClick() {
        Events.instance.Raise(new SelectDifficultyEvent {
            Difficulty = difficulty
        });
    }
    
    public void SetDifficulty(DifficultyAsset asset) {
        difficulty = asset.Difficulty;
    }

    protected override void setState() {
        Selected = difficulty == currentDifficulty;

        // Availability is judged only once a faction and a mission asset are known. The difficulty
        // needs an enemy grouping for that faction, and the mission must accept any difficulty
        // (None) or require exactly this one.
        if (currentFaction != Character.Faction.None && currentMissionAsset != null) {
            bool enemies = getEnemyStatus(currentFaction, difficulty);
            bool matches = currentMissionAsset != null && (currentMissionAsset.Difficulty == Mission.Difficulty.None || currentMissionAsset.Difficulty == difficulty);

            Interactable = enemies && matches;

            // A selected difficulty that has just become unavailable is cleared by raising an
            // event with no difficulty set, which every listening button then receives.
            if (Selected && !Interactable) {
                Events.instance.Raise(new SelectDifficultyEvent());
            }
        }
    }
}
