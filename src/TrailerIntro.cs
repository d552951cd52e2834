/*
 * Scripts the trailer intro on top of DemoManager. As trailer camera points fire, it spawns a city
 * overlay, fades it, animates the game window and starts scripted attacks between demo players and
 * enemies. A WindowConfigEvent listener, active while the component is enabled, captures the
 * window used by the zoom. The first DamageEvent after the window zoom spawns one blood splatter
 * at a fixed spot, and then the listener removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameEvents;

public class TrailerIntro : DemoManager {
    [SerializeField] TrailerCameraPoint cityZoomPoint, cityWindowPoint, battleOnePoint, battleTwoPoint;
    [SerializeField] GameObject cityPrefab;
    [SerializeField] Transform cityLocation;
    [SerializeField] GameObject bloodPrefab;
    [SerializeField] Transform bloodLocation;
    GameObject windowOverlay;
    Window window;
    Animator windowOverlayAnim;

    protected override void OnEnable() {
        base.OnEnable();
        GameEvents.Events.instance.AddListener<WindowConfigEvent>(onCreateWindow);
    }

    protected override void OnDisable() {
        base.OnDisable();
        GameEvents.Events.instance.RemoveListener<WindowConfigEvent>(onCreateWindow);
    }

    void onCreateWindow(WindowConfigEvent e) {
        window = e.Window;
    }

    /// <summary>
    /// Every player faces and takes cover against the first enemy, and every enemy does the same
    /// against the first player.
    /// </summary>
    protected override void initialSetup() {
        foreach (var p in demoPlayers) {
            Events.instance.Raise(new FaceDirectionEvent { Character = p, Target = demoEnemies.First() });
            Events.instance.Raise(new CoverChangeEvent { Character = p, InCover = true, Target = demoEnemies.First() });
        }
        foreach (var p in demoEnemies) {
            Events.instance.Raise(new FaceDirectionEvent { Character = p, Target = demoPlayers.First() });
            Events.instance.Raise(new CoverChangeEvent { Character = p, InCover = true, Target = demoPlayers.First() });
        }
    }

    /// <summary>
    /// Each camera point maps to one action. The battle points use fixed slots, so they need at
    /// least three players and four enemies.
    /// </summary>
    protected override void onTrailerExecute(TrailerExecuteEvent e) {
        if (e.Element == cityZoomPoint) {
            if (cityPrefab != null) {
                windowOverlay = Instantiate(cityPrefab);
                windowOverlay.transform.position = cityLocation.position;
                windowOverlayAnim = windowOverlay.GetComponent<Animator>();
            }
        } else if (e.Element == cityWindowPoint) {
            StartCoroutine(windowZoom(e.TransitionLength));
        } else if (e.Element == battleOnePoint) {
            StartCoroutine(attack(2.0f, demoEnemies[1], demoPlayers[0], true));
        } else if (e.Element == battleTwoPoint) {
            StartCoroutine(attack(2.0f, demoPlayers[1], demoEnemies[2], true));
            StartCoroutine(attack(3.5f, demoPlayers[2], demoEnemies[3], true));
        }
    }

    void onDamage(DamageEvent e) {
        if (bloodPrefab != null) {
            var blood = Instantiate(bloodPrefab);
            blood.transform.position = bloodLocation.position;
            blood.SendMessage("SetType", BloodDrops.Type.Splatter, SendMessageOptions.DontRequireReceiver);
        }
        // Removing itself here means only the first damage event after the zoom leaves blood.
        Events.instance.RemoveListener<DamageEvent>(onDamage);
    }

    /// <summary>
    /// With an animator, the overlay fades out through its Fade flag; without one, it is destroyed
    /// at once. The damage listener is added only after the delay, so damage raised earlier spawns
    /// no blood.
    /// </summary>
    IEnumerator windowZoom(float delay) {
        if (windowOverlayAnim != null) {
            windowOverlayAnim.SetBool("Fade", true);
        } else {
            Destroy(windowOverlay);
        }
        if (window != null) {
            Events.instance.Raise(new WindowAnimateEvent { Window=window });
        }
        yield return new WaitForSeconds(delay);
        Events.instance.AddListener<DamageEvent>(onDamage);
        StartCoroutine(attack(0.0f, demoPlayers[0], demoEnemies[0], true));
    }
}
