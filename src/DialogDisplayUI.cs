using GameEvents;
using UnityEngine;

/// <summary>
/// Dialog window; Open tells the rest of the game (input, battle queue, tutorial exit button)
/// whether a dialog is on screen. The window is open while its object is active, and
/// EndDialogEvent closes it.
/// </summary>
public class DialogDisplayUI : MonoBehaviour
{
    public static bool Open { get; private set; }

    private void OnEnable()
    {
        Open = true;
        Events.instance.AddListener<EndDialogEvent>(onEndDialog);
    }

    private void OnDisable()
    {
        Open = false;
        Events.instance.RemoveListener<EndDialogEvent>(onEndDialog);
    }

    private void onEndDialog(EndDialogEvent e)
    {
        gameObject.SetActive(false);
    }
}
