/*
 * Fills a fixed row of slot objects from the objective's team and picks where focus starts. Slots
 * are handled in index order: those below the team count receive that member, those at or past the
 * sub's team-size stat are locked, and those in between are marked empty. The first empty slot is
 * then selected in the panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterLoadoutSplitGrid : MonoBehaviour
{
    [SerializeField] GameObject[] slots;

    Objective objective;
    UIPanel panel;

    int maxTeamSize
    {
        get
        {
            if (objective != null && objective.Inventory.Sub != null)
            {
                return objective.Inventory.Sub.GetStatValue(PlayerStat.Type.TeamSize);
            }
            // With no objective or no sub the limit is 0, so every slot past the team is locked.
            return 0;
        }
    }

    void Awake()
    {
        panel = UIUtils.GetOrAddComponent<UIPanel>(gameObject);
    }

    public void SetObjective(Objective objective)
    {
        this.objective = objective;
    }

    /// <summary>
    /// The characters argument is not read; slots are filled from objective.Inventory.Team, so
    /// SetObjective has to come first. Example: a team of 2, a team size of 4 and 5 slots give
    /// filled, filled, empty, empty, locked, and slot 2 is selected.
    /// </summary>
    public void SetCharacters(List<Character> characters)
    {
        int current = 0;
        int itemToSelectIndex = -1;
        foreach (GameObject slot in slots)
        {
            if (current < objective.Inventory.Team.Count)
            {
                slot.SendMessage("SetCharacter", objective.Inventory.Team[current]);
            }
            else if (current >= maxTeamSize)
            {
                slot.SendMessage("SetLocked", true);
            }
            else
            {
                slot.SendMessage("SetEmpty", true);
                if (itemToSelectIndex < 0)
                {
                    itemToSelectIndex = current;
                }
            }
            current++;
        }

        InputConsolidated.AddPanel(panel);

        if (itemToSelectIndex >= 0)
        {
            panel.Select(slots.ElementAt(itemToSelectIndex));
        }
    }
}
