/*
 * Animates one team member's result row in the battle summary with a DOTween sequence. Awake hides
 * every display. SetCharacter then builds the sequence: a dead member gets a sound and a punch on
 * the dead marker. A living member with recorded experience has base, hits, kills and XP revealed
 * one by one, then a level-up flourish when isLevelUp says so. SetMission has to come first,
 * because the stats lookup reads the stored mission.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class SummaryResultCharacter : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI displayBase;
    [SerializeField] private TextMeshProUGUI displayHits;
    [SerializeField] private TextMeshProUGUI displayKills;
    [SerializeField] private TextMeshProUGUI displayXP;
    [SerializeField] private GameObject stats;
    [SerializeField] private RectTransform dead;
    [SerializeField] private RectTransform levelUp;
    
    //--- Fields ------
    private Sequence mySequence;
    private Mission  mission;
    private BattleSummaryModal summary;
    
    //--- Unity Methods ------
    private void Awake() {

        if (displayBase) {
            displayBase.gameObject.SetActive(false);
        }

        if (displayHits) {
            displayHits.gameObject.SetActive(false);
        }

        if (displayKills) {
            displayKills.gameObject.SetActive(false);
        }

        if (displayXP) {
            displayXP.gameObject.SetActive(false);
        }

        if (dead) {
            dead.gameObject.SetActive(false);
        }

        if (stats) {
            stats.SetActive(false);
        }

        if (levelUp) {
            levelUp.gameObject.SetActive(false);
        }

        // The summary is looked up once here. It is null outside a BattleSummaryModal, and
        // isLevelUp then falls back to the character's own flag.
        summary = GetComponentInParent<BattleSummaryModal>();
    }

    //--- Methods ------
    public void SetMission(Mission mission) {
        this.mission = mission;
    }

    public void SetCharacter(Character character) {
        mySequence = DOTween.Sequence();

        // A dead member shows only the marker, even if experience was recorded. Without an
        // assigned dead marker, a dead member falls through to the stats branch.
        if (character.Dead && dead) {
            dead.gameObject.SetActive(true);
            stats.gameObject.SetActive(false);
            mySequence.AppendCallback(() => {
                SoundManager.PlayClip(SoundEffects.Type.SummaryDead);
            });
            // The punch scales by 1.6 on each axis over 1 second with 10 vibrations, then the
            // sequence holds for half a second.
            mySequence.Append(dead.DOPunchScale(new Vector3(1.6f, 1.6f, 1.6f), 1f, 10, 1f));
            mySequence.AppendInterval(0.5f);
        } else if (mission != null && mission.Experiences != null && mission.Experiences.ContainsKey(character)) {
            stats.gameObject.SetActive(true);
            // Each reveal is queued after the previous one, so four assigned displays take a
            // second: 4 times the 0.25 second gap.
            setAndShowValue(displayBase, mission.Experiences[character].Base.ToString());
            setAndShowValue(displayHits, mission.Experiences[character].Hits.ToString());
            setAndShowValue(displayKills, mission.Experiences[character].Kills.Count.ToString());
            setAndShowValue(displayXP, mission.Experiences[character].XP.ToString());

            if (isLevelUp(character)) {
                mySequence.AppendCallback(() => {
                    SoundManager.PlayClip(SoundEffects.Type.SummaryLevelUp);
                    levelUp.gameObject.SetActive(true);
                });
                mySequence.Append(levelUp.DOPunchScale(new Vector3(1.5f, 1.5f, 1.5f), 0.4f, 10, 1f));
            }
        }

        mySequence.Play();
    }

    private bool isLevelUp(Character character) {
        // This reads GameState.CurrentMission, not the mission given to SetMission. When a retry
        // is possible and that mission has experience for the character, the level-up is predicted
        // from its XP; otherwise IsLevelUp decides.
        if (summary != null && summary.CanRetry && GameState.CurrentMission.Experiences != null &&
            GameState.CurrentMission.Experiences.ContainsKey(character)) {
            return character.WouldBeLevelUp(GameState.CurrentMission.Experiences[character].XP);
        }

        return character.IsLevelUp;
    }
    
    /// <summary>
    /// The reveal is queued rather than shown at once. The value is captured by the closure, and a
    /// null display adds neither a callback nor a pause.
    /// </summary>
    private void setAndShowValue(TextMeshProUGUI display, string value) {
        if (display != null) {
            mySequence.AppendCallback(() => {
                display.gameObject.SetActive(true);
                display.text = value;
                SoundManager.PlayClip(SoundEffects.Type.SummaryStat);
            });
            mySequence.AppendInterval(0.25f);
        }
    }
}
