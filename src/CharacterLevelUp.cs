using System;
using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// The level-up controls of one character: its stat and class point rows, the choice of a first
/// class and the confirm button. Clicked points are kept as a change to the character's stats
/// until confirmed: GameSettings.SkillPointsLevelUp points a level, none above
/// GameSettings.SkillPointsMax, and, as CharacterStats keeps one class, a class only for a
/// character that has none.
/// </summary>
public class CharacterLevelUp : MonoBehaviour, ICharacter
{
    [SerializeField] private StatUpgradeGrid statUpgradeGrid;
    [SerializeField] private ClassUpgradeGrid classUpgradeGrid;
    [SerializeField] private ClassGrid classChoices;
    [SerializeField] private ButtonUI confirmButton;

    private Character character;
    private CharacterStats change;

    private int pointsSpent
    {
        get
        {
            return ((PlayerStat.Type[])Enum.GetValues(typeof(PlayerStat.Type))).Sum(t => change.GetStatValue(t)) + change.ClassPoints;
        }
    }

    private int pointsLeft
    {
        get { return character != null && character.IsLevelUp ? GameSettings.SkillPointsLevelUp - pointsSpent : 0; }
    }

    void Awake()
    {
        if (confirmButton)
        {
            confirmButton.OnClick = onConfirm;
        }
    }

    void OnEnable()
    {
        Events.instance.AddListener<ClickStatPointEvent>(onClickStatPoint);
        Events.instance.AddListener<SelectClassEvent>(onSelectClass);
        Events.instance.AddListener<LevelUpEvent>(onLevelUp);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<ClickStatPointEvent>(onClickStatPoint);
        Events.instance.RemoveListener<SelectClassEvent>(onSelectClass);
        Events.instance.RemoveListener<LevelUpEvent>(onLevelUp);
    }

    public void SetCharacter(Character details)
    {
        character = details;
        // A new CharacterStats starts with 2 moves, which a level-up must not add.
        change = new CharacterStats { Moves = 0 };

        if (statUpgradeGrid)
        {
            statUpgradeGrid.SetCharacter(character);
        }

        if (classUpgradeGrid)
        {
            classUpgradeGrid.SetCharacter(character);
        }

        if (classChoices)
        {
            bool canChoose = character.Class == Character.ClassType.None;
            classChoices.gameObject.SetActive(canChoose);
            if (canChoose)
            {
                classChoices.SetClasses(GameState.GetAvailableClasses(character));
            }
        }

        Events.instance.Raise(new ChangeStatPointEvent { PointsLeft = pointsLeft });
        updateConfirm();
    }

    void onClickStatPoint(ClickStatPointEvent e)
    {
        if (character == null || !character.IsLevelUp)
        {
            return;
        }

        if (e.Type != PlayerStat.Type.None)
        {
            if (canSpend(character.Stats.GetStatValue(e.Type), change.GetStatValue(e.Type), e.Value))
            {
                change.SetStatValue(e.Type, e.Value - character.Stats.GetStatValue(e.Type));
                Events.instance.Raise(new ChangeStatPointEvent { Type = e.Type, NewValue = e.Value, PointsLeft = pointsLeft });
            }
        }
        else if (e.Class != Character.ClassType.None && (e.Class == character.Class || e.Class == change.Class))
        {
            if (canSpend(character.Stats.GetStatValue(e.Class), change.ClassPoints, e.Value))
            {
                change.SetStatValue(e.Class, e.Value - character.Stats.GetStatValue(e.Class));
                Events.instance.Raise(new ChangeStatPointEvent { Class = e.Class, NewValue = e.Value, PointsLeft = pointsLeft });
            }
        }

        updateConfirm();
    }

    /// <summary>
    /// Clicking a point sets the value to it: the character's own value takes the points back,
    /// a higher one spends the difference.
    /// </summary>
    bool canSpend(int current, int added, int value)
    {
        return value >= current && value <= GameSettings.SkillPointsMax &&
               pointsSpent - added + (value - current) <= GameSettings.SkillPointsLevelUp;
    }

    void onSelectClass(SelectClassEvent e)
    {
        if (character == null || !character.IsLevelUp || character.Class != Character.ClassType.None)
        {
            return;
        }

        if (e.Selected && e.Class != change.Class)
        {
            CharacterClass klass = AssetFinder.AllCharacterClasses.FirstOrDefault(c => c.Class == e.Class);
            if (klass == null)
            {
                return;
            }

            if (change.Class != Character.ClassType.None)
            {
                // One class at a time: the one chosen before is let go first.
                Events.instance.Raise(new SelectClassEvent { Class = change.Class, Selected = false });
            }

            change.SetStatValue(e.Class);
            Events.instance.Raise(new AddClassEvent { Class = klass });
        }
        else if (!e.Selected && e.Class == change.Class)
        {
            change.Class = Character.ClassType.None;
            change.ClassPoints = 0;

            if (classUpgradeGrid)
            {
                classUpgradeGrid.SetCharacter(character);
            }

            Events.instance.Raise(new ChangeStatPointEvent { PointsLeft = pointsLeft });
        }

        updateConfirm();
    }

    void onConfirm()
    {
        if (character == null || !character.IsLevelUp)
        {
            return;
        }

        CharacterStats statsChange = change;
        bool newClass = character.Class == Character.ClassType.None && statsChange.Class != Character.ClassType.None;

        character.LevelUp(statsChange);

        Events.instance.Raise(new LevelUpEvent { Character = character, NewClass = newClass, StatsChange = statsChange });
        Events.instance.Raise(new RefreshStatsEvent { Entity = character });
    }

    /// <summary>
    /// After any level-up of the character shown (from these controls or others showing it), the
    /// points start afresh, for its next level if it has the experience.
    /// </summary>
    void onLevelUp(LevelUpEvent e)
    {
        if (e.Character == character)
        {
            SetCharacter(character);
        }
    }

    void updateConfirm()
    {
        if (confirmButton)
        {
            confirmButton.Interactable = character != null && character.IsLevelUp &&
                                         (pointsSpent > 0 || change.Class != Character.ClassType.None);
        }
    }
}
