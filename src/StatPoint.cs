/*
 * Draws one clickable point in a stat or class upgrade row. The point is tied to a stat type or a
 * class and holds its value and a minimum. On each matching ChangeStatPointEvent it redraws
 * itself: full alpha when reached, half alpha otherwise, and a pulse for reached points above the
 * minimum. Clicks raise ClickStatPointEvent, and hover or selection shows help for the skill
 * unlocked at this point's value.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using GameEvents;

public class StatPoint : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    GameObject skillSymbol;

    [SerializeField]
    Image image;

    PlayerStat.Type type;

    Character.ClassType klass;

    public Action OnSelectEvent;
    public Action OnClickEvent;

    int value;
	int minValue;

    SkillAsset skill;

    Button button;
    bool isSelected;

    void Awake()
    {
		if (image == null)
		{
			image = GetComponent<Image>();
		}

		button = GetComponent<Button>();

		if (button)
		{
			button.onClick.AddListener(onClick);
		}

		if (skillSymbol)
        {
			skillSymbol.SetActive(false);
		}
    }

    void OnEnable()
    {
        Events.instance.AddListener<ChangeStatPointEvent>(onChangePoints);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<ChangeStatPointEvent>(onChangePoints);
    }

    void Update()
    {
        // While the point is selected on a non-interactable button, the graphic is set back to the
        // normal colour and the flag is cleared; this happens once, when the colours first differ.
        if (button && isSelected && !button.interactable)
        {
            if (!Utils.Approximately(button.targetGraphic.color, button.colors.normalColor))
            {
                button.targetGraphic.color = button.colors.normalColor;
                isSelected = false;
            }
        }
    }

    void OnDestroy()
    {
        DOTween.Kill(this);
    }

    void onChangePoints(ChangeStatPointEvent e)
    {
		// A stat point matches on its stat type and a class point on its class. None never
		// matches, so a point with neither set ignores every change.
		if ((type != PlayerStat.Type.None && type == e.Type) || (klass != Character.ClassType.None && klass == e.Class))
		{
			SetCurrentValue(e.NewValue);
		}
    }

    void setSkill()
    {
		// The skill is the first whose stat (or, failing that, class) matches and whose level
		// equals this point's value. At value 0 the previous skill is kept, and the symbol follows
		// it.
		if (type != PlayerStat.Type.None && value > 0)
		{
			skill = AssetFinder.AllSkills.Where(s => s.Stat == type && s.Level == value).FirstOrDefault();
		}
		else if (klass != Character.ClassType.None && value > 0)
		{
            skill = AssetFinder.AllSkills.Where(s => s.Class == klass && s.Level == value).FirstOrDefault();
		}

        if (skillSymbol)
        {
            skillSymbol.SetActive(skill != null);
        }
    }

	public void SetStatType(PlayerStat.Type type)
	{
		this.type = type;
        setSkill();
    }

    public void SetClass(CharacterClass klass)
    {
        this.klass = klass.Class;
    }

    public void SetValue(int value)
    {
        this.value = value;
        setSkill();
    }

    public void SetMinValue(int minValue)
    {
        this.minValue = minValue;
    }

    public void SetCurrentValue(int currentValue)
    {
        // Any running pulse is killed first, so repeated updates never stack tweens. With value 3
        // and minValue 2, a current value of 4 gives full alpha and a pulse down to 0.5, and a
        // current value of 2 gives half alpha. A point with value 2 at current value 4 is full but
        // does not pulse, since 2 is not above the minimum.
        DOTween.Kill(this);

        if (value > 0)
        {
            if (image)
            {
                image.color = Utils.GetColorTransparent(image.color, value <= currentValue ? 1 : 0.5f);
            }

            if (image && value <= currentValue && value > minValue)
            {
                image.DOFade(0.5f, 0.5f)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetId(this);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A Button on the point already calls onClick for the same click.
        if (!button)
        {
            onClick();
        }
    }

    void onClick()
    {
        // Points below the minimum raise no click event, but OnClickEvent still fires.
        if (value >= minValue)
        {
            Events.instance.Raise(new ClickStatPointEvent { Type = type, Class = klass, Value = value });
        }

        if (OnClickEvent != null)
        {
            OnClickEvent();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (skill != null)
        {
            Events.instance.Raise(new ShowHelpEvent { DisplayItem = skill, Value = value.ToString(), GO = gameObject });
        }
    }

    public void OnPointerExit(PointerEventData eventData)
	{
        Events.instance.Raise(new HideHelpEvent());
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (skill != null)
        {
            Events.instance.Raise(new ShowHelpEvent { DisplayItem = skill, Value = value.ToString(), GO = gameObject });
        }

        if (OnSelectEvent != null)
        {
            OnSelectEvent();
        }

        isSelected = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Events.instance.Raise(new HideHelpEvent());
        isSelected = false;
    }
}
