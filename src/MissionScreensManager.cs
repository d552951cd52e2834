/*
 * Sets up the mission map view from the current game state and moves it between map areas. Startup
 * resets input to the map screen's panel, sends the objective to the zone map, and raises a map
 * transition whose completion callback loads the area into the screen. While enabled,
 * advance-to-area events run the same kind of transition for the requested area.
 */
using UnityEngine;
using Core;
using DG.Tweening;
using Data;
using UnityEngine.UI;

/// <summary>
/// Mission screens manager.
/// </summary>
public class MissionScreensManager : MonoBehaviour {

   #region Member Variables:

   [SerializeField]
   private GameObject screen;

   [SerializeField]
   private GameObject extras;

   [SerializeField]
   private ButtonUI openDatabaseButton;

   [SerializeField]
   private GameObject zoneMap;

   MapArea mapArea;
   Objective objective;
   Zone zone;

   #endregion

   #region Unity hooks:

   /// <summary>
   /// Startup this instance.
   /// </summary>
   public void Startup() {

      zone = GameState.CurrentZone;
      objective = GameState.CurrentObjective;
      mapArea = GameState.CurrentMapArea;

      if (openDatabaseButton) {
         openDatabaseButton.Interactable = true;
      }
      UIPanel panel = screen.gameObject.GetOrAddComponent<UIPanel>();
      if (panel) {
         InputConsolidated.ResetPanels(panel);
         panel.Startup();
      }

      if (zoneMap) {
         zoneMap.SendMessage("SetObjective", objective);
      }
      if (screen) {
         // The callback reads GameState.CurrentMapArea when the transition completes, not the
         // value cached above. It also requests the AreaMap tutorial box.
         TweenCallback onComplete = () => {
            screen.SendMessage("SetMapArea", GameState.CurrentMapArea);
            GameEvents.Events.instance.Raise(new GameEvents.ShowTutorialBoxEvent { Key = "AreaMap" });
         };
         GameEvents.Events.instance.Raise(new GameEvents.TransitionMapEvent { Zone = GameState.CurrentZone, MapArea = GameState.CurrentMapArea, OnComplete = onComplete });
         GameEvents.Events.instance.Raise(new GameEvents.ClearMapEvent());
      }
   }

   private void OnEnable() {
      GameEvents.Events.instance.AddListener<GameEvents.AdvanceToMapAreaEvent>(onAdvanceArea);
   }

   private void OnDisable() {
      GameEvents.Events.instance.RemoveListener<GameEvents.AdvanceToMapAreaEvent>(onAdvanceArea);
   }

   /// <summary>
   /// The zone stays the current one and only the area changes. The screen receives the requested
   /// area once the transition completes, with no tutorial box.
   /// </summary>
   private void onAdvanceArea(GameEvents.AdvanceToMapAreaEvent e) {
      Debug.LogFormat("onAdvanceArea to {0} in {1}", e.MapArea.NameDisplay, GameState.CurrentZone.NameDisplay);
      GameEvents.Events.instance.Raise(new GameEvents.TransitionMapEvent { Zone = GameState.CurrentZone, MapArea = e.MapArea, OnComplete = () => {
            screen.SendMessage("SetMapArea", e.MapArea);
         } });
   }
   #endregion
}
