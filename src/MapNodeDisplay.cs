/*
 * Button for one map node. A click raises a select event, and pointer enter/exit and controller
 * selection raise hover events. Each instance hears every hover event and highlights itself only
 * when the event names its own node. Its colour follows the node's IDisplay colour, which is
 * checked every frame and on node state updates.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapNodeDisplay : ButtonUI
{
  [SerializeField]
  Image image;

  bool         moving;  
  IScreenNode  node;
  IDisplay     displayNode;

  protected override void Awake()
  {
    base.Awake();
  }

  protected override void Update()
  {
    // update color if needed
    if (displayNode != null &&
        !CurrentColor.Approximately(displayNode.ColorDisplay))
    {
      updateNodeColor();
    }

    base.Update();
  }

	protected override void OnEnable()
	{
    GameEvents.Events.instance.AddListener<GameEvents.HoverMapNodeEvent>(onHover);
    GameEvents.Events.instance.AddListener<GameEvents.UpdateNodeStateEvent>(onUpdateNodeState);
    base.OnEnable();
	}

  protected override void OnDisable()
	{
    GameEvents.Events.instance.RemoveListener<GameEvents.HoverMapNodeEvent>(onHover);
    GameEvents.Events.instance.RemoveListener<GameEvents.UpdateNodeStateEvent>(onUpdateNodeState);
    base.OnDisable();
	}

  void onUpdateNodeState(GameEvents.UpdateNodeStateEvent e)
  {
    if (node != null)
    {
      updateNodeColor();
    }
  }

  void updateNodeColor()
  {
    if (!DefaultColor.Approximately(displayNode.ColorDisplay))
    {
      DefaultColor = displayNode.ColorDisplay;
    }

    // send message to any behaviours
    gameObject.SendMessage("SetNode", node, SendMessageOptions.DontRequireReceiver);
  }

  void onHover(GameEvents.HoverMapNodeEvent e)
  {
    // A hover event with no node matches no instance, so every node loses its highlight.
    if (ReferenceEquals(e.Node, node))
    {
      Hover = true;
      Selected = true;
      setIconState(node);
    }
    else
    {
      Hover    = false;
      Selected = false;
      setIconState(null);
    }
  }

  void setIconState(IScreenNode highlightedArea = null)
  {
    if (gameObject != null && gameObject.activeInHierarchy)
    {
      Selected = ReferenceEquals(node, highlightedArea);
      Pulse    = ReferenceEquals(node, highlightedArea);
    }
  }

  public void SetZone(Zone zone)
  {
    if (zone != null)
    {
      SetNode(zone);
    }
  }

  public void SetNode(IScreenNode node)
  {
    this.node = node;

    if (image)
    {
      image.SetNativeSize();
    }

    // The cast throws if the node does not implement IDisplay; node and displayNode are always set
    // together.
    displayNode = (IDisplay)node;
  }

  protected override void onClick()
  {
    GameEvents.Events.instance.Raise(new GameEvents.SelectMapNodeEvent{ Node = node });
  }

  public override void OnSelect(BaseEventData eventData)
  {
    // With a controller there is no pointer, so gaining selection stands in for hover.
    if (InputConsolidated.IsControllerInUse)
    {
      GameEvents.Events.instance.Raise(new GameEvents.HoverMapNodeEvent{ Node = node, Objective = node.Objective, GO = gameObject });
    }
    base.OnSelect(eventData);
  }

  public override void OnDeselect(BaseEventData eventData)
  {
    if (InputConsolidated.IsControllerInUse)
    {
      GameEvents.Events.instance.Raise(new GameEvents.HoverMapNodeEvent());
    }
  }

  protected override void onHoverEnter()
  {
    GameEvents.Events.instance.Raise(new GameEvents.HoverMapNodeEvent{ Node = node, Objective = node.Objective, GO = gameObject });
  }

  protected override void onHoverExit()
  {
    GameEvents.Events.instance.Raise(new GameEvents.HoverMapNodeEvent());
  }
}
