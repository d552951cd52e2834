/*
 * Drives the character-picking screen. SetObjective sends the objective and sorted character lists
 * to the merc and team grids by message. It then makes the first listed character not already on
 * the objective's team the initial selection, searching the team grid before the merc grid.
 * Cancelling removes the panel and raises an event returning to the loadout screen.
 */
using System.Linq;
using UnityEngine;

public class LoadoutCharacters : MonoBehaviour
{
    [SerializeField] GameObject availableMercsGrid;
    [SerializeField] GameObject availableTeamGrid;

    UIPanel panel;
    Objective objective;

    SaveData save;
    InitialSelect select;

    void Awake()
    {
        panel = UIUtils.GetOrAddComponent<UIPanel>(gameObject);
		select = UIUtils.GetOrAddComponent<InitialSelect>(gameObject);
	}

    void OnEnable()
    {
        InputConsolidated.AddPanel(panel);

        panel.OnCancelEvent += onCancel;
    }

    void OnDisable()
    {
        InputConsolidated.RemovePanel(panel);

        panel.OnCancelEvent -= onCancel;
    }

    /// <summary>
    /// The lists in SetObjective are read from save, so this has to be called before SetObjective.
    /// </summary>
    public void SetSaveData(SaveData save)
    {
        this.save = save;
    }

    public void SetObjective(Objective objective)
    {
        this.objective = objective;

        if (availableMercsGrid)
        {
            availableMercsGrid.SendMessage("SetObjective", objective);
            // Only unlocked mercs are listed, highest level first. The team list is sorted the
            // same way but not filtered.
            availableMercsGrid.SendMessage("SetCharacters", save.Inventory.Mercs.Where(m => !m.IsLocked).OrderByDescending(c => c.Level).ToList());
        }

        if (availableTeamGrid)
        {
            availableTeamGrid.SendMessage("SetObjective", objective);
            availableTeamGrid.SendMessage("SetCharacters", save.Inventory.Team.OrderByDescending(c => c.Level).ToList());
        }

        // The search walks the children of each grid's ItemGrid parent as they exist at this
        // point. Children without a CharacterDisplay are skipped.
        bool new_selected = false;
        foreach (Transform child in availableTeamGrid.GetComponent<ItemGrid>().parent)
        {
            CharacterDisplay c = child.GetComponent<CharacterDisplay>();
            if (c != null)
            {
                if (!objective.Inventory.Team.Contains(c.character))
                {
                    select.initialSelection = child.gameObject;
                    new_selected = true;
                    break;
                }
            }
        }

        // If every listed character is already on the team, initialSelection keeps whatever it
        // held before.
        if (!new_selected)
        {
            foreach (Transform child in availableMercsGrid.GetComponent<ItemGrid>().parent)
            {
                CharacterDisplay c = child.GetComponent<CharacterDisplay>();
                if (c != null)
                {
                    if (!objective.Inventory.Team.Contains(c.character))
                    {
                        select.initialSelection = child.gameObject;
                        new_selected = true;
                        break;
                    }
                }
            }
        }

        // The panel is added again only after the initial selection target has been set.
        InputConsolidated.AddPanel(panel);
    }

    /// <summary>
    /// The panel is removed before the screen event is raised.
    /// </summary>
    void onCancel(UIPanel obj)
    {
        InputConsolidated.RemovePanel(panel);

        GameEvents.Events.instance.Raise(new GameEvents.ShowScreenEvent<ObjectiveLoadoutPanel.Screen>
        {
            Screen = ObjectiveLoadoutPanel.Screen.Loadout
        });
    }
}
