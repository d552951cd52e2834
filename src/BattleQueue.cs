/*
 * Keeps a turn-order strip of character cards in step with BattleManager.ParticipantsQueue. On a
 * preload event, preload wipes the grid parent, adds one card per team member over several frames,
 * then moves a single shared enemy card under the parent and hides it. After that, cards are
 * mostly shown, hidden and reordered rather than rebuilt. Companions add a card, and hidden
 * characters have theirs destroyed. updateQueue does the showing and hiding; battle events trigger
 * it, and so does a per-frame check for a change in queue length. A defer glyph is stretched
 * across the run of player cards before the first enemy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleQueue : ItemGrid {
    /// <summary>
    /// True from the start of preload until its last step, which spans several frames.
    /// </summary>
    public static bool CardsPopulating;

    [SerializeField]
    private GameObject hiddenEnemy;

    [SerializeField]
    private RectTransform deferUIGlyphRt;

    private CanvasGroup deferCG;

    /// <summary>
    /// One CanvasGroup per character; addCardToQueue skips characters already present, so no
    /// character gets a second card.
    /// </summary>
    Dictionary<Character, CanvasGroup> reusableCards = new Dictionary<Character, CanvasGroup>();

    private CanvasGroup hiddenEnemyCard;

    /// <summary>
    /// Defer is offered only while no dialog is open and BattleManager allows it.
    /// </summary>
    private bool canDefer {
        get { return !DialogDisplayUI.Open && BattleManager.CanDefer; }
    }

    /// <summary>
    /// Reads as visible only when the glyph's alpha is about 1; with no CanvasGroup it reads false
    /// and writes are dropped.
    /// </summary>
    bool isDeferVisible { 
        get { return deferCG && deferCG.alpha.Approximately(1f); }
        set {
            if (deferCG) {
                deferCG.alpha = value ? 1f : 0f;
            }
        }
    }

    /// <summary>
    /// Count of player cards before the first enemy in the queue, used to size the defer glyph.
    /// </summary>
    int playerCount;

    GridLayoutGroup queueGrid;

    protected override void Awake() {
        base.Awake();
        if (deferUIGlyphRt) {
            deferCG = deferUIGlyphRt.gameObject.GetOrAddComponent<CanvasGroup>();
        }
        isDeferVisible = false;

        if (parent) {
            // Its cell size and spacing are read by showDeferGlyph.
            queueGrid = parent.GetComponentInChildren<GridLayoutGroup>();
        }
    }

    void OnEnable() {
        GameEvents.Events.instance.AddListener<GameEvents.UpdatedParticipantsEvent>(onUpdateParticipants);
        GameEvents.Events.instance.AddListener<GameEvents.StartMoveEvent>(onStartMove);
        GameEvents.Events.instance.AddListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.AddListener<GameEvents.PreloadBattleCards>(onPreloadBattleCards);
        GameEvents.Events.instance.AddListener<GameEvents.DeferTurnEvent>(onDeferTurn);
        GameEvents.Events.instance.AddListener<GameEvents.AddCompanionEvent>(onAddCompanion);
        GameEvents.Events.instance.AddListener<GameEvents.HideCharacterEvent>(onHideCharacter);
    }

    void OnDisable() {
        GameEvents.Events.instance.RemoveListener<GameEvents.UpdatedParticipantsEvent>(onUpdateParticipants);
        GameEvents.Events.instance.RemoveListener<GameEvents.StartMoveEvent>(onStartMove);
        GameEvents.Events.instance.RemoveListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.RemoveListener<GameEvents.PreloadBattleCards>(onPreloadBattleCards);
        GameEvents.Events.instance.RemoveListener<GameEvents.DeferTurnEvent>(onDeferTurn);
        GameEvents.Events.instance.RemoveListener<GameEvents.AddCompanionEvent>(onAddCompanion);
        GameEvents.Events.instance.RemoveListener<GameEvents.HideCharacterEvent>(onHideCharacter);
    }

    void Update() {
        // Catches queue changes that arrive without an event; updateQueue refreshes
        // currentParticipantsCount, so this fires once per change.
        if (currentParticipantsCount != BattleManager.ParticipantsQueue.Count) {
            updateQueue();
        }
    }

    /// <summary>
    /// The card is destroyed and its entry removed, so a later addCardToQueue for the same
    /// character builds a fresh card.
    /// </summary>
    void onHideCharacter(GameEvents.HideCharacterEvent e) {
        if (e.Character != null && reusableCards.ContainsKey(e.Character)) {
            var cg = reusableCards[e.Character];
            reusableCards.Remove(e.Character);
            Destroy(cg.gameObject);
        }
    }

    /// <summary>
    /// The companion's card starts hidden; half a second later updateQueue shows it if the
    /// companion is then alive, visible and in the queue.
    /// </summary>
    void onAddCompanion(GameEvents.AddCompanionEvent e) {
        addCardToQueue(e.Character);
        hideCard(e.Character);
        StartCoroutine(updateDelayed());
    }

    void onPreloadBattleCards(GameEvents.PreloadBattleCards e) {
        StartCoroutine(preload());
    }

    void onDeferTurn(GameEvents.DeferTurnEvent e) {
        updateQueue();
    }

    void onStartMove(GameEvents.StartMoveEvent e) {
        updateQueue();
    }

    void onDeath(GameEvents.DeathEvent e) {
        updateQueue();
    }

    void onUpdateParticipants(GameEvents.UpdatedParticipantsEvent e) {
        updateQueue();
    }

    /// <summary>
    /// Builds a card from the grid, hands it the character via SendMessage (which logs an error if
    /// nothing on the card handles SetCharacter), and caches its CanvasGroup; returns null for a
    /// null or already carded character.
    /// </summary>
    GameObject addCardToQueue(Character character) {
        if (character != null && !reusableCards.ContainsKey(character)) {
            var card = addToGrid();
            card.SendMessage("SetCharacter", character);
            reusableCards.Add(character, card.GetOrAddComponent<CanvasGroup>());
            return card;
        }
        return null;
    }

    /// <summary>
    /// Does nothing; the only clearing of the grid in this class is preload destroying the parent's
    /// children.
    /// </summary>
    protected override void clearGrid(bool remove = false) {
        //nothing
    }

    void showEnemy(bool show = true) {
        if (hiddenEnemyCard) {
            hiddenEnemyCard.alpha = show ? 1f : 0f;
            hiddenEnemyCard.interactable = show;
            // Moving to last sibling places the enemy card after the cards shown before it in
            // updateQueue's walk.
            hiddenEnemyCard.transform.SetAsLastSibling();
        }
    }

    void hideEnemy() {
        showEnemy(false);
    }

    /// <summary>
    /// Unknown characters are ignored; every call moves the card to last sibling, so the order of
    /// calls becomes the visual order.
    /// </summary>
    void showCard(Character character, bool show = true) {
        if (reusableCards.ContainsKey(character)) {
            reusableCards[character].alpha = show ? 1f : 0f;
            reusableCards[character].interactable = show;
            reusableCards[character].transform.SetAsLastSibling();
        }
    }

    void hideCard(Character character) {
        showCard(character, false);
    }

    /// <summary>
    /// The glyph is reset to hidden and then shown only when deferring is allowed. Its width then
    /// spans playerCount cells plus spacing, for example 2 players with 100-wide cells and 10
    /// spacing give 220; its height is unchanged.
    /// </summary>
    void showDeferGlyph() {
        isDeferVisible = false;
        if (isDeferVisible != canDefer) {
            isDeferVisible = canDefer;
            if (canDefer) {
                deferUIGlyphRt.sizeDelta = new Vector2(playerCount * queueGrid.cellSize.x + playerCount * queueGrid.spacing.x, deferUIGlyphRt.sizeDelta.y);
            }
        }
    }

    /// <summary>
    /// Queue length seen by the last updateQueue; Update compares against it.
    /// </summary>
    int currentParticipantsCount;

    IEnumerator updateDelayed() {
        yield return new WaitForSeconds(0.5f);
        updateQueue();
    }

    /// <summary>
    /// Destroyed children go at the end of the frame, before the cards added below are laid out.
    /// </summary>
    IEnumerator preload() {
        CardsPopulating = true;

        foreach (Transform t in parent) {
            Destroy(t.gameObject);
        }

        // With no game in play (the demo) the squad is the one placed in the arena.
        foreach (Character c in GameState.Team ?? ArenaManager.GetTeam(Tags.player).ToList()) {
            // Yields after each card, so a team of n members takes n frames to build.
            addCardToQueue(c);
            yield return null;
        }

        yield return null;

        // The enemy card is a single existing object reparented after the team cards and kept
        // hidden until updateQueue finds a live enemy.
        hiddenEnemyCard = hiddenEnemy.GetOrAddComponent<CanvasGroup>();
        hiddenEnemy.transform.SetParent(parent);
        hideEnemy();

        CardsPopulating = false;
    }

    /// <summary>
    /// Enemies qualify only when visible and alive; any other non-null character qualifies.
    /// </summary>
    bool canAdd(Character character) {
        if (character != null && character.CompareTag("Enemy")) {
            return character.IsVisible && !character.Dead;
        }
        if (character != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks the queue in order. Each live, visible player character with a card is shown and moved
    /// to the end. The first live enemy shows the enemy card at that point, without any visibility
    /// check. For example, the queue [P1, P2, E1, P3] shows P1, then P2, then the enemy card, then
    /// P3, and playerCount becomes 2.
    /// </summary>
    void updateQueue() {
        bool playerFound = false;
        bool enemyFound = false;

        List<Character> cardsToHide = new List<Character>();
        playerCount = 0;

        foreach (var character in BattleManager.ParticipantsQueue) {
            if (character.IsPlayerCharacter
                && !character.Dead
                && reusableCards.ContainsKey(character)
                && character.IsVisible) {

                showCard(character, true);
                if (!playerFound && !enemyFound) {
                    // Counting stops once an enemy has been found.
                    playerCount++;
                }
            }
            else if (!character.Dead && !enemyFound && character.IsEnemyCharacter) {
                showEnemy(hiddenEnemyCard);
                enemyFound = true;
            }
        }

        currentParticipantsCount = BattleManager.ParticipantsQueue.Count;

        //find cards that need hiding
        cardsToHide.AddRange(reusableCards.Keys.Where(c => c.Dead));

        // Only dead characters' cards are hidden; cards of characters that left the queue or
        // turned invisible stay as they were.
        foreach (Character c in cardsToHide) {
            hideCard(c);
        }

        // With no live enemy in the queue, the enemy card is hidden.
        if (!enemyFound) {
            hideEnemy();
        }

        showDeferGlyph();
    }
        
    /// <summary>
    /// Raises the CharacterSwitching tutorial box only outside the tutorial scene, at high alert
    /// level, and while deferring is allowed.
    /// </summary>
    void showCharacterSwitchTip() {
        if (!GameManager.IsTutorialScene && AlertLevelManager.currentLevel == AlertLevel.High && canDefer) {
            GameEvents.Events.instance.Raise(new GameEvents.ShowTutorialBoxEvent() {
                Key = "CharacterSwitching"
            });
        }
    }
}
