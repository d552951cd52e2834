using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using YamlDotNet.Serialization;

/// <summary>
/// A narrative choice attached to a mission: a script of text and options the player picks from,
/// ending in an outcome that decides the mission's scenario. The scripts are YAML text assets:
/// Encounters/missions for ordinary missions (matched by the mission types they list, or for any
/// mission when they list none) and Encounters/objectives for the final mission of an objective
/// (the one named after the objective's asset, else any). A script file holds a title, the body, its options
/// (id, text, the class an option needs, the id of the outcome it leads to) and the outcomes (id,
/// text, outcome).
/// </summary>
public class MissionEncounter : IDisplay
{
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

    /// <summary>
    /// A script file as written.
    /// </summary>
    private class ScriptFile
    {
        [YamlMember(Alias = "missionTypes")]
        public List<MissionType> MissionTypes { get; set; }

        [YamlMember(Alias = "title")]
        public string Title { get; set; }

        [YamlMember(Alias = "body")]
        public string Body { get; set; }

        [YamlMember(Alias = "options")]
        public List<OptionEntry> Options { get; set; }

        [YamlMember(Alias = "outcomes")]
        public List<OutcomeEntry> Outcomes { get; set; }

        public string Name { get; set; }
    }

    private class OptionEntry
    {
        [YamlMember(Alias = "id")]
        public string ID { get; set; }

        [YamlMember(Alias = "text")]
        public string Text { get; set; }

        [YamlMember(Alias = "class")]
        public Character.ClassType Class { get; set; }

        [YamlMember(Alias = "outcome")]
        public string Outcome { get; set; }
    }

    private class OutcomeEntry
    {
        [YamlMember(Alias = "id")]
        public string ID { get; set; }

        [YamlMember(Alias = "text")]
        public string Text { get; set; }

        [YamlMember(Alias = "outcome")]
        public Outcome Outcome { get; set; }
    }

    private static TextAsset[] scripts;

    private static List<ScriptFile> missionScripts;

    private static List<ScriptFile> objectiveScripts;

    private readonly ScriptFile file;

    public Script CurrentScript;

    public ScriptOutcome FinalScriptOutcome;

    private MissionEncounter(ScriptFile file, List<Character> team)
    {
        this.file = file;
        CurrentScript = new Script { Body = file.Body };
        foreach (OptionEntry option in file.Options ?? new List<OptionEntry>())
        {
            CurrentScript.Options.Add(new ScriptOption
            {
                ID = option.ID,
                Text = option.Text,
                Class = option.Class,
                Locked = option.Class != Character.ClassType.None && (team == null || !team.Any(c => c.Class == option.Class))
            });
        }
    }

    #region IDisplay
    public string NameDisplay
    {
        get { return file.Title; }
    }

    public string DescriptionDisplay
    {
        get { return CurrentScript.Body; }
    }

    public string HelpDisplay
    {
        get { return ""; }
    }

    public Sprite IconDisplay
    {
        get { return null; }
    }

    public Sprite IconLargeDisplay
    {
        get { return null; }
    }

    public Color ColorDisplay
    {
        get { return Color.white; }
    }
    #endregion

    /// <summary>
    /// Reads the encounter scripts.
    /// </summary>
    public static void Load()
    {
        scripts = AssetFinder.AllMissionEncounterScripts;
        missionScripts = scripts.Select(read).ToList();
        objectiveScripts = AssetFinder.AllObjectiveEncounterScripts.Select(read).ToList();
    }

    private static ScriptFile read(TextAsset asset)
    {
        ScriptFile file = Utils.DeserializeResource<ScriptFile>(asset);
        file.Name = asset.name;
        return file;
    }

    /// <summary>
    /// The encounter of the mission, with the options the squad in play (GameState.Team) lacks the
    /// class for locked; null when no script fits.
    /// </summary>
    public static MissionEncounter Create(Mission mission)
    {
        if (missionScripts == null)
        {
            Load();
        }

        ScriptFile file;
        if (mission.Objective != null)
        {
            file = objectiveScripts.FirstOrDefault(s => s.Name == mission.Objective.ID) ?? objectiveScripts.GetRandom();
        }
        else
        {
            file = missionScripts.Where(s => s.MissionTypes != null && s.MissionTypes.Contains(mission.MissionType)).GetRandom()
                   ?? missionScripts.Where(s => s.MissionTypes == null || s.MissionTypes.Count == 0).GetRandom();
        }

        return file != null ? new MissionEncounter(file, GameState.Team) : null;
    }

    /// <summary>
    /// Follows the option with the id from the current script: its outcome becomes the final one.
    /// Unknown and locked options are ignored.
    /// </summary>
    public void ChooseOption(string id)
    {
        ScriptOption option = CurrentScript.Options.FirstOrDefault(o => o.ID == id);
        if (option == null || option.Locked)
        {
            return;
        }

        string outcomeId = file.Options.First(o => o.ID == id).Outcome;
        OutcomeEntry outcome = (file.Outcomes ?? new List<OutcomeEntry>()).FirstOrDefault(o => o.ID == outcomeId);
        if (outcome != null)
        {
            FinalScriptOutcome = new ScriptOutcome { Text = outcome.Text, Outcome = outcome.Outcome };
        }
    }
}
