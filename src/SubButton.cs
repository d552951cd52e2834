using GameEvents;
using UnityEngine.EventSystems;

/// <summary>
/// A sub in the sub list: a click shows it (ShowSubEvent; showing the shown sub again selects it),
/// and controller focus previews it (PreviewSubEvent).
/// </summary>
public class SubButton : ButtonUI
{
    private Sub sub;

    public void SetSub(Sub sub)
    {
        this.sub = sub;
    }

    protected override void onClick()
    {
        if (sub != null)
        {
            Events.instance.Raise(new ShowSubEvent { Sub = sub });
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (InputConsolidated.IsControllerInUse && sub != null)
        {
            Events.instance.Raise(new PreviewSubEvent { Sub = sub });
        }
    }
}
