using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Script Name: TargetButton
/// </summary>
/// <description>
/// This script manages the behaviour of buttons to select the target.
/// </description>
public class TargetButton : ButtonUI
{
    private Image[] icons;

    private Character character;

    protected override void Awake()
    {
        icons = GetComponentsInChildren<Image>();
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        GameEvents.Events.instance.AddListener<GameEvents.SelectEvent>(onSelect);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GameEvents.Events.instance.RemoveListener<GameEvents.SelectEvent>(onSelect);
    }

    private void onSelect(GameEvents.SelectEvent e)
    {
        if (e.Selected == character)
        {
            // Pulses forever while this target is selected, until a later selection kills the
            // tween; selected again, it keeps the pulse it has.
            if (!DOTween.IsTweening(rt))
            {
                rt.DOScale(1.25f, 0.25f).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            // Completes and kills the running tween, then resets the scale so no partial pulse
            // remains.
            rt.DOKill(true);
            rt.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    protected override void onClick()
    {
        GameEvents.Events.instance.Raise(new GameEvents.SelectEvent { Selected = character });
    }

    public void SetSummary(HitChance summary)
    {
        if (summary.Defender is Character)
        {
            character = (Character)summary.Defender;
            foreach (Image icon in icons)
            {
                icon.color = getIconColor(summary.ChanceToHit);
            }
        }
        else
        {
            // Only character defenders get a target button; any other defender hides it.
            gameObject.SetActive(false);
        }
    }

    private Color getIconColor(int hitChance)
    {
        // A chance of 65 or more shows yellow; anything lower shows red.
        if (hitChance >= GameSettings.GoodShot)
        {
            return GameColors.Yellow;
        }
        else
        {
            return GameColors.Red;
        }
    }
}
