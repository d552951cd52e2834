using TMPro;
using UnityEngine;

/// <summary>
/// Shows the credits of the save in play.
/// </summary>
public class CreditsDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI label;

    private void Update()
    {
        if (label && GameState.BaseInventory != null)
        {
            label.text = string.Format("Credits: {0}", GameState.BaseInventory.Credits);
        }
    }
}
