using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Data;


/// <summary>
/// Screen manager.
/// </summary>
public abstract class ScreenManager<T> : MonoBehaviour {

   #region Serialized Unity Inspector Fields :

   /// <summary>
   /// Screen objects are looked up among this transform's direct children; when left unassigned,
   /// the manager's own transform is used.
   /// </summary>
   [SerializeField]
   protected Transform parent;

   #endregion

   #region Member Variables:

   /// <summary>
   /// Holds only the enum values that have a matching child, so a value with no child object is
   /// simply absent.
   /// </summary>
   private Dictionary<T, GameObject> screens;

   protected T open;
   private bool started;
   private bool isScreenTransitioning;

   #endregion

   #region Abstract Functions:

   protected abstract void startupScreen(T screen);

   /// <summary>
   /// The start screen.
   /// </summary>
   /// <returns>The start screen.</returns>
   protected abstract T getStartScreen();

   #endregion

   #region Properties:

   protected GameObject openScreen {
      get {
         if (screens.ContainsKey(open)) {
            return screens[open];
         }
         return null;
      }
   }

   #endregion

   #region Unity Hooks:

   /// <summary>
   /// Awake this instance.
   /// </summary>
   protected virtual void Awake() {

      if (!parent) {
         parent = transform;
      }
      screens = new Dictionary<T, GameObject>();
      // T must be an enum, since Enum.GetValues is cast to T[]; each value is matched to a child
      // whose name equals the value's name exactly.
      foreach (T screen in (T[])Enum.GetValues(typeof(T))) {
         GameObject child = getChildNamed(screen);
         if (child != null)
            screens.Add(screen, child);
      }
      // Every screen starts hidden; one appears only after a start or show event.
      hideAllScreens();
   }
   /// <summary>
   /// Gets the child gameobject with the supplied screen name..
   /// </summary>
   /// <returns>The child named.</returns>
   private GameObject getChildNamed(T screen) {
      foreach (Transform t in parent) {
         if (t.gameObject.name == screen.ToString())
            return t.gameObject;
      }
      return null;
   }

   /// <summary>
   /// Raises the enable event.
   /// </summary>
   protected virtual void OnEnable() {
      GameEvents.Events.instance.AddListener<GameEvents.ScreenStartEvent>(onScreenStart);
      GameEvents.Events.instance.AddListener<GameEvents.ShowScreenEvent<T>>(onShowScreen);
      isScreenTransitioning = false;
   }

   /// <summary>
   /// Raises the disable event.
   /// </summary>
   protected virtual void OnDisable() {
      GameEvents.Events.instance.RemoveListener<GameEvents.ScreenStartEvent>(onScreenStart);
      GameEvents.Events.instance.RemoveListener<GameEvents.ShowScreenEvent<T>>(onShowScreen);
   }
   #endregion

   #region Events:

   /// <summary>
   /// Raises the show screen event.
   /// </summary>
   /// <param name="e">E.</param>
   protected virtual void onShowScreen(GameEvents.ShowScreenEvent<T> e) {
      // A screen value named "None" resolves to the start screen instead of to a child.
      if (Utils.ParseEnum<T>(e.Screen).ToString() == "None") {
         showScreen(getStartScreen());
      } else if (Utils.ParseEnum<T>(open) != Utils.ParseEnum<T>(e.Screen)) {
         showScreen(e.Screen);
      } else {
         // player tried to show the same screen as already open, so just update the contents
         startupScreen(e.Screen);
      }
   }

   /// <summary>
   /// Raises the screen start event.
   /// </summary>
   /// <param name="e">E.</param>
   protected virtual void onScreenStart(GameEvents.ScreenStartEvent e) {
      // Only the first start event opens the start screen; later ones are ignored.
      if (!started) {
         showScreen(getStartScreen());
         started = true;
      }
   }

   #endregion

   #region Helpers:

   /// <summary>
   /// Shows the screen.
   /// </summary>
   /// <param name="screen">Screen.</param>
   protected virtual void showScreen(T screen) {

      // Requests arriving within 0.1 seconds of the previous switch are dropped, not queued.
      if (isScreenTransitioning)
         return;

      isScreenTransitioning = true;

      if (screens.Keys.Contains(screen)) {
         hideAllScreens();
         screens[screen].SetActive(true);
         open = screen;
         startupScreen(screen);
      } else {
         // An unknown value, such as "None", leaves every screen hidden and does not change open.
         hideAllScreens();
      }

      // disable interaction while screens transition
      if (gameObject.activeInHierarchy) {
         StartCoroutine(endScreenTransition());
      } else {
         isScreenTransitioning = false;
      }
   }
   /// <summary>
   /// Ends the screen transition.
   /// </summary>
   /// <returns>The screen transition.</returns>
   IEnumerator endScreenTransition() {
      yield return new WaitForSeconds(0.1f);
      isScreenTransitioning = false;
   }
   /// <summary>
   /// Hides all screens.
   /// </summary>
   protected void hideAllScreens() {
      foreach (GameObject go in screens.Values) {
         go.SetActive(false);
      }
      // Any help shown for the previous screen is dismissed on every switch.
      GameEvents.Events.instance.Raise(new GameEvents.HideHelpEvent());
   }

   #endregion
}
