/*
 * Lists a character's classes as upgrade items and, when allowed, ends the grid with an add
 * button. SetCharacter stores the character and its stats, and SetClasses then rebuilds the grid.
 * While the grid is enabled, an AddClassEvent removes the button, appends the new class and adds
 * the button again, so the button stays last. The classes list tracks what is shown and feeds the
 * add check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameEvents;

public class ClassUpgradeGrid : ItemGrid
{
    [SerializeField]
    GameObject addButtonPrefab;

    GameObject upgradePrefab;

    List<CharacterClass> classes;

	GameObject button;

    CharacterStats characterStats;

    Character character;

    protected override void Awake()
    {
        base.Awake();

        // The inspector's item prefab is kept under its own name because addToGrid is later called
        // with either this prefab or the button prefab.
        upgradePrefab = gridItemPrefab;
    }

    void OnEnable()
    {
        Events.instance.AddListener<AddClassEvent>(onAddClass);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<AddClassEvent>(onAddClass);
    }

    void onAddClass(AddClassEvent e)
    {
        if (e.Class != null)
        {
            AddClass(e.Class);
        }
    }

    public void AddClass(CharacterClass klass)
    {
        removeButton();
        addClassToGrid(klass);
        addButtonToGrid();
    }

    public void SetCharacter(Character character)
    {
        this.character = character;
        SetStats(character.Stats);
    }

    public void SetStats(CharacterStats stats)
    {
        characterStats = stats;
        SetClasses(stats.GetClasses());
    }

    public void SetClasses(List<CharacterClass> klasses)
    {
        clearGrid(false);
        classes = new List<CharacterClass>();

        foreach (var klass in klasses)
        {
            if (klass.Class != Character.ClassType.None)
            {
                addClassToGrid(klass);
            }
        }

        addButtonToGrid();
    }

    void addClassToGrid(CharacterClass klass)
    {
        classes.Add(klass);
        if (upgradePrefab != null)
        {
            var item = addToGrid(upgradePrefab);
            item.SendMessage("SetStats", characterStats);
            item.SendMessage("SetClass", klass);
        }
    }

    void removeButton()
    {
        if (button)
        {
            Destroy(button);
        }
    }

    void addButtonToGrid()
    {
        if (addButtonPrefab && canAddClass())
        {
            button = addToGrid(addButtonPrefab);
        }
    }

    bool canAddClass()
    {
		var availableClasses = GameState.GetAvailableClasses(character);

		// With no classes, the button shows if any class is available; with exactly one, only from
		// level 5; with two or more, never. For example, one class at level 4 gives false.
		if (classes.Count == 0)
		{
			return availableClasses.Except(classes).ToList().Count > 0;
		}

        return classes.Count == 1 && character.Level >= 5;
    }
}
