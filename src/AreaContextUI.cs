/*
 * Shows a hit-chance readout for a chosen map location, and shows or hides itself by toggling its
 * own GameObject.
 */
using TMPro;
using UnityEngine;

public class AreaContextUI : MonoBehaviour, IContextUI
{
    [SerializeField]
    private TextMeshProUGUI statValue;
    
    public void SetEntity(IEntity entity)
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Select(Vector3 location)
    {
        Show();

        // Builds a HitChance from the current player against the location. It then writes the
        // chance as a percentage and tints the text with the result's quality color.
        var attacker = ArenaManager.CurrentPlayer;
        var hitChance = new HitChance() {
            Attacker = attacker,
            DefendLocation = location,
        };
        
        statValue.text = $"{hitChance.ChanceToHit}%";
        statValue.color = hitChance.QualityColor;
    }

    public void Select(IEntity entity)
    {
        Debug.Log("trying to show context w/ characer");
    }
}
