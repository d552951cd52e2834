/*
 * Fills a grid with one item per character class, using the locked prefab for classes missing from
 * the game state's available list. SetCharacter narrows the grid to that character's own class,
 * and each normal item receives the character before its class through SendMessage. The empty
 * marker is hidden while the grid fills and is shown again only when no classes were passed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;

public class ClassGrid : ItemGrid
{
    [SerializeField]
    GameObject lockedPrefab;

    [SerializeField]
    bool clearInitialSelection = true;

    Character character;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Start()
    {
    }

    public void SetCharacter(Character character)
    {
        this.character = character;
        SetClasses(new List<CharacterClass> { character.ClassAsset });
    }

    public void SetClasses(IEnumerable<CharacterClass> classes)
    {
        clearGrid(false);

        if (empty)
        {
            empty.SetActive(false);
        }

        if (gridItemPrefab != null)
        {
            // Fetched once before the loop, so every class is checked against the same list; a
            // class is drawn as locked only when a locked prefab is assigned.
            var availableClasses = GameState.GetAvailableClasses(null);
            foreach (var c in classes)
            {
                if (c == null || c.Class == Character.ClassType.None)
                {
                    continue;
                }

                if (lockedPrefab && !availableClasses.Contains(c))
                {
                    addToGrid(lockedPrefab);
                }
                else
                {
                    GameObject item = addToGrid();

                    if (character != null)
                    {
                        item.SendMessage("SetCharacter", character);
                    }

                    item.SendMessage("SetClass", c);
                }
            }

            if (clearInitialSelection)
            {
                Events.instance.Raise(new ShowDisplayItemEvent { DisplayItem = null });
            }
        }

        if (classes == null || classes.Count() == 0)
        {
            if (empty)
            {
                empty.SetActive(true);
            }
        }
    }
}
