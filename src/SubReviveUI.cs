/*
 * Runs the revive screen: the player picks a dead team member, confirms, and that member's health
 * is reset, until the balancing limit of revives is used up. Dead members of GameState.Team are
 * sent to the character grid. A pick arrives as a SelectItemTargetEvent, which stores the target,
 * focuses the camera on it and relabels the button. A click starts a coroutine that heals the
 * target, waits, counts the revive and refreshes the screen. The refresh raises
 * ReviveCompletedEvent once the count reaches the limit.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SubReviveUI : MonoBehaviour {
    [SerializeField] private ButtonUI chooseButton;
    [SerializeField] private Image subIcon;
    [SerializeField] private TextMeshProUGUI subName;
    [SerializeField] private GameObject characterGrid;
    [SerializeField] private TextMeshProUGUI reviveCountDisplay;
    private Character target;
    private UIPanel panel;
    private int reviveCount;
    private TextMeshProUGUI chooseMessage;

    private void Awake() {
        if (chooseButton) {
            // Assigning OnClick replaces any handler the button already had.
            chooseButton.OnClick = onClickRevive;
        }

        chooseMessage = chooseButton.GetComponentInChildren<TextMeshProUGUI>();
        // The panel is registered with InputConsolidated on enable, and again whenever a
        // SelectPanelEvent carries a null panel.
        panel = gameObject.GetOrAddComponent<UIPanel>();
    }
    
    private void OnEnable() {
        Events.instance.AddListener<SelectItemTargetEvent>(onSelectTarget);
        Events.instance.AddListener<SelectPanelEvent>(onSelectPanel);
        
        InputConsolidated.AddPanel(panel);
        
        updateCharacters();
    }

    private void OnDisable() {
        Events.instance.RemoveListener<SelectItemTargetEvent>(onSelectTarget);
        Events.instance.RemoveListener<SelectPanelEvent>(onSelectPanel);
        
        InputConsolidated.RemovePanel(panel);
    }

    private void updateCharacters() {
        // While revives remain, the display shows how many are left; with a limit of 3 and one
        // revive done it shows 2.
        if (reviveCount < Balancing.PlayerReviveCount) {
            if (reviveCountDisplay) {
                reviveCountDisplay.text = (Balancing.PlayerReviveCount - reviveCount).ToString();
            }
            
            if (chooseButton) {
                // The button is interactable only once a target is chosen, so after each refresh
                // it waits for a new pick.
                chooseButton.Interactable = target != null;
            }
            
            if (subName) {
                subName.text = GameState.CurrentObjective.Inventory.Sub.NameDisplay;
            }
            
            if (subIcon) {
                subIcon.sprite = GameState.CurrentObjective.Inventory.Sub.IconLargeDisplay;
            }
            
            if (characterGrid && GameState.Team != null) {
                // The grid is refilled only when someone is dead; with no dead member it keeps its
                // previous content.
                if (GameState.Team.Any(c => c.Dead)) {
                    characterGrid.SendMessage("SetCharacters", GameState.Team.Where(c => c.Dead).ToList());
                }
            }
        } else {
            // This is reached once reviveCount equals the limit; a limit of 0 finishes on the
            // first enable, because OnEnable calls this method.
            Events.instance.Raise(new ReviveCompletedEvent());    
        }
    }

    private void onSelectPanel(SelectPanelEvent e) {
        // A null panel means no panel holds input, so this screen takes input back.
        if (e.Panel == null) {
            InputConsolidated.AddPanel(panel);
        }
    }

    private void onSelectTarget(SelectItemTargetEvent e) {
        target = e.Target;
        
        // A null target is a deselection: nothing to focus on.
        if (target != null) {
            Events.instance.Raise(new FocusOnEvent {
                Location = e.Target.Position
            });
        }

        if (chooseButton) {
            chooseButton.Interactable = target != null;
        }

        if (chooseMessage && target != null) {
            chooseMessage.text = $"Revive {target.Name}";
        } else if (chooseMessage) {
            chooseMessage.text = "Choose";
        }
    }

    private void onClickRevive() {
        Debug.LogFormat("onClickRevive has target {0}", target != null);
        if (target != null) {
            StartCoroutine(reviveCharacter());
        }
    }

    private IEnumerator reviveCharacter() {
        if (target != null) {
            if (chooseButton) {
                // The button is disabled before the 1.5 second wait. updateCharacters afterwards
                // sets it from the now null target, so it stays disabled until a new pick arrives.
                chooseButton.Interactable = false;
            }

            target.ResetHealth();

            yield return new WaitForSeconds(1.5f);
            
            reviveCount++;
            // The revived member is no target any more, so choose waits for a new pick.
            target = null;
            updateCharacters();
        }
    }
}
