/*
 * Shows or hides a character's stat display in response to turn, selection, movement and cinematic
 * events. Visibility is set through a CanvasGroup's alpha and interactable flags rather than by
 * deactivating this object, so the listeners added in OnEnable stay registered while hidden.
 * SetEntity sets the tracked character and chooses the starting state from whose turn it is. Show
 * passes the character to other components by message.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerContextUI : MonoBehaviour, IContextUI
{
    [SerializeField]
    private GameObject statDisplay;

    private Character character;
    
    private CanvasGroup cg;
    private bool shownBeforeCinematic;
    private bool cinematicPlaying;

    void Awake()
    {
        // The CanvasGroup sits on statDisplay and is added if missing, and the display starts
        // hidden.
        cg = UIUtils.GetOrAddComponent<CanvasGroup>(statDisplay);
        
        Hide();
    }

    void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.StartMoveEvent>(onStartMove);
        GameEvents.Events.instance.AddListener<GameEvents.MoveReadyEvent>(onMoveReady);
        GameEvents.Events.instance.AddListener<GameEvents.EndTurnEvent>(onEndTurn);
        GameEvents.Events.instance.AddListener<GameEvents.SelectEvent>(onSelect);
        GameEvents.Events.instance.AddListener<GameEvents.RefreshStatsEvent>(onRefreshStats);
        GameEvents.Events.instance.AddListener<GameEvents.AttackEvent>(onAttack);
        GameEvents.Events.instance.AddListener<GameEvents.MoveToEvent>(onMoveTo);
        GameEvents.Events.instance.AddListener<GameEvents.CinematicDialogStartEvent>(onCinematicDialogStart);
        GameEvents.Events.instance.AddListener<GameEvents.CinematicDialogEndEvent>(onCinematicDialogEnd);
        
    }

    void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.StartMoveEvent>(onStartMove);
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveReadyEvent>(onMoveReady);
        GameEvents.Events.instance.RemoveListener<GameEvents.EndTurnEvent>(onEndTurn);
        GameEvents.Events.instance.RemoveListener<GameEvents.SelectEvent>(onSelect);
        GameEvents.Events.instance.RemoveListener<GameEvents.RefreshStatsEvent>(onRefreshStats);
        GameEvents.Events.instance.RemoveListener<GameEvents.AttackEvent>(onAttack);
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveToEvent>(onMoveTo);
        GameEvents.Events.instance.RemoveListener<GameEvents.CinematicDialogStartEvent>(onCinematicDialogStart);
        GameEvents.Events.instance.RemoveListener<GameEvents.CinematicDialogEndEvent>(onCinematicDialogEnd);
    }

    void Start()
    {

    }

    private void onCinematicDialogStart(GameEvents.CinematicDialogStartEvent e)
    {
        cinematicPlaying = true;
        // Records whether the display was fully visible when the cinematic began, so it is
        // restored only in that case once the dialog ends.
        shownBeforeCinematic = Utils.Approximately(cg.alpha, 1);
        
        Hide();
    }
    
    private void onCinematicDialogEnd(GameEvents.CinematicDialogEndEvent e)
    {
        cinematicPlaying = false;

        if (shownBeforeCinematic)
        {
            Show();
        }
    }

    private void onMoveTo(GameEvents.MoveToEvent e)
    {
        if (e.Character == character)
        {
            Hide();
        }
    }
    
    private void onAttack(GameEvents.AttackEvent e)
    {

    }

    private void onRefreshStats(GameEvents.RefreshStatsEvent e)
    {
        
    }

    private void onEndTurn(GameEvents.EndTurnEvent e)
    {
        if (e.Character == character)
        {
            Hide();
        }
    }

    
    /// <summary>
    /// Selecting this character shows the display, while selecting another hides it unless it is
    /// still this character's turn.
    /// </summary>
    private void onSelect(GameEvents.SelectEvent e)
    {
        if (e.Selected == character)
        {
            Show();
        }
        else if (!BattleManager.IsTurn(character))
        {
            Hide();
        }
    }

    /// <summary>
    /// Movement starting for this character shows the display. Move ready, move-to and end of turn
    /// each hide it.
    /// </summary>
    private void onStartMove(GameEvents.StartMoveEvent e)
    {
        if (statDisplay && e.Character == character)
        {
            Show();
        }
    }

    private void onMoveReady(GameEvents.MoveReadyEvent e)
    {
        if (e.Character == character)
        {
            Hide();
        }
    }

    public void SetEntity(IEntity entity)
    {
        // This is a direct cast, so an entity that is not a Character throws InvalidCastException.
        character = (Character) entity;
        
        if (BattleManager.IsTurn(character))
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Show()
    {
        // Showing is blocked while a cinematic plays but hiding is not, so the display can still
        // be cleared then.
        if (!cinematicPlaying)
        {
            if (cg)
            {
                cg.alpha = 1;
                cg.interactable = true;
            }

            if (character != null)
            {
                // SendMessage calls SetCharacter on every component of this GameObject that
                // defines it, and is skipped while no character is set.
                gameObject.SendMessage("SetCharacter", character);
            }
        }
    }

    public void Hide()
    {
        if (cg)
        {
            cg.alpha = 0;
            cg.interactable = false;
        }
    }

    public void Select(IEntity entity)
    {
    }

    public void Select(Vector3 location)
    {
    }
}
