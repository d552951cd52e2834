/*
 * Shows one killed enemy in the battle summary with the experience it earned. When help is
 * triggered over it, it raises a ShowHelpEvent naming the enemy, the character credited with the
 * kill and that experience. SetCharacter needs a non-null character, because it formats the XP at
 * once.
 */
using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;

public class SummaryEnemyDetail : MonoBehaviour, ICharacter {
    [SerializeField] private TextMeshProUGUI xpDisplay;

    private Character character;
    private Mission mission;
    
    // Properties ------
    private string   xpEarned => $"+{character.XpEarned}";
    private string   killedBy {
        get {
            if (mission != null) {
                // Finds the first experience entry whose kill list contains this enemy. When none
                // matches, FirstOrDefault yields a default pair with a null Key, and the code
                // falls through to the empty text.
                var kill = mission.Experiences.Where(x => x.Value.Kills.Contains(character))
                    .FirstOrDefault();
                if (kill.Key != null) {
                    return $"Killed by {kill.Key.Name}";
                }
            }

            return "";
        }
    }

    private void OnEnable() {
        Events.instance.AddListener<TriggerHelpEvent>(onTriggerHelp);
    }
    
    private void OnDisable() {
        Events.instance.RemoveListener<TriggerHelpEvent>(onTriggerHelp);
    }
    
    public void SetMission(Mission mission) {
        this.mission = mission;
    }
    
    public void SetCharacter(Character character) {
        this.character = character;
        xpDisplay.text = xpEarned;
    }

    private void onTriggerHelp(TriggerHelpEvent e) {
        // Every detail hears the event, so only the one under the pointer answers.
        if (e.HoverObject == gameObject) {
            Events.instance.Raise(new ShowHelpEvent {
                Title = character.Name,
                Text = killedBy,
                Value = xpEarned,
                GO = e.HoverObject
            });
        }
    }
}
