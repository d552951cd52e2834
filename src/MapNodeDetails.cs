/*
 * Base for components that show a card describing a map node inside a container. An objective card
 * is used when the active objective's goal area is the node or the node is a mission; otherwise a
 * generic card is used. The card is positioned next to the given rect.
 */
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

  protected void showNodeCard(RectTransform relativeRt, IScreenNode node, Objective objective)
  {
    GameObject hoverCard = null;

    // Either prefab is optional; if neither applies, no card is shown.
    if (objectiveHoverPrefab &&
        objective != null &&
        objective.Active &&
       (node is MapArea area && ReferenceEquals(objective.GoalMapArea, area) || 
       node is Mission))
    {
      hoverCard = UIUtils.InstantiatePrefab(objectiveHoverPrefab, parent);
      // SetNode is sent only if the new card is active in the hierarchy, and only then is it
      // positioned.
      if (hoverCard.activeInHierarchy)
      {
        hoverCard.SendMessage("SetNode", node);
      }
    }
    else if (hoverPrefab)
    {
      hoverCard = UIUtils.InstantiatePrefab(hoverPrefab, parent);
      if (hoverCard.activeInHierarchy)
      {
        hoverCard.SendMessage("SetNode", node);
      }
    }

    if (hoverCard != null &&
        hoverCard.activeInHierarchy)
    {
      RectTransform hoverRt = hoverCard.GetComponent<RectTransform>();
      UIUtils.PositionHoverBox(relativeRt, hoverRt, parent);
    }
  }

  protected void clearNodeCards()
  {
    // Every child of the container is destroyed, so at most the newest card remains after
    // showNodeCard.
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
