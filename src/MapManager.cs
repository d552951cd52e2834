/*
 * Base component that draws a screen map of nodes into UI containers, moves a player marker
 * between connected nodes and draws connection lines, all driven by global game events. SetMap
 * starts a coroutine that clears the containers and sizes them to the map grid. It then spawns one
 * object per node, wires explicit grid navigation, reveals the nodes one by one, places the marker
 * and raises UpdateMapEvent. Selecting a connected node raises a move event, which tweens the
 * marker and locks input until the tween ends. On completion it raises an event that sets the new
 * current node, and the resulting UpdateMapEvent redraws the active lines. Listeners exist only
 * between OnEnable and OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Scripts.Core.Tools.UIShapes;
using UnityEngine;
using UnityEngine.UI;

public abstract class MapManager : MonoBehaviour
{
  [SerializeField]
  protected RectTransform parent;
  [SerializeField]
  protected RectTransform hoverLineParent;
  [SerializeField]
  protected RectTransform activeLineParent;
  [SerializeField]
  protected GameObject mapNodePrefab;
  [SerializeField]
  protected GameObject playerNodePrefab;
  [SerializeField]
  protected GameObject connectionLinePrefab;

  /// <summary>
  /// Must be set through SetMap before node events arrive, since the handlers dereference it
  /// without a null check.
  /// </summary>
  protected IScreenMap map;

  /// <summary>
  /// True while a move tween runs; it makes both onSelectNode and onMovePlayer ignore new requests.
  /// </summary>
  protected bool   isMovementLocked;
  RectTransform    playerRT;
  Image            playerRtIcon;
  bool             isMoving;
  /// <summary>
  /// False while showMapNodes runs; during that time a move event only records the node as current
  /// and does not animate.
  /// </summary>
  protected bool   isMapDrawn;
  /// <summary>
  /// Nearest UIPanel among the parents, used for default and current selection; methods other than
  /// showMapNodes use it unchecked.
  /// </summary>
  UIPanel          panel;

  protected virtual void Awake()
  {
    // Removes any children already present in the containers before the first map is drawn.
    clearMap();
    panel = GetComponentInParent<UIPanel>();
  }

  protected virtual void OnEnable()
  { 
    isMoving         = false;
    isMovementLocked = false;
    GameEvents.Events.instance.AddListener<GameEvents.PlayerNodeMoveEvent>(onMovePlayer);
    GameEvents.Events.instance.AddListener<GameEvents.HoverMapNodeEvent>(onHoverNode);
    GameEvents.Events.instance.AddListener<GameEvents.SelectMapNodeEvent>(onSelectNode);
    GameEvents.Events.instance.AddListener<GameEvents.PlayerNodeMoveCompleteEvent>(onMoveComplete);
    GameEvents.Events.instance.AddListener<GameEvents.ClearMapEvent>(onClearMap);
    GameEvents.Events.instance.AddListener<GameEvents.UpdateMapEvent>(onUpdateMap);
    GameEvents.Events.instance.AddListener<GameEvents.ShowCharacterEvent>(onShowCharacter);
  }

  protected virtual void OnDisable()
  {
    GameEvents.Events.instance.RemoveListener<GameEvents.PlayerNodeMoveEvent>(onMovePlayer);
    GameEvents.Events.instance.RemoveListener<GameEvents.HoverMapNodeEvent>(onHoverNode);
    GameEvents.Events.instance.RemoveListener<GameEvents.SelectMapNodeEvent>(onSelectNode);
    GameEvents.Events.instance.RemoveListener<GameEvents.PlayerNodeMoveCompleteEvent>(onMoveComplete);
    GameEvents.Events.instance.RemoveListener<GameEvents.ClearMapEvent>(onClearMap);
    GameEvents.Events.instance.RemoveListener<GameEvents.UpdateMapEvent>(onUpdateMap);
    GameEvents.Events.instance.RemoveListener<GameEvents.ShowCharacterEvent>(onShowCharacter);
  }

  protected virtual void Start() {}

  void onShowCharacter(GameEvents.ShowCharacterEvent e)
  {
    // A character event with no character clears the panel's selection.
    if (e.Character == null)
    {
      panel.Select(null);
    }
  }

  protected virtual void onUpdateMap(GameEvents.UpdateMapEvent e)
  {
    // Several managers may share the global event, so only updates for this manager's own map
    // object are handled.
    if (ReferenceEquals(map, e.Map))
    {
      updateMap();
    }
  }

  void onClearMap(GameEvents.ClearMapEvent e)
  {
    clearMap();    
  }

  protected virtual void onSelectNode(GameEvents.SelectMapNodeEvent e)
  {
    // A move is requested only to nodes whose names appear in the current node's connections. For
    // example, with current connections {"B","C"}, clicking "D" does nothing.
    if (!isMovementLocked && map.CurrentNode.NodeConnections.Contains(e.Node.NodeName))
    {
      GameEvents.Events.instance.Raise(new GameEvents.PlayerNodeMoveEvent{ Node = e.Node });
    }
  }

  protected virtual void onHoverNode(GameEvents.HoverMapNodeEvent e)
  {
    // A null node, as raised on hover exit, or hovering the current node clears the hover lines;
    // any other node draws orange lines to its neighbours.
    if (e.Node != null &&
        !ReferenceEquals(e.Node, map.CurrentNode))
    {
      foreach (var node in e.Node.NodeConnections)
      {
        if (node == map.CurrentNode.NodeName)
        {
          // skip, the connection to the current node
          // already displays an active line
          continue;
        }
        
        // First throws if a connection names a node that is missing from map.Nodes.
        IScreenNode next = map.Nodes.Where(m => m.NodeName == node).First();
        createLine(e.Node.Position, next.Position, hoverLineParent, GameColors.Orange);
      }
    }
    else
    {
      clearLines(hoverLineParent);
    }
  }

  protected virtual void onMovePlayer(GameEvents.PlayerNodeMoveEvent e)
  {
    Debug.LogFormat("onMovePlayer: player {0}, moving {1}, locked {2}, next node {3}", 
      playerRT != null, isMoving, isMovementLocked, !ReferenceEquals(map.CurrentNode, e.Node));

    // set position for first showing
    if (!isMapDrawn)
    {
      Debug.Log("set player initial position");
      // Before drawing finishes, the event only sets the starting node and default selection, so
      // showMapNodes can place the marker there without animation.
      map.CurrentNode = e.Node;
      panel.defaultSelect = e.Node.Object;
    }
    else if (!ReferenceEquals(map.CurrentNode, e.Node) &&
              playerRT != null &&
              !isMoving && !isMovementLocked)
    {
      // player icon direction
      Vector2 dir = (e.Node.Position - map.CurrentNode.Position).normalized;
      // The move direction is stored on the target node; the icon is mirrored when moving right.
      // From (0,0) to (100,0), dir is (1,0) and scale x becomes -1.
      e.Node.Direction = dir;

      playerRtIcon.transform
        .localScale = new Vector3(dir.x > 0 ? -1 : 1, 1, 1);

      // Both flags are set before the tween starts, so clicks during the 0.75 s animation are
      // ignored.
      isMoving         = true;
      isMovementLocked = true;

      // map.CurrentNode keeps the old node during the tween; it changes only when the completion
      // event reaches onMoveComplete.
      playerRT.DOAnchorPos(e.Node.Position, 0.75f).OnComplete(() =>
      {
        isMoving         = false;
        isMovementLocked = false;
        GameEvents.Events.instance.Raise(new GameEvents.PlayerNodeMoveCompleteEvent{ Node = e.Node });
      });
    }
  }

  protected virtual void onMoveComplete(GameEvents.PlayerNodeMoveCompleteEvent e)
  {
    setCurrentNode(e.Node);
  }

  void setCurrentNode(IScreenNode node)
  {
    map.CurrentNode = node;
    // update selected node
    panel.defaultSelect = node.Object;
    // This event returns to onUpdateMap, which redraws the active lines from the new current node.
    GameEvents.Events.instance.Raise(new GameEvents.UpdateMapEvent{ Map = map });
  }

  void connectCurrentNodes()
  {
    // Active lines are rebuilt from scratch, one bright blue line per connection of the current
    // node.
    if (activeLineParent && map.CurrentNode != null)
    {
      clearLines(activeLineParent);

      foreach (var node in map.CurrentNode.NodeConnections)
      {
        IScreenNode next = map.Nodes.Where(m => m.NodeName == node).First();
        createLine(map.CurrentNode.Position, next.Position, activeLineParent, GameColors.BlueBright);
      }
    }
  }

  bool isPreviousWorldNodeComplete(string node)
  {
    return map.Nodes.Where(a => a.NodeName == node && a.Completed).Any();
  }

  void updateMap()
  {
    connectCurrentNodes();
  }

  void clearMap()
  {
    // The marker is a child of parent, so it is removed along with the nodes; each container is
    // optional.
    if (parent)
    {
      parent.ClearChildren();
    }

    if (activeLineParent)
    {
      clearLines(activeLineParent);
    }

    if (hoverLineParent)
    {
      clearLines(hoverLineParent);
    }
  }

  protected void clearLines(Transform lineParent)
  {
    if (lineParent)
    {
      lineParent.ClearChildren();
    }
  }

  public virtual void SetMap(IScreenMap map)
  {
    this.map = map;
    StartCoroutine(showMapNodes(map.Nodes));
  }

  protected IEnumerator showMapNodes(List<IScreenNode> nodes)
  {
    Debug.Log("show nodes " + nodes.Count);
    // Until the end of this coroutine, move events only set the start position.
    isMapDrawn = false;

    clearMap();
    sizeMapAreas();

    // Nodes are revealed outward from the start node. With start at (0,0), (1,0) has a squared
    // distance of 1 and comes before (1,1) with 2. The query is deferred and is re-evaluated by
    // each loop below, giving the same order each time.
    var orderedNodes = nodes.OrderBy(n => (map.StartNode.GridLocation - n.GridLocation).sqrMagnitude);
    yield return null; // wait for size update

    foreach (var node in orderedNodes)
    {
      // Objects start inactive so they can be revealed in order later; node.Object is read by
      // navigation and selection.
      node.Object = createMapNode(node);
      if (panel && ReferenceEquals(map.CurrentNode, node))
      {
        panel.defaultSelect = node.Object;
      }

      node.Object.SetActive(false);
    }

    // create navigation
    foreach (var node in orderedNodes)
    {
      // Navigation runs only after every object exists, because getNodeNav reads the neighbours'
      // Objects.
      var btn     = node.Object.GetComponent<Button>();
      btn.navigation = getNodeNav(node);
    }

    foreach (var node in orderedNodes)
    {
      // At 0.0125 s per node, 80 nodes take one second to appear.
      node.Object.SetActive(true);

      // delay
      yield return new WaitForSeconds(0.0125f);
    }

    if (playerNodePrefab)
    {
      GameObject go = UIUtils.InstantiatePrefab(playerNodePrefab, parent);
      go.transform.SetAsFirstSibling();
      playerRT     = go.GetComponent<RectTransform>();
      playerRtIcon = go.GetComponentInChildren<Image>();
      // Requires map.CurrentNode to be set by now, usually by an earlier move event.
      playerRT.anchoredPosition = map.CurrentNode.Position;
      // The marker ends as the last sibling, so it renders above the node objects.
      go.transform.SetAsLastSibling();

      if (GameState.CurrentObjective != null &&
          GameState.CurrentObjective.Inventory.Sub != null)
      {
        // The marker sprite is replaced by the current objective's sub icon when one exists.
        go.GetComponentInChildren<Image>().sprite =
        GameState.CurrentObjective.Inventory.Sub.PlayerIcon;
      }
    }

    yield return new WaitForSeconds(0.1f);
    if (panel)
    {
      panel.Select(map.CurrentNode.Object);
    }

    // Draws the active lines, then enables animated moves and runs the subclass hook.
    GameEvents.Events.instance.Raise(new GameEvents.UpdateMapEvent{ Map = map });
    isMapDrawn = true;
    mapDrawCompleted();
  }

  protected virtual void mapDrawCompleted()
  {

  }

  protected void sizeMapAreas()
  {
    if (parent)
    {
      // All containers get the grid size, so node positions and line points share one coordinate
      // space.
      parent.sizeDelta = map.GridArea;
    }

    if (hoverLineParent)
    {
      hoverLineParent.sizeDelta = map.GridArea;
    }

    if (activeLineParent)
    {
      activeLineParent.sizeDelta = map.GridArea;
    }
  }

  protected virtual GameObject createMapNode(IScreenNode node)
  {
    GameObject go = UIUtils.InstantiatePrefab(mapNodePrefab, parent, node.Position);
    // SendMessage with default options expects a component on the prefab with a SetNode method,
    // such as MapNodeDisplay.
    go.SendMessage("SetNode", node);

    return go;
  }

  protected void createLine(Vector2 origin, Vector2 destination, Transform lineParent,
    Color color, float width = 1f)
  {
    if (lineParent)
    {
      GameObject go     = UIUtils.InstantiatePrefab(connectionLinePrefab, lineParent);
      UILine     uiLine = go.GetComponent<UILine>();
      // A line from origin to destination, placed under the given container so that clearing the
      // container removes it.
      uiLine.Positions = new List<Vector2>
      {                                                          
        origin      + new Vector2(0f, 0f),
        destination + new Vector2(0f, 0f)
      };

      uiLine.color = color;
      uiLine.Width = width;
    }
  }

  // NODES
  Navigation getNodeNav(IScreenNode node)
  {
    // A neighbour is a node one grid step away on one axis with an equal coordinate on the other
    // axis; up is +1 y. For a node at (2,3), up is (2,4) and left is (1,3). With no match, that
    // direction is null and navigation stops there.
    IScreenNode up    = map.Nodes.FirstOrDefault(n => n.GridLocation.x.Approximately(node.GridLocation.x) &&
                                                      (n.GridLocation.y-node.GridLocation.y).Approximately(1f));

    IScreenNode down  = map.Nodes.FirstOrDefault(n => n.GridLocation.x.Approximately(node.GridLocation.x) &&
                                                      (n.GridLocation.y-node.GridLocation.y).Approximately(-1f));

    IScreenNode right = map.Nodes.FirstOrDefault(n => n.GridLocation.y.Approximately(node.GridLocation.y) &&
                                                     (n.GridLocation.x-node.GridLocation.x).Approximately(1f));

    IScreenNode left  = map.Nodes.FirstOrDefault(n => n.GridLocation.y.Approximately(node.GridLocation.y) &&
                                                     (n.GridLocation.x-node.GridLocation.x).Approximately(-1f));


    return new Navigation
    {
      mode          = Navigation.Mode.Explicit,
      selectOnUp    = up    != null ? up.Object.GetComponent<Selectable>()    : null,
      selectOnDown  = down  != null ? down.Object.GetComponent<Selectable>()  : null,
      selectOnLeft  = left  != null ? left.Object.GetComponent<Selectable>()  : null,
      selectOnRight = right != null ? right.Object.GetComponent<Selectable>() : null
    };
   }

}
