using System.Collections;
using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;

/// <summary>
/// The prologue scene of a new game: plays the intro cutscene (Cutscene.New by its id) line by
/// line, each shown with its speaker for the line's delay, then makes the tutorial mission the
/// current one and loads the tutorial scene.
/// </summary>
public class PrologManager : MonoBehaviour
{
    [SerializeField]
    private string cutsceneId = GameSettings.IntroAssetName;

    [SerializeField]
    private TextMeshProUGUI speakerDisplay;

    [SerializeField]
    private TextMeshProUGUI lineDisplay;

    /// <summary>
    /// Who speaks the lines of the NPC team.
    /// </summary>
    [SerializeField]
    private NPCAsset narrator;

    /// <summary>
    /// The tutorial mission's asset; the fields below describe the rest of it.
    /// </summary>
    [SerializeField]
    private MissionAsset tutorialAsset;

    [SerializeField]
    private FacilityAsset facility;

    [SerializeField]
    private Character.Faction faction = Character.Faction.Raiders;

    [SerializeField]
    private Mission.Difficulty difficulty = Mission.Difficulty.Easy;

    [SerializeField]
    private MissionEncounter.Outcome outcome = MissionEncounter.Outcome.Eliminate;

    private void Start()
    {
        StartCoroutine(play());
    }

    private IEnumerator play()
    {
        Cutscene cutscene = Cutscene.New(cutsceneId);
        if (cutscene != null && cutscene.Lines != null)
        {
            foreach (Cutscene.Line line in cutscene.Lines)
            {
                if (speakerDisplay)
                {
                    speakerDisplay.text = speakerName(line.Speaker);
                }
                if (lineDisplay)
                {
                    lineDisplay.text = line.Dialog;
                }
                Debug.LogFormat("cutscene {0}: {1}", cutscene.ID, line.Dialog);
                if (line.Clip != SoundGameEffects.Type.None)
                {
                    SoundManager.PlayClip(line.Clip);
                }
                yield return new WaitForSeconds(line.Delay);
            }
        }
        else
        {
            Debug.LogWarningFormat("no cutscene {0}", cutsceneId);
        }

        GameState.CurrentMission = tutorialMission();
        Events.instance.Raise(new LoadSceneEvent { Name = GameSettings.TutorialScene });
    }

    /// <summary>
    /// The first or last squad member for the player team, the narrator for the NPC team.
    /// </summary>
    private string speakerName(Cutscene.Line.Character speaker)
    {
        if (speaker == null)
        {
            return "";
        }
        if (speaker.Team == Cutscene.Team.Player && GameState.Team != null && GameState.Team.Count > 0)
        {
            return (speaker.Member == Cutscene.Member.Last ? GameState.Team.Last() : GameState.Team.First()).Name;
        }
        if (speaker.Team == Cutscene.Team.NPC && narrator != null)
        {
            return narrator.Name;
        }
        return "";
    }

    /// <summary>
    /// The tutorial's mission: the facility's room set, theme and elements, the enemies of the
    /// faction's grouping at the difficulty, and the scenario of the outcome.
    /// </summary>
    private Mission tutorialMission()
    {
        Mission mission = new Mission
        {
            ID = GameSettings.TutorialAssetName,
            MissionType = MissionType.Tutorial,
            Asset = tutorialAsset,
            Faction = faction,
            DifficultyLevel = difficulty,
            Facility = facility,
            RoomSetAsset = facility != null ? facility.RoomSet : null,
            Theme = new Theme { Asset = facility != null ? facility.Theme : null, Window = new Window { EffectsAsset = MissionUtils.GetWindowEffect(MissionType.Tutorial, MapAreaType.None) } },
            LightColor = Color.white,
            EncounterOutcome = new MissionEncounter.ScriptOutcome { Outcome = outcome }
        };
        EnemyGroupingAsset grouping = AssetFinder.AllEnemyGroupings.FirstOrDefault(g => g.Faction == faction && g.Difficulty == difficulty);
        if (grouping != null)
        {
            mission.EnemyRoomAssets = grouping.Pod.ToList();
        }
        new Scenario { Mission = mission };
        return mission;
    }
}
