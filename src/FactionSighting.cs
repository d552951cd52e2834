/*
 * Finds the faction of a character by scanning the enemy groupings for the first one that lists
 * the character's ID in its pod, large pod, alternate large pod or as its boss. It then shows that
 * faction's name and description in the optional labels, or hides both labels when no faction
 * asset matches.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class FactionSighting : MonoBehaviour, ICharacter
{
    [SerializeField]
    private TextMeshProUGUI factionName = null;

    [SerializeField]
    private TextMeshProUGUI factionDesc = null;

    public void SetCharacter(Character details)
    {
        // When no grouping contains the ID, the inner FirstOrDefault gives the default value of
        // the faction type, and the outer search compares the assets against that value.
        FactionAsset faction = AssetFinder.AllFactions.FirstOrDefault(f => f.Faction == AssetFinder.AllEnemyGroupings
            .Where(e => e.Pod.Any(c => c.ID == details.ID) ||
                        e.LargePod.Any(c => c.ID == details.ID) ||
                        e.LargePodAlt.Any(c => c.ID == details.ID) ||
                        e.Boss != null && e.Boss.ID == details.ID)
            .Select(e => e.Faction)
            .FirstOrDefault());

        if (factionName)
        {
            // The labels are hidden when there is no match, so text from an earlier character
            // never stays visible.
            factionName.gameObject.SetActive(faction != null);
        }

        if (factionDesc)
        {
            factionDesc.gameObject.SetActive(faction != null);
        }

        if (faction != null)
        {
            if (factionName)
            {
                factionName.text = faction.Name;
            }

            if (factionDesc)
            {
                factionDesc.text = faction.Description;
            }
        }
    }
}
