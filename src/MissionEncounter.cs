using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A narrative choice attached to a mission: a script of text and options the player picks from,
/// ending in an outcome that decides the mission's scenario. Load keeps the encounter scripts from
/// Encounters/missions; reading and playing them belongs to the encounter job.
/// </summary>
public class MissionEncounter
{
    private const string encounterIssue = "The home base: hub, galaxy and area map, objective choice, loadout, merchant and fuel, encounters";

    /// <summary>
    /// How an encounter ends; each outcome has its own scenario steps (see Scenario.Steps).
    /// </summary>
    public enum Outcome
    {
        None,
        Eliminate,
        Boss,
        ShipToShip,
        Trap,
        FindSub,
        FindItem,
        FindIntel,
        FindItemIntel,
        FindQuestItem,
        FindMerchant,
        FindMerchantHostage,
        Hostage,
        HostageIntel,
        DistressSignal,
        DistressSignalTrap,
        ComputerHack,
        ComputerPowerUp,
        ReactorShutDown,
        ReactorEnable,
        ReactorGeo,
        Bomb,
        BombDispose,
        AndroidUnlock
    }

    /// <summary>
    /// One choice offered by a script. A locked option needs a character class the squad lacks.
    /// </summary>
    public class ScriptOption
    {
        public string ID;
        public string Text;
        public Character.ClassType Class;
        public bool Locked;
    }

    /// <summary>
    /// A page of the encounter: its text and the options under it.
    /// </summary>
    public class Script
    {
        public string Body;
        public List<ScriptOption> Options = new List<ScriptOption>();
    }

    /// <summary>
    /// Where the encounter ended: the closing text and the outcome it leads to.
    /// </summary>
    public class ScriptOutcome
    {
        public string Text;
        public Outcome Outcome;
    }

    private static TextAsset[] scripts;

    public Script CurrentScript;

    public ScriptOutcome FinalScriptOutcome;

    public static void Load()
    {
        scripts = AssetFinder.AllMissionEncounterScripts;
    }

    /// <summary>
    /// Follows the option with the id from the current script.
    /// </summary>
    public void ChooseOption(string id)
    {
        throw new System.NotImplementedException(encounterIssue);
    }
}
