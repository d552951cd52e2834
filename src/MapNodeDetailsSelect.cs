/*
 * Shows a card in response to ShowMapNodeEvent and replaces any earlier card; an event with no
 * node only clears.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapNodeDetailsSelect : MapNodeDetails
{
  void OnEnable()
  {
    GameEvents.Events.instance.AddListener<GameEvents.ShowMapNodeEvent>(onSelectNode);
  }

  void OnDisable()
  {
    GameEvents.Events.instance.RemoveListener<GameEvents.ShowMapNodeEvent>(onSelectNode);
  }

  void onSelectNode(GameEvents.ShowMapNodeEvent e)
  {
    clearNodeCards();
    if (e.Node != null)
    {
      clearNodeCards();
      showNodeCard(e.RT, e.Node, e.Objective);
    }
  }
}
