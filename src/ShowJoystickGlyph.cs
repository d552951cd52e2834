using GameEvents;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller glyph for a game action: the icon is shown only while a controller is the input.
/// </summary>
public class ShowJoystickGlyph : MonoBehaviour, IHotKey
{
    public Image icon;

    public GameAction Action { get; set; }

    private void OnEnable()
    {
        Events.instance.AddListener<SwitchInputEvent>(onSwitchInput);
        showIcon(InputConsolidated.IsControllerInUse);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<SwitchInputEvent>(onSwitchInput);
    }

    private void onSwitchInput(SwitchInputEvent e)
    {
        showIcon(e.InputType == InputConsolidated.InputType.Controller);
    }

    private void showIcon(bool show)
    {
        if (icon)
        {
            icon.gameObject.SetActive(show);
        }
    }
}
