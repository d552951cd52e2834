/*
 * Shared base for buttons whose state depends on the launcher's current faction and difficulty. It
 * caches the current mission asset on enable. It records each faction or difficulty carried by the
 * shared events, then calls the subclass's setState to recompute the button.
 */
using System.Linq;
using GameEvents;

public abstract class MissionLauncherButton : ButtonUI {
    protected Character.Faction  currentFaction;
    protected Mission.Difficulty currentDifficulty;
    protected MissionAsset       currentMissionAsset;
    
    protected abstract void setState();

    protected override void OnEnable() {
        // This is null when no mission is in progress, and subclasses test for that before judging
        // anything.
        currentMissionAsset = GameState.CurrentMission != null ? GameState.CurrentMission.Asset : null;
        Events.instance.AddListener<SelectDifficultyEvent>(onSelectDifficulty);
        Events.instance.AddListener<SelectFactionEvent>(onSelectFaction);
        
        base.OnEnable();
    }

    protected override void OnDisable() {
        Events.instance.RemoveListener<SelectDifficultyEvent>(onSelectDifficulty);
        Events.instance.RemoveListener<SelectFactionEvent>(onSelectFaction);

        base.OnDisable();
    }

    protected virtual void onSelectDifficulty(SelectDifficultyEvent e) {
        // Selections raised while this button was disabled are never heard, so the cached values
        // keep whatever was last received.
        currentDifficulty = e.Difficulty;
        setState();
    }
    
    protected virtual void onSelectFaction(SelectFactionEvent e) {
        currentFaction = e.Faction;
        setState();
    }
    
    /// <summary>
    /// True when any enemy grouping matches both the faction and the difficulty; a faction with
    /// groupings only at other difficulties gives false.
    /// </summary>
    protected bool getEnemyStatus(Character.Faction f, Mission.Difficulty d) {
        return AssetFinder.AllEnemyGroupings.Any(g => g.Faction == f && g.Difficulty == d);
    }
}
