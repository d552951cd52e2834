/*
 * Shows a card for whichever node is hovered and clears the previous card on every hover event and
 * every player move, so a hover with no node leaves no card.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapNodeDetailsHover : MapNodeDetails
{
  void OnEnable()
  {
    GameEvents.Events.instance.AddListener<GameEvents.HoverMapNodeEvent>(onHoverNode);
    GameEvents.Events.instance.AddListener<GameEvents.PlayerNodeMoveEvent>(onMovePlayer);
  }

  void OnDisable()
  {
    GameEvents.Events.instance.RemoveListener<GameEvents.HoverMapNodeEvent>(onHoverNode);
    GameEvents.Events.instance.RemoveListener<GameEvents.PlayerNodeMoveEvent>(onMovePlayer);
  }
  
  void onHoverNode(GameEvents.HoverMapNodeEvent e)
  {
    clearNodeCards();
    if (e.Node != null)
    {
      showNodeCard(e.RT, e.Node, e.Objective);
    }
  }

  void onMovePlayer(GameEvents.PlayerNodeMoveEvent e)
  {
    clearNodeCards();
  }
}
