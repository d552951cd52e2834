/*
 * Drives the context panel over a targeted entity. The panel holds a hit-chance readout against
 * the current player, a dodge readout and an animated selection marker. Awake activates each
 * assigned element and gives it a CanvasGroup, and from then on visibility is switched only
 * through alpha. Select stores the entity, shows the panel and starts a looping scale tween tagged
 * with this component. Hide kills that tween and resets the scale so that another Select can run.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TargetContextUI : MonoBehaviour, IContextUI, ICharacter
{
    [SerializeField]
    private GameObject statDisplay;
    [SerializeField]
    private TextMeshProUGUI statValue;
    [SerializeField]
    private Image statIcon;
    [SerializeField]
    private GameObject selectionElement;    
    [SerializeField]
    private GameObject statParent;
    [SerializeField]
    private GameObject dodgeParent;
    [SerializeField]
    private TextMeshProUGUI dodgeValue;
    

    private CanvasGroup statCG;
    private CanvasGroup statParentCG;
    private CanvasGroup selectionCG;
    private CanvasGroup dodgeCG;

    private Character character;
    private IEntity entity;

    /// <summary>
    /// An element counts as visible when its alpha is approximately 1. An unassigned element reads
    /// as hidden and ignores writes.
    /// </summary>
    private bool isStatVisible
    {
        get => statCG && statCG.alpha.Approximately(1);
        set
        {
            if (statCG) statCG.alpha = value ? 1 : 0;
        }
    }

    private bool isStatParentVisible
    {
        get => statParentCG && statParentCG.alpha.Approximately(1);
        set
        {
            if (statParentCG) statParentCG.alpha = value ? 1 : 0;
        }
    }

    private bool isSelectionVisible
    {
        get => selectionCG && selectionCG.alpha.Approximately(1);
        set
        {
            if (selectionCG) selectionCG.alpha = value ? 1 : 0;
        }
    }

    private bool isDodgeVisible
    {
        get => dodgeCG && dodgeCG.alpha.Approximately(1);
        set
        {
            if (dodgeCG)
            {
                dodgeCG.alpha = value ? 1 : 0;
            }
        }
    }

    #region LifeCycle
    private void Awake()
    {
        // Each element is kept active, so CanvasGroup alpha alone controls whether it shows.
        if (statDisplay)
        {
            statDisplay.SetActive(true);
            statCG = statDisplay.GetOrAddComponent<CanvasGroup>();

        }

        if (statParent)
        {
            statParent.SetActive(true);
            statParentCG = statParent.GetOrAddComponent<CanvasGroup>();
        }

        if (selectionElement)
        {
            selectionElement.SetActive(true);
            selectionCG = selectionElement.GetOrAddComponent<CanvasGroup>();
        }

        if (dodgeParent)
        {
            dodgeParent.SetActive(true);
            dodgeCG = dodgeParent.GetOrAddComponent<CanvasGroup>();
        }

    }
    #endregion

    /// <summary>
    /// Only stores the character. entity is left untouched, so setStatValue keeps using the last
    /// entity that was set.
    /// </summary>
    public void SetCharacter(Character details)
    {
        character = details;
    }

    public void SetEntity(IEntity entity)
    {
        this.entity = entity;
        // An entity that is no Character leaves no earlier character behind.
        character = entity as Character;
        // SendMessage also reaches SetCharacter on this component, so the character is stored
        // again alongside any other receivers.
        if (entity is Character) gameObject.SendMessage("SetCharacter", (Character)entity);
    }

    public void Show()
    {
        isStatVisible = true;

        // A stored character (the entity itself, when it is one) is sent as a character.
        if(character != null)
        {
            // Other components on the same object receive the stored character or entity through
            // SendMessage.
            gameObject.SendMessage("SetCharacter", character);
        }
        else if(entity != null)
        {
            gameObject.SendMessage("SetEntity", entity);
        }

        // The hit-chance parent is hidden here, and setStatValue shows it again only when a
        // readout applies.
        isStatParentVisible = false;
        isSelectionVisible = false;
        setStatValue();
    }

    public void Hide()
    {
        isStatVisible = false;

        //Stop Animation and reset scale
        if (selectionElement)
        {
            // Kills the tweens that use this component as their id without completing them, so the
            // scale has to be reset by hand.
            DOTween.Kill(this, false);

            selectionElement.transform.localScale = new Vector3(1, 1, 1);

            isSelectionAnimationRunning = false;
        }
    }

    private bool isSelectionAnimationRunning;

    public void Select(IEntity entity)
    {
        // While the marker animation is running, further selections are ignored until Hide is
        // called.
        if (isSelectionAnimationRunning) return;

        SetEntity(entity);
        Show();
        isSelectionVisible = true;

        if (selectionElement)
        {
            // Scales the marker to 1.25 over half a second and back, looping without end.
            selectionElement.transform.DOScale(1.25f, .5f)
                .SetLoops(-1, LoopType.Yoyo)
                .SetId(this);
        }

        setStatValue();
        isSelectionAnimationRunning = true;
    }

    public void Select(Vector3 location) { }

    private void setStatValue()
    {
        // Hit chance is shown only when the current player is player-controlled. It is computed
        // with that player as the attacker and the entity as the defender.
        if (statValue && entity != null && ArenaManager.CurrentPlayer != null && ArenaManager.CurrentPlayer.IsPlayerCharacter)
        {
            isStatParentVisible = true;
            var hitChance = new HitChance
            {
                Attacker = ArenaManager.CurrentPlayer,
                Defender = entity
            };

            statValue.text = $"{hitChance.ChanceToHit}%";
            // The quality color is forced to full opacity for both the text and the icon.
            statValue.color = Utils.GetColorTransparent(hitChance.QualityColor, 1f);

            if (statIcon)
            {
                statIcon.color = Utils.GetColorTransparent(hitChance.QualityColor, 1f);
            }
        }
        else
        {
            isStatParentVisible = false;
        }

        // When any of these inputs is missing, the dodge readout keeps its previous visibility.
        if (dodgeParent && dodgeValue && entity != null && ArenaManager.CurrentPlayer != null)
        {
            var dodge = entity.GetTotalStatValue(PlayerStat.Type.Dodge);

            // A dodge of 0 hides the readout, and the text is updated only while the readout is
            // shown.
            isDodgeVisible = dodge > 0;

            if (dodge > 0)
            {
                dodgeValue.text = $"{dodge}%";
            }
        }
    }

}
