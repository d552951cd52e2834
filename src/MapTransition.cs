using GameEvents;
using UnityEngine;

/// <summary>
/// Tracks which level the campaign map shows. A TransitionMapEvent with a map area moves to the
/// area view, any other to the zone view; its OnComplete runs once the view is set.
/// </summary>
public class MapTransition : MonoBehaviour
{
    public enum ViewLevel
    {
        None,
        Zone,
        Area
    }

    public static ViewLevel View { get; private set; }

    void OnEnable()
    {
        Events.instance.AddListener<TransitionMapEvent>(onTransitionMap);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<TransitionMapEvent>(onTransitionMap);
    }

    void onTransitionMap(TransitionMapEvent e)
    {
        View = e.MapArea != null ? ViewLevel.Area : ViewLevel.Zone;
        if (e.OnComplete != null)
        {
            e.OnComplete();
        }
    }
}
