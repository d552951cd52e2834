using System.Collections.Generic;
using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// One place for the game's input: the named game actions (GameActions) read from the engine's
/// input, split into two layers, and the stack of UI panels that take input. The Game layer
/// listens while no panel is open, the Modal layer while one is. The panel on top of the stack is
/// the current one; it is started up when it comes on top, and a UI cancel press invokes its
/// cancel event. The input type follows the last device used: the shoulder and trigger actions
/// exist only on a controller, the mouse buttons only on the mouse; a change is announced with
/// SwitchInputEvent.
/// </summary>
public class InputConsolidated : MonoBehaviour
{
    public enum InputLayer
    {
        Game,
        Modal
    }

    public enum InputType
    {
        Mouse,
        Keyboard,
        Controller
    }

    private static readonly List<UIPanel> panels = new List<UIPanel>();

    private static InputType currentInputType = InputType.Mouse;

    private static readonly string[] controllerActions =
    {
        GameActions.UIShoulderNext,
        GameActions.UIShoulderPrevious,
        GameActions.UITriggerNext,
        GameActions.UITriggerPrevious
    };

    public static bool IsControllerInUse
    {
        get { return currentInputType == InputType.Controller; }
    }

    /// <summary>
    /// The top panel that is shown; a hidden one takes no input.
    /// </summary>
    public static UIPanel CurrentPanel
    {
        get { return panels.LastOrDefault(p => p != null && p.gameObject.activeInHierarchy); }
    }

    /// <summary>
    /// Puts the panel on top of the stack and starts it up.
    /// </summary>
    public static void AddPanel(UIPanel panel)
    {
        if (panel == null)
        {
            return;
        }
        panels.Remove(panel);
        panels.Add(panel);
        panel.Startup();
    }

    /// <summary>
    /// Takes the panel off the stack; the panel below starts up if this one was on top.
    /// </summary>
    public static void RemovePanel(UIPanel panel)
    {
        bool wasCurrent = panel != null && panel == CurrentPanel;
        panels.Remove(panel);
        if (wasCurrent && CurrentPanel != null)
        {
            CurrentPanel.Startup();
        }
    }

    /// <summary>
    /// Takes every panel under the transform off the stack.
    /// </summary>
    public static void RemovePanels(Transform parent)
    {
        UIPanel current = CurrentPanel;
        panels.RemoveAll(p => p == null || p.transform.IsChildOf(parent));
        if (current != CurrentPanel && CurrentPanel != null)
        {
            CurrentPanel.Startup();
        }
    }

    /// <summary>
    /// Empties the stack and makes the panel the only one.
    /// </summary>
    public static void ResetPanels(UIPanel panel)
    {
        panels.Clear();
        AddPanel(panel);
    }

    /// <summary>
    /// True on the frame the action's button goes down, if the layer is listening; with
    /// checkLayer false the layer is not checked.
    /// </summary>
    public static bool IsButtonDown(string action, InputLayer layer, bool checkLayer = true)
    {
        if (checkLayer && !isLayerActive(layer))
        {
            return false;
        }
        return Input.GetButtonDown(action);
    }

    /// <summary>
    /// The world position under the pointer.
    /// </summary>
    public static Vector3 GetClickPosition()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return Input.mousePosition;
        }
        return cam.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// True while the mouse button is held and the mouse moves.
    /// </summary>
    public static bool GetDrag(int button)
    {
        return Input.GetMouseButton(button) &&
            (Input.GetAxis(GameActions.MouseHorizontal) != 0f || Input.GetAxis(GameActions.MouseVertical) != 0f);
    }

    public static bool GetZoom()
    {
        return GetZoomDirection() != 0f;
    }

    public static float GetZoomDirection()
    {
        return Input.GetAxis(GameActions.ZoomScroll);
    }

    private static bool isLayerActive(InputLayer layer)
    {
        return layer == InputLayer.Modal ? CurrentPanel != null : CurrentPanel == null;
    }

    private static void switchInput(InputType type)
    {
        if (type == currentInputType)
        {
            return;
        }
        currentInputType = type;
        Events.instance.Raise(new SwitchInputEvent { InputType = type });
    }

    private void Update()
    {
        if (controllerActions.Any(a => Input.GetButtonDown(a)))
        {
            switchInput(InputType.Controller);
        }
        else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            switchInput(InputType.Mouse);
        }

        UIPanel panel = CurrentPanel;
        if (panel != null && panel.OnCancelEvent != null && IsButtonDown(GameActions.UICancel, InputLayer.Modal))
        {
            panel.OnCancelEvent(panel);
        }
    }
}
