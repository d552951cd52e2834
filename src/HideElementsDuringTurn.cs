/*
 * Shows a set of canvases only while a player-controlled character is taking its turn, by fading
 * each canvas through a CanvasGroup rather than disabling it. Awake collects one CanvasGroup per
 * canvas. The handlers registered in OnEnable decide visibility when a move starts, when a move is
 * ready and when the HUD is hidden. setElementsActive applies that result to every group and, when
 * showing them, tells each group who the current attacker is.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script Name: HideElementsDuringTurn
/// </summary>
/// <description>
/// Use this to hide elements when it's not the player's turn.
/// </description>
public class HideElementsDuringTurn : MonoBehaviour
{
    [SerializeField]
    Canvas[] elements;

    [SerializeField]
    List<CanvasGroup> groups;

    bool isInitialised;

    private void Awake()
    {
        // The list is rebuilt here, so anything serialized into it is replaced by one group per
        // canvas, in the same order as elements.
        groups = new List<CanvasGroup>();
        foreach (Canvas element in elements)
        {
            CanvasGroup cg = element.gameObject.GetOrAddComponent<CanvasGroup>();
            groups.Add(cg);
        }
    }

    private void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.StartMoveEvent>(onStartMove);
        GameEvents.Events.instance.AddListener<GameEvents.MoveReadyEvent>(onMoveReady);
        GameEvents.Events.instance.AddListener<GameEvents.HideHUDEvent>(onHideHud);

        // With no current attacker no turn is in progress, so the elements start hidden.
        if (BattleManager.CurrentAttacker != null)
        {
            // isInitialised is set only in Start, which Unity runs after the first OnEnable, so
            // the first enable always hides the elements; later re-enables show them during a
            // player-controlled turn.
            setElementsActive(isInitialised && BattleManager.IsPlayerControlledTurn("Player"));
        }
        else
        {
            setElementsActive(false);
        }
    }

    private void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.StartMoveEvent>(onStartMove);
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveReadyEvent>(onMoveReady);
        GameEvents.Events.instance.RemoveListener<GameEvents.HideHUDEvent>(onHideHud);
    }

    // Start is called before the first frame update
    private void Start()
    {
        isInitialised = true;
    }

    private void onHideHud(GameEvents.HideHUDEvent e)
    {
        // A Visible value of false always hides the elements; true shows them only during a
        // player-controlled turn.
        setElementsActive(e.Visible && BattleManager.IsPlayerControlledTurn("Player"));
    }

    private void onStartMove(GameEvents.StartMoveEvent e)
    {
        // Each new move shows the elements only when the moving character is player controlled.
        setElementsActive(CharacterUtils.IsPlayerControlled(e.Character));
    }

    private void onMoveReady(GameEvents.MoveReadyEvent e)
    {
        setElementsActive(false);
    }

    private void setElementsActive(bool active)
    {
        if (elements == null)
        {
            return;
        }

        foreach (CanvasGroup group in groups)
        {
            if (group != null)
            {
                // Only alpha is changed; the group's interactable and raycast settings are left as
                // they are.
                group.alpha = active ? 1 : 0;
                if (active)
                {
                    // DontRequireReceiver lets groups with no SetCharacter method ignore the
                    // message without an error.
                    group.SendMessage("SetCharacter", BattleManager.CurrentAttacker, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

}
