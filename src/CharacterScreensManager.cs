/*
 * Drives a character's menu screens (inventory, level up, stats, skills, customize) on top of the
 * inherited screen switcher. Show-character, level-up and encounter events arrive through the
 * shared event bus. Opening a character hides the content and restarts the delayScreen coroutine,
 * which waits for the fade-ins and then raises a show-screen event for the remembered screen. That
 * event comes back through onShowScreen into showScreen and startupScreen. The handlers share
 * state in character, lastScreen, isShowing and isEncounterShowing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Data;
using DG.Tweening;
using TMPro;
using Controllers;

/// <summary>
/// Character screens manager.
/// </summary>
public class CharacterScreensManager : ScreenManager<CharacterScreensManager.Screen> {

   #region Enums:

   /// <summary>
   /// Each value is also a child object name. The base class maps a value to the child of parent
   /// whose name equals its ToString(), and None shows no screen.
   /// </summary>
   public enum Screen {
      None,
      Inventory,
      LevelUp,
      Stats,
      Skills,
      Customize
   }

   #endregion

   #region Serialized Unity Inspector Fields:

   /// <summary>
   /// Switched off whenever no character is shown. Its running FadeInUI children set the wait in
   /// modalDelay.
   /// </summary>
   [SerializeField]
   private GameObject characterContent;

   [SerializeField]
   private GameObject characterDisplay;

   /// <summary>
   /// Registered with InputConsolidated while a character is open. If left unset, it is taken from
   /// or added to characterContent in Awake.
   /// </summary>
   [SerializeField]
   private UIPanel panel;

   #endregion

   #region Member Variables:

   Character character;

   /// <summary>
   /// The screen that delayScreen reopens. It defaults to Inventory and is reset to Inventory when
   /// the screens are closed with a null character.
   /// </summary>
   Screen lastScreen = Screen.Inventory;

   /// <summary>
   /// Set between show- and hide-encounter events; while true, show-character requests are ignored.
   /// </summary>
   bool isEncounterShowing;
   /// <summary>
   /// True from onShowCharacter until delayScreen finishes, so repeated open requests in that span
   /// are dropped.
   /// </summary>
   bool isShowing;

   #endregion

   #region Properties:

   /// <summary>
   /// Gets the character screen transition delay.
   /// </summary>
   /// <value>The modal delay.</value>
   float modalDelay {
      // Sums the Delay of every running FadeInUI under characterContent. For example, two running
      // with 0.2 and 0.3 give 0.5 seconds. When none run, the sum is 0 and 0.25 seconds is used
      // instead.
      get {
         float delay = 0;
         foreach (FadeInUI fi in characterContent.GetComponentsInChildren<FadeInUI>()) {
            if (fi.IsRunning) {
               delay += fi.Delay;
            }
         }
         if (delay == 0)
            delay = 0.25f;
         return delay;
      }
   }

   #endregion

   #region Unity hooks:

   /// <summary>
   /// The panel must exist before OnEnable subscribes to its cancel event. The content is hidden
   /// before base.Awake, which builds the screen map and hides every screen.
   /// </summary>
   protected override void Awake() {

      if (panel == null) {
         panel = characterContent.GetOrAddComponent<UIPanel>();
      }

      // keep hidden until character is created
      characterContent.SetActive(false);

      base.Awake();
   }

   protected override void OnEnable() {

      panel.OnCancelEvent += onCancel;

      GameEvents.Events.instance.AddListener<GameEvents.ShowCharacterEvent>(onShowCharacter);
      GameEvents.Events.instance.AddListener<GameEvents.ShowLevelUpEvent>(onShowLevelUp);
      GameEvents.Events.instance.AddListener<GameEvents.ShowEncounterEvent>(onShowEncounter);
      GameEvents.Events.instance.AddListener<GameEvents.HideEncounterEvent>(onHideEncounter);

      base.OnEnable();

      // handles the special case that encounter is already open (ex showing level up at start of encounter)
      if (characterContent.activeInHierarchy && InputConsolidated.IsControllerInUse && InputConsolidated.CurrentPanel != panel) {
         // hideScreen also raises a show-screen event for None, so every screen is hidden as well.
         hideScreen();
      }
   }

   protected override void OnDisable() {

      panel.OnCancelEvent -= onCancel;

      GameEvents.Events.instance.RemoveListener<GameEvents.ShowCharacterEvent>(onShowCharacter);
      GameEvents.Events.instance.RemoveListener<GameEvents.ShowLevelUpEvent>(onShowLevelUp);
      GameEvents.Events.instance.RemoveListener<GameEvents.ShowEncounterEvent>(onShowEncounter);
      GameEvents.Events.instance.RemoveListener<GameEvents.HideEncounterEvent>(onHideEncounter);
      // Deactivating stops the show sequence, so its lock is released here too.
      isShowing = false;

      base.OnDisable();
   }

   #endregion

   #region Events:

   /// <summary>
   /// Handles the cancel event of the panel.
   /// </summary>
   /// <param name="p">P.</param>
   private void onCancel(UIPanel p) {
      // Under controller input, cancel raises a show-character event with no character, which
      // onShowCharacter handles as a close.
      if (panel == p && InputConsolidated.IsControllerInUse && characterContent.activeInHierarchy) {
         Debug.Log("cancel on main character panel");
         GameEvents.Events.instance.Raise(new GameEvents.ShowCharacterEvent());
      }
   }

   /// <summary>
   /// Raises the show encounter event.
   /// </summary>
   /// <param name="e">E.</param>
   private void onShowEncounter(GameEvents.ShowEncounterEvent e) {
      isEncounterShowing = true;
   }

   /// <summary>
   /// Raises the hide encounter event.
   /// </summary>
   /// <param name="e">E.</param>
   private void onHideEncounter(GameEvents.HideEncounterEvent e = null) {
      isEncounterShowing = false;
   }

   /// <summary>
   /// Raises the show screen event.
   /// </summary>
   /// <param name="e">E.</param>
   protected override void onShowScreen(GameEvents.ShowScreenEvent<Screen> e) {

      // An event without a character keeps the stored one; delayScreen relies on this when it
      // raises the remembered screen.
      if (e.Character != null) {
         character = e.Character;
      }
      // None resolves to getStartScreen, which is also None, so all screens are hidden. Unlike the
      // base handler, a request for the already open screen goes through showScreen again.
      if (e.Screen == Screen.None) {
         showScreen(getStartScreen());
      } else {
         showScreen(e.Screen);
      }
   }

   /// <summary>
   /// Raises the show level up event.
   /// </summary>
   /// <param name="e">E.</param>
   private void onShowLevelUp(GameEvents.ShowLevelUpEvent e) {
      // For another character, the full open sequence is raised first. lastScreen can be set
      // afterwards because delayScreen reads it only after its frame and fade waits, and it then
      // opens LevelUp.
      if (e.Character != character) {
         GameEvents.Events.instance.Raise(new GameEvents.ShowCharacterEvent { Character = e.Character });
         lastScreen = Screen.LevelUp;
      } else {
         GameEvents.Events.instance.Raise(new GameEvents.ShowScreenEvent<Screen> { Screen = Screen.LevelUp, Character = e.Character });
      }
   }

   /// <summary>
   /// Raises the show character event.
   /// </summary>
   /// <param name="e">E.</param>
   private void onShowCharacter(GameEvents.ShowCharacterEvent e) {

      // Ignored with no current objective, while an open is in progress, or during an encounter.
      if (GameState.CurrentObjective == null || isShowing || isEncounterShowing) {
         return;
      }
      // Only team members, or null as a close request, are handled.
      if (GameState.Team.Contains(e.Character) || e.Character == null) {
         isShowing = true;
         // Hiding the display on a character change keeps the previous character off screen until
         // delayScreen sets the new one.
         if (e.Character != character) {
            characterDisplay.SetActive(false);
         }
         character = e.Character;
         if (e.Character != null) {
            InputConsolidated.AddPanel(panel);
            GameEvents.Events.instance.Raise(new GameEvents.PlayVoiceClipEvent { Character = character, Phrase = VoicePack.Phrase.Select });
            // Started by name so that this StopCoroutine can cancel an earlier run before
            // restarting.
            StopCoroutine("delayScreen");
            StartCoroutine("delayScreen");
         } else {
            hideScreen();
            InputConsolidated.RemovePanel(panel);
            lastScreen = Screen.Inventory;
            isShowing = false;
         }
      }
   }
   #endregion

   #region Helpers:

   /// <summary>
   /// Hides the screen.
   /// </summary>
   private void hideScreen() {
      characterContent.SetActive(false);
      GameEvents.Events.instance.Raise(new GameEvents.ShowScreenEvent<Screen> { Screen = Screen.None, Character = character });
   }

   /// <summary>
   /// Delays the screen.
   /// </summary>
   /// <returns>The screen.</returns>
   IEnumerator delayScreen() {
      // The content stays hidden for a frame before it is reactivated with the character. Two more
      // frames plus the fade-in time then pass so the child views can set up before a screen is
      // chosen.
      hideScreen();
      yield return null;
      characterContent.SetActive(true);
      characterDisplay.SetActive(true);
      characterDisplay.SendMessage("SetCharacter", character);
      yield return null;
      yield return null;
      yield return new WaitForSeconds(modalDelay);
      // A pending level-up overrides the remembered screen, and None falls back to Inventory.
      if (character.IsLevelUp) {
         lastScreen = Screen.LevelUp;
      }
      if (lastScreen == Screen.None) {
         lastScreen = Screen.Inventory;
      }
      GameEvents.Events.instance.Raise(new GameEvents.ShowScreenEvent<Screen> { Screen = lastScreen });
      isShowing = false;
   }

   /// <summary>
   /// Shows the character screen.
   /// </summary>
   /// <param name="screen">Screen.</param>
   protected override void showScreen(Screen screen) {

      // None is never stored, so a later reopen returns to the previous screen. open is assigned
      // here even for screens with no matching child, in which case openScreen returns null.
      if (screen != Screen.None) {
         lastScreen = screen;
      }
      open = screen;
      base.showScreen(screen);
      StartCoroutine(initialSelection());
   }

   /// <summary>
   /// Initials the selection.
   /// </summary>
   /// <returns>The selection.</returns>
   IEnumerator initialSelection() {
      // Waits one frame for the newly activated screen. Selection happens only while this panel
      // has input focus and is active.
      yield return null;
      if (InputConsolidated.CurrentPanel == panel && panel.gameObject.activeInHierarchy) {
         panel.Select();
      }
   }

   /// <summary>
   /// Startups the screen.
   /// </summary>
   /// <param name="screen">Screen.</param>
   protected override void startupScreen(Screen screen) {

      // Skills receives the skill list rather than the character. Other screens are refreshed only
      // when a character is set and the open screen object is active.
      if (screen == Screen.Skills) {
         openScreen.SendMessage("SetSkills", character.Skills);
      } else if (character != null && openScreen && openScreen.activeSelf) {
         openScreen.SendMessage("SetCharacter", character);
      }
   }

   /// <summary>
   /// None as the start screen means that startup and empty show requests display no screen.
   /// </summary>
   protected override Screen getStartScreen() {
      return Screen.None;
   }

   #endregion

}
