/*
 * On each window config event, creates this manager's window type from the event's prefab once and
 * reuses it afterwards. It hands the window its type and the window config, then raises an animate
 * event. A missing prefab logs an error.
 */
using GameEvents;
using UnityEngine;

public class WindowManager : MonoBehaviour {
	[SerializeField] private Window.Type type;
	[SerializeField] private Transform parent;
	[SerializeField] private GameObject windowGo;

	void OnEnable() {
		Events.instance.AddListener<WindowConfigEvent>(onCreateWindow);
	}

	void OnDisable() {
		Events.instance.RemoveListener<WindowConfigEvent>(onCreateWindow);
	}

	void onCreateWindow(WindowConfigEvent e) {
		if(!windowGo) {
			windowGo = UIUtils.InstantiatePrefab(e.Window.GetWindowPrefab(type), parent, e.Window.WindowLocation);
		}

		if(windowGo) {
			windowGo.SendMessage("SetWindowType", type);
			windowGo.SendMessage("SetWindow", e.Window);
			Events.instance.Raise(new WindowAnimateEvent(){ Window = e.Window });
		}
		else {
			Debug.LogErrorFormat("window {0} not found in {1}", type, gameObject.name);
		}
	}
}
