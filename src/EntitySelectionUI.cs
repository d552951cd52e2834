/*
 * Drives the selection circle, context UI, floating state label and status icon for one entity in
 * the scene. SetCharacter or SetEntity binds the entity, and SetCharacter also starts a poll that
 * refreshes the label and icon every 0.1 s. While enabled, the component turns battle, movement,
 * damage and dialog events into select, deselect, show and hide calls on the SelectionUI base.
 * Clicks and hovers raise their own events, such as choosing an attack, showing an area attack or
 * selecting a unit, depending on battle state, turn and the kind of entity.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EntitySelectionUI : SelectionUI, ICharacter
{
    /// <summary>
    /// The tag checks read entity.Object, not this component's GameObject. All four are false until
    /// an entity is bound.
    /// </summary>
    private bool isAlly => entity != null && entity.Object.CompareTag("Player");
    private bool isEnemy => entity != null && entity.Object.CompareTag("Enemy");
    private bool isCompanion => entity != null && entity.Object.CompareTag("Companion");
    private bool isNPC => entity != null && entity.Object.CompareTag("Character/Merchant");

    /// <summary>
    /// Only Character entities can hold the turn. deselect relies on this to keep the acting unit
    /// selected.
    /// </summary>
    private bool isTurn => entity is Character && BattleManager.IsTurn((Character)entity);
    /// <summary>
    /// True when the context UI may appear during the player side's turn for a living, visible
    /// character within reach. Turrets must also be in battle. Other characters need the battle to
    /// accept input and must not be the player character. Reach is under twice the current
    /// attacker's range, so with range 5 the character must be closer than 10 units.
    /// </summary>
    private bool showFlag => character != null &&
             (character.IsTurret ?
                (!character.Dead && BattleManager.IsAllyTurn("Player") && character.IsVisible && BattleManager.IsInBattle(character) && Vector3.Distance(character.Position, BattleManager.CurrentAttacker.Position) < BattleManager.CurrentAttacker.Range * 2) :
                (!character.Dead && BattleManager.CanAcceptInput && BattleManager.IsAllyTurn("Player") && character.IsVisible && !character.IsPlayerCharacter && Vector3.Distance(character.Position, BattleManager.CurrentAttacker.Position) < BattleManager.CurrentAttacker.Range * 2));
    /// <summary>
    /// The floating state label is created from this prefab under uiParent in Awake.
    /// </summary>
    [SerializeField]
    private GameObject statePrefab;

    [SerializeField]
    private SpriteRenderer statusIcon;
    /// <summary>
    /// setState compares against this last shown status, so the icon changes only when the status
    /// does.
    /// </summary>
    private CharacterStatus.Effect currentStatus;

    private TextMeshProUGUI state;        

    private Character character;
    private IEntity entity;
    private IConversation conversation;
    private IInteractable interactable;
    /// <summary>
    /// Reset on end hover and on deselect. While it is false, a hover during area selection acts as
    /// a click.
    /// </summary>
    private bool isAreaHovering = false;
    /// <summary>
    /// Set when this character gets a MoveToEvent and cleared on EndMoveEvent. While set, the state
    /// label stays hidden.
    /// </summary>
    private bool moving = false;

    protected override void Awake()
    {
        base.Awake();
        // Either may be null if no such component is on this object. conversation is used when a
        // companion is clicked.
        conversation = GetComponent<IConversation>();
        interactable = GetComponent<IInteractable>();
        if (statePrefab)
        {
            GameObject textObj = UIUtils.InstantiatePrefab(statePrefab, uiParent);
            state = textObj.GetComponent<TextMeshProUGUI>();
            // The label starts hidden, and setState decides when it appears.
            state.gameObject.SetActive(false);
        }
        if (statusIcon)
        {
            statusIcon.sprite = null;
            statusIcon.gameObject.SetActive(false);
        }
        
    }

    protected override void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.SelectEvent>(onSelect);
        GameEvents.Events.instance.AddListener<GameEvents.DamageEvent>(onDamage);
        GameEvents.Events.instance.AddListener<GameEvents.MoveToEvent>(onMoveTo);
        GameEvents.Events.instance.AddListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.AddListener<GameEvents.DrawPathEvent>(onDrawPath);
        GameEvents.Events.instance.AddListener<GameEvents.StartTurnEvent>(onStartTurn);
        GameEvents.Events.instance.AddListener<GameEvents.StartMoveEvent>(onStartMove);
        GameEvents.Events.instance.AddListener<GameEvents.MoveReadyEvent>(onMoveReady);
        GameEvents.Events.instance.AddListener<GameEvents.EndMoveEvent>(onEndMove);
        GameEvents.Events.instance.AddListener<GameEvents.EndTurnEvent>(onEndTurn);
        GameEvents.Events.instance.AddListener<GameEvents.TacticalCompletedEvent>(onTacticalCompleted);
        GameEvents.Events.instance.AddListener<GameEvents.AreaAttackDisplayEvent>(onAreaAttackDisplay);
        GameEvents.Events.instance.AddListener<GameEvents.AreaAttackSelectedEvent>(onAreaAttackSelected);
        GameEvents.Events.instance.AddListener<GameEvents.JoinBattleEvent>(onJoinBattle);
        GameEvents.Events.instance.AddListener<GameEvents.EnemyVisibleEvent>(onEnemyVisible);
        GameEvents.Events.instance.AddListener<GameEvents.CinematicDialogStartEvent>(onCinematicDialogStart);
        GameEvents.Events.instance.AddListener<GameEvents.CinematicDialogEndEvent>(onCinematicDialogEnd);
        // Each listener added here has a matching removal in OnDisable, so keep the two lists in
        // step.
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.SelectEvent>(onSelect);
        GameEvents.Events.instance.RemoveListener<GameEvents.DamageEvent>(onDamage);
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveToEvent>(onMoveTo);
        GameEvents.Events.instance.RemoveListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.RemoveListener<GameEvents.DrawPathEvent>(onDrawPath);
        GameEvents.Events.instance.RemoveListener<GameEvents.StartTurnEvent>(onStartTurn);
        GameEvents.Events.instance.RemoveListener<GameEvents.StartMoveEvent>(onStartMove);
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveReadyEvent>(onMoveReady);
        GameEvents.Events.instance.RemoveListener<GameEvents.EndMoveEvent>(onEndMove);
        GameEvents.Events.instance.RemoveListener<GameEvents.EndTurnEvent>(onEndTurn);
        GameEvents.Events.instance.RemoveListener<GameEvents.TacticalCompletedEvent>(onTacticalCompleted);
        GameEvents.Events.instance.RemoveListener<GameEvents.AreaAttackDisplayEvent>(onAreaAttackDisplay);
        GameEvents.Events.instance.RemoveListener<GameEvents.AreaAttackSelectedEvent>(onAreaAttackSelected);
        GameEvents.Events.instance.RemoveListener<GameEvents.JoinBattleEvent>(onJoinBattle);
        GameEvents.Events.instance.RemoveListener<GameEvents.EnemyVisibleEvent>(onEnemyVisible);
        GameEvents.Events.instance.RemoveListener<GameEvents.CinematicDialogStartEvent>(onCinematicDialogStart);
        GameEvents.Events.instance.RemoveListener<GameEvents.CinematicDialogEndEvent>(onCinematicDialogEnd);
        base.OnDisable();
    }

    private void onCinematicDialogStart(GameEvents.CinematicDialogStartEvent e)
    {
        hide();
    }

    private void onCinematicDialogEnd(GameEvents.CinematicDialogEndEvent e)
    {
        // After a cinematic dialog, the context UI returns only if showFlag still holds.
        if (showFlag) show();
    }

    /// <summary>
    /// Calls setState every 0.1 s until Unity stops the coroutine, for example when the GameObject
    /// is deactivated or destroyed. It is started only from SetCharacter.
    /// </summary>
    IEnumerator watchState()
    {
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        while (true)
        {
            setState();
            yield return delay;
        }
    }

    protected override void onStartHover()
    {
        // During area selection, the first hover over a non-character or over an enemy in battle
        // is passed to onClick, and normal hover handling is skipped.
        if (ArenaManager.CurrentPlayer != null && ArenaManager.CurrentPlayer.IsSelectingArea)
        {
            if (character == null || (character.IsEnemyCharacter && character.IsInBattle))
            {
                if (!isAreaHovering)
                {
                    onClick();
                    return;
                }
            }
        }
        // In arena or demo scenes other than the test scene, hovering a non-character or any
        // character in battle shows the context UI and clears a drawn path.
        if (GameManager.IsArenaScene || GameManager.IsDemoScene)
        {
            if (!GameManager.IsTestScene)
            {
                if (character == null || character.IsInBattle)
                {
                    show();
                    GameEvents.Events.instance.Raise(new GameEvents.ClearPathEvent());
                }
            }
        }

    }

    protected override void onEndHover()
    {
        // The current player's own UI stays up when the pointer leaves it, and everything else is
        // hidden.
        if (character == null || character.IsEnemyCharacter || character != ArenaManager.CurrentPlayer)
        {
            hide();
            isAreaHovering = false;
        }
    }

    protected override void onClick()
    {
        if (GameManager.IsTestScene) return;               
        if (entity == null) return;
        
        // Clicks count only in battle, on an ally turn, and on selectable entities.
        if (BattleManager.InBattle && BattleManager.IsAllyTurn() && entity.IsSelectable)
        {            
            if (character == null || character.IsEnemyCharacter)
            {
                // The tag checked is this object's own, not entity.Object's, and a merchant click
                // stops here.
                if (CompareTag("Character/Merchant"))
                {
                    GameEvents.Events.instance.Raise(new GameEvents.ShowMerchantEvent());
                    return;
                }
                    // Clicking an enemy twice attacks it. The first click selects it through
                    // SelectEvent. The second raises ChooseAttackEvent, provided the unit is
                    // selected and the current player can attack.
                    if (isSelected && ArenaManager.CurrentPlayer.CanAttack)
                    {
                        GameEvents.Events.instance.Raise(new GameEvents.ChooseAttackEvent()
                        {
                            Attacker = ArenaManager.CurrentPlayer,
                            Target = entity,
                            TargetLocation = transform.position
                        });

                    }
                    else if (ArenaManager.CurrentPlayer.IsSelectingArea)
                    {
                        Debug.Log("show area select " + ArenaManager.CurrentPlayer.IsSelectingArea);
                        GameEvents.Events.instance.Raise(new GameEvents.AreaAttackDisplayEvent()
                        {
                            Character = ArenaManager.CurrentPlayer,
                            Location = transform.position
                        });
                        // Marking it selected sends the next click on this entity to the attack
                        // branch, provided the player can attack.
                        isSelected = true;
                    }
                    else
                    {
                        // IsMouseClick tells listeners the selection came from the pointer. The
                        // player-character branch below leaves it unset.
                        GameEvents.Events.instance.Raise(new GameEvents.SelectEvent()
                        {
                            Selected = entity,
                            IsMouseClick = true                            
                        });
                    }
                
            }
            else if (character != null && character.IsCompanion)
            {
                conversation.StartConversation();
            }
            else if (character != null && character.IsPlayerCharacter)
            {
                GameEvents.Events.instance.Raise(new GameEvents.SelectEvent()
                {
                    Selected = entity
                });
            }
        }
    }
    
    private void onEnemyVisible(GameEvents.EnemyVisibleEvent e)
    {
        // showSelectionCircle still skips characters that are not visible.
        if(e.Character == entity)
        {
            showSelectionCircle(SelectType.Select);            
        }            
    }

    private void onJoinBattle(GameEvents.JoinBattleEvent e)
    {        
        // Enemies joining battle get the attack-style circle.
        if (character != null && character.IsEnemyCharacter && e.IsCharacter(character))
        {
            showSelectionCircle(SelectType.Attack);
        }
    }
    
    private void onDeath(GameEvents.DeathEvent e)
    {
        if (e.Character == entity)
        {
            deselect();
            hideSelectionCircle();
        }
    }

    private void onDamage(GameEvents.DamageEvent e)
    {        
        // A critical hit raises two messages, "Critical!" first and then the damage text, while a
        // miss raises neither. Both are skipped in cutscenes and for entities that are not
        // Characters.
        if (e.IsDamaged(entity))
        {
            if (entity is Character && !GameManager.IsCutscene)
            {
                deselect();
                show();

                GameEvents.DamageEvent.DamageSummary dmgSummary = e.GetDamageSummary(entity);
                
                if (dmgSummary.Result == AttackResult.Critical)
                {
                    GameEvents.Events.instance.Raise(new GameEvents.ShowMessageEvent()
                    {
                        ReceivingObj = gameObject,
                        Message = "Critical!",
                        MessageType = GameEvents.ShowMessageEvent.Type.Damage
                    });
                }
                if (dmgSummary.Result != AttackResult.Miss)
                {
                    GameEvents.Events.instance.Raise(new GameEvents.ShowMessageEvent()
                    {
                        ReceivingObj = gameObject,
                        Message = dmgSummary.Message,
                        MessageType = GameEvents.ShowMessageEvent.Type.Damage
                    });
                }
            }
        }
    }

    private void onAreaAttackSelected(GameEvents.AreaAttackSelectedEvent e)
    {
        // Every instance handles this event. Living enemies inside the area bounds are selected,
        // and all other entities are deselected, which also clears marks when the event is not a
        // selection.
        if (e.IsSelected && e.AreaAttackBounds.Contains(transform.position) && character != null && character.IsEnemyCharacter && !character.Dead)
        {
            select();
        }
        else
        {
            deselect();
        }
    }

    private void onAreaAttackDisplay(GameEvents.AreaAttackDisplayEvent e)
    {
    }

    private void onDrawPath(GameEvents.DrawPathEvent e)
    {
        // Drawing a movement path drops any target selection.
        if (isSelected)
        {
            deselect();
        }
    }

    private void onStartTurn(GameEvents.StartTurnEvent e)
    {        
        // Every entity deselects first. The unit whose turn it is keeps its selection, because
        // deselect leaves the base state alone during that unit's own turn.
        deselect();
        
        // The circle stays for the unit starting its turn, for visible living non-turret enemies,
        // and for any living character in battle. The hide call takes effect only for
        // non-characters and for dead or invisible characters.
        if (e.Character == entity || ((character != null && character.IsEnemyCharacter && !character.IsTurret && character.IsVisible && !character.Dead)) ||
            (character != null && character.IsInBattle && !character.Dead))
        {
            showSelectionCircle(SelectType.Select);
        }
        else
        {
            hideSelectionCircle();
        }
    }

    private void onStartMove(GameEvents.StartMoveEvent e)
    {
        if (showFlag && !isSelected)
        {
            show();
        }

        // Reach example: Movement 4 with 2 moves left gives 4 × 2 + 2 = 10, so environment details
        // within 10 units of a player-controlled mover match.
        if (CharacterUtils.IsPlayerControlled(e.Character) && entity is EnvironmentDetails &&
            Vector3.Distance(entity.Object.transform.position, e.Character.Position) <= e.Character.Movement * e.Character.MovesLeft + 2)
        {
            fadeOut();            
        }
    }

    private void onMoveReady(GameEvents.MoveReadyEvent e)
    {
        hide();
    }

    private void onEndMove(GameEvents.EndMoveEvent e)
    {
        // This lets setState show the state label again.
        moving = false;
        fadeIn();
    }

    private void onEndTurn(GameEvents.EndTurnEvent e)
    {
        deselect();
    }

    private void onTacticalCompleted(GameEvents.TacticalCompletedEvent e)
    {
        deselect();
        fadeIn();
    }

    private void onSelect(GameEvents.SelectEvent e)
    {               
        // On every SelectEvent, the current attacker stays selected unless it is an enemy.
        // Otherwise only the character named in the event is selected, and all others deselect.
        if (character != null && ((character == BattleManager.CurrentAttacker && (!character.IsEnemyCharacter)) ||
            e.Selected == character))
        {
            
            select();
        }
        else if(character == null && e.Selected == entity)
        {
            // Entities bound without a character match on the entity itself.
            select();
        }
        else
        {
            deselect();
        }        
    }

    private void onMoveTo(GameEvents.MoveToEvent e)
    {
        deselect();
        fadeIn();
        // Only the character ordered to move hides its state label, while other entities just
        // deselect.
        if(e.Character == character)
        moving = true;

    }

    protected override void showSelectionCircle(SelectType type)
    {
        
        // Hidden characters never get a circle; entities without a character, such as NPCs, do.
        if (character != null && !character.IsVisible)
            return;
        
            base.showSelectionCircle(type);
    }

    protected override bool shouldEnqueueMessage(GameEvents.ShowMessageEvent e)
    {
        // Notification, voice and cutscene messages are always queued. Other types, such as
        // damage, are queued only while the entity can receive messages.
        switch (e.MessageType)
        {
            case GameEvents.ShowMessageEvent.Type.Notification:
            case GameEvents.ShowMessageEvent.Type.Voice:
            case GameEvents.ShowMessageEvent.Type.Cutscene:
                return true;
            default:
              return canReceiveMessages;
        }
    }

    /// <summary>
    /// False for stunned characters and dead entities, and true otherwise, including when nothing
    /// is bound.
    /// </summary>
    private bool canReceiveMessages
    {
        get
        {

            if (character != null && character.HasStatusEffect(CharacterStatus.Effect.Stunned))
            {
                return false;
            }
            if(entity != null && entity.Dead)
            {
                return false;
            }
            return true;
        }
    }

    public void SetCharacter(Character details) {
        character = details;
        // The same object becomes the entity, so character and entity refer to one unit.
        SetEntity(details);
        
        // Unity does not deliver SendMessage to inactive GameObjects, so the circle is switched on
        // just long enough to receive the message and then left inactive.
        selectionCircle.SetActive(true);
        selectionCircle.SendMessage("SetCharacter", character);
        selectionCircle.SetActive(false);

        // Label and icon updates begin only once a character is bound.
        StartCoroutine(watchState());
    }

    protected override void hideSelectionCircle()
    {
        
        // When asked to hide, living visible characters keep their circle. Only non-characters and
        // dead or invisible characters lose it.
        if(character == null || character.Dead || !character.IsVisible)
        {
            base.hideSelectionCircle();            
        }
    }
    
    
    private void setState()
    {               
        if (character != null && state)
        {
            // The label shows only when the character is not moving, has a non-empty state, and is
            // visible and alive. The text is reassigned only when it differs.
            state.gameObject.SetActive(!moving && !string.IsNullOrEmpty(character.State) && character.IsVisible && !character.Dead);
            if(state.text != character.State)
                state.text = character.State;
        }
        
        CharacterStatus.Effect status = character != null ? character.Status : CharacterStatus.Effect.None;
        if (character != null && statusIcon && currentStatus != status)
        {
            // A status with no icon hides the renderer instead of showing an empty sprite.
            statusIcon.gameObject.SetActive(CharacterStatus.GetStatusIcon(status) != null);
            statusIcon.sprite = CharacterStatus.GetStatusIcon(status);
            currentStatus = status;
        }
    }

    public void SetEntity(IEntity newEntity)
    {
        entity = newEntity;
        // Outside arena scenes the context UI is not bound. In arena scenes it is shown while the
        // entity is set and hidden again at once.
        if(contextUI != null && GameManager.IsArenaScene)
        {
            contextUI.Show();
            contextUI.SetEntity(entity);
            contextUI.Hide();
        }
    }

    protected virtual void show()
    {
        // Nothing is shown during cutscenes.
        if (GameManager.IsCutscene) return;
        if (contextUI != null)
            contextUI.Show();
    }

    protected override void select()
    {
        // Only Character and NPC entities get a circle on select. Other entities only update the
        // context UI.
        if (entity is Character || entity is NPC)
        {
            showSelectionCircle(SelectType.Select);
        }
        if (contextUI != null)
            contextUI.Select(entity);
        base.select();
    }

    protected override void deselect()
    {
        // DeselectEvent is raised only if this entity was selected, so repeated deselects raise
        // nothing.
        if (isSelected)
        {
           GameEvents.Events.instance.Raise(new GameEvents.DeselectEvent()
           {
               Deselected = entity
           });
        }
        // During this unit's own turn the base selection state is kept, so the acting unit stays
        // selected.
        if (!isTurn)
        {
            base.deselect();
        }
        if (showFlag)
            show();
        // Both hover flags are cleared, so the next hover during area selection acts as a click
        // again.
        isAreaHovering = false;
        isHovering = false;

    }

    protected override bool isSelectionCircleActive()
    {
        // Only the current attacker's circle counts as active.
        return BattleManager.CurrentAttacker == character;
    }
    
    /// <summary>
    /// The order of the checks matters. A companion that is the current attacker carries the
    /// Companion tag, not Player, so it falls through to orange. Enemies outside battle get the
    /// not-activated colour.
    /// </summary>
    protected override Color getColor()
    {
        //turn
        if (BattleManager.CurrentAttacker == character && isAlly)
        {
            return GameColors.PlayerCurrent;

        }
        if(BattleManager.CurrentAttacker == character && isEnemy)
        {
            return GameColors.EnemyCurrent;
        }
        
        if (isCompanion || isNPC)
        {
            return GameColors.Orange;
        }
        if (isAlly)
        {
            return GameColors.PlayerNotCurrent;
        }
        if (!BattleManager.IsInBattle(character))
        {
            return GameColors.EnemyNotActivated;
        }
        return GameColors.EnemyActivated;

    }    

    private void fadeOut()
    {
    }

    private void fadeIn()
    {
    }
    
}
