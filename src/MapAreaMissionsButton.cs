/*
 * Button bound to one map area, shown and clickable only while that area is the game state's
 * current map area.
 */
using UnityEngine;

public class MapAreaMissionsButton : ButtonUI
{
  MapArea mapArea;

  public void SetMapArea(MapArea mapArea)
  {
    this.mapArea = mapArea;
    Interactable = GameState.CurrentMapArea == mapArea;
    Visible      = GameState.CurrentMapArea == mapArea;
  }

  protected override void onClick()
  {
    
  }
}
