using UnityEngine;
using UnityEngine.UI;

public abstract class MapNodeDetails : MonoBehaviour
{
  [SerializeField]
  RectTransform parent;
  [SerializeField]
  GameObject hoverPrefab;

  [SerializeField]
  GameObject objectiveHoverPrefab;

  protected virtual void Awake()
  {
    clearNodeCards();
  }

  /// <summary>
  /// The objective card is used when an active objective's goal area is this node or when the node
  /// is a Mission; otherwise the plain hover card is used.
  /// </summary>
  protected void showNodeCard(RectTransform relativeRt, IScreenNode node, Objective objective)
  {
    GameObject hoverCardPrefab = null;

    if (objectiveHoverPrefab &&
        objective != null &&
        objective.Active &&
       (node is MapArea area && ReferenceEquals(objective.GoalMapArea, area) || 
       node is Mission))
    {
      hoverCardPrefab = UIUtils.InstantiatePrefab(objectiveHoverPrefab, parent);
      // SetNode is sent and the card positioned only if the new instance is active in the
      // hierarchy.
      if (hoverCardPrefab.activeInHierarchy)
      {
        hoverCardPrefab.SendMessage("SetNode", node);
      }
    }
    else if (hoverPrefab)
    {
      hoverCardPrefab = UIUtils.InstantiatePrefab(hoverPrefab, parent);
      if (hoverCardPrefab.activeInHierarchy)
      {
        hoverCardPrefab.SendMessage("SetNode", node);
      }
    }

    if (hoverCardPrefab != null &&
        hoverCardPrefab.activeInHierarchy)
    {
      RectTransform hoverRt = hoverCardPrefab.GetComponent<RectTransform>();
      UIUtils.PositionHoverBox(relativeRt, hoverRt, parent);
    }
  }

  protected void clearNodeCards()
  {
    parent.ClearChildren();
  }

  
  // get 0 or 1 per axis, depending on the side of the anchored position
  Vector2 getAdjustedPivot(RectTransform rect)
  {
    float x = rect.anchoredPosition.x > 0 ? 1f : 0;
    float y = rect.anchoredPosition.y > 0 ? 1f : 0;
    return new Vector2(x, y);
  }
}
