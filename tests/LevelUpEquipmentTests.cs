/*
 * Tests level-up, the character sheet and equipment by loading the shipped UI prefabs from
 * Resources, raising game events through Events.instance and clicking widgets with the
 * TestEnvironment helpers. After each step the tests run frames with Host.Frames so the components
 * can react before anything is asserted. The constructor resets the world and starts a new game in
 * slot 0, so every test begins with the same fresh team and base inventory. Tests that open the
 * character sheet call startObjective first, so the team belongs to a current objective. Widgets
 * are found by hierarchy path, so a renamed prefab child fails with a NullReferenceException
 * rather than an assertion.
 */
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestEnvironment;

/// <summary>
/// Level-up, the character sheet and equipment: the level-up panel and the
/// character screens built from their shipped prefabs, a new game's recruits, and the rules the
/// play rests on.
/// </summary>
public class LevelUpEquipmentTests
{
    /// <summary>
    /// Resource folder for the level-up panel, the character screens and the class choice; every
    /// prefab load in this class prepends it.
    /// </summary>
    private const string Prefabs = "Prefabs/Base/CharacterSheet/";

    /// <summary>
    /// Collects the events that Listen subscribes to. xUnit makes a new instance for each test, so
    /// the list starts empty every time.
    /// </summary>
    private readonly List<GameEvent> raised = new List<GameEvent>();

    public LevelUpEquipmentTests()
    {
        // The world is cleared before the GameState object is made. NewGame is called through
        // GameState.instance, so it has to come after AddComponent.
        TestEnvironment.ResetWorld();
        new GameObject("GameState").AddComponent<GameState>();
        GameState.instance.NewGame(0, false);
    }

    // ---- played from their entry points ----

    [Fact]
    public void TheLevelUpPanelShowsTheFirstCharacterDueAndSpendsItsPointsOnConfirm()
    {
        Character due = GameState.Team[1];
        // Adding exactly ExperienceGoal makes Team[1] due a level. The panel should pick it
        // because Team[0] of a fresh game is not due, as ACharacterNotDueALevelHasNoPointsLeft
        // checks.
        due.AddExperience(due.ExperienceGoal);
        int level = due.Level;
        int constitution = due.GetStatValue(PlayerStat.Type.Constitution);
        // Listening starts after the experience is added, so only events from the panel are
        // caught.
        Listen<LevelUpEvent>(raised);

        GameObject panel = Object.Instantiate(Resources.Load<GameObject>(Prefabs + "LevelUpScreen"));
        Host.Frames(30);

        Assert.Equal(due.Name, text(panel, "Character/Name"));
        // statPoint numbers points from 1, so with Constitution 3 this clicks the point for 5 at
        // index 4. The "0 points left" check holds only if a level gives exactly two points.
        Click(statPoint(panel.transform.Find("CharacterLevelUp"), PlayerStat.Type.Constitution, constitution + 2).gameObject);
        Host.Frames(2);
        Assert.Equal("0", text(panel, "CharacterLevelUp/PointsLeft/Text"));
        // Level and stat change only on Confirm, which must also raise exactly one LevelUpEvent
        // for this character.
        Click(panel.transform.Find("CharacterLevelUp/Confirm").GetComponent<ButtonUI>().gameObject);
        Host.Frames(2);

        Assert.Equal(level + 1, due.Level);
        Assert.Equal(constitution + 2, due.GetStatValue(PlayerStat.Type.Constitution));
        Assert.Same(due, raised.OfType<LevelUpEvent>().Single().Character);
    }

    [Fact]
    public void TheCharacterSheetOpensOnInventoryAndEquipsFromTheSlotsUpdatingTheStatsShown()
    {
        // The ammo below is added to CurrentObjective.Inventory, so the objective has to exist
        // first.
        startObjective();
        // An SMG spreads an item's attack over its shots; the others add it whole.
        Character character = GameState.Team.First(c => ((Weapon)c.Weapon).Class != Weapon.ClassType.SMG);
        // First throws if no item asset shares the weapon's AmmoType.
        EquipmentAsset ammo = AssetFinder.AllEquipment.First(a => a.Type == EquipmentType.Item && a.AmmoType == character.Weapon.AmmoType);
        IEquipment rounds = Utils.CreateEquipmentInstance(ammo, character.Gender);
        // Bought at the merchant while the objective is under way: it goes with the squad, not to the base.
        GameState.CurrentObjective.Inventory.Equipment.Add(rounds);
        // Read before equipping. If Attack is 12 and the ammo adds 3, the sheet must show "15"
        // afterwards.
        int attackBefore = character.GetTotalStatValue(PlayerStat.Type.Attack);
        GameObject sheet = Object.Instantiate(Resources.Load<GameObject>(Prefabs + "CharacterScreens"));
        Host.Frames(2);

        Events.instance.Raise(new ShowCharacterEvent { Character = character });
        // Forty frames let the sheet open and lay out the Inventory screen, which should be the
        // active screen.
        Host.Frames(40);

        Transform inventory = sheet.transform.Find("Content/Screens/Inventory");
        Assert.True(inventory.gameObject.activeInHierarchy);
        Assert.Equal(character.Name, text(sheet, "Content/Character/Name"));
        // The list entry is matched by its Name label. Single fails if two entries show the ammo's
        // name.
        EquipmentButton entry = inventory.Find("Equipment").GetComponentsInChildren<EquipmentButton>()
            .Single(b => b.transform.Find("Name").GetComponent<TextMeshProUGUI>().text == ammo.Name);
        Click(entry.gameObject);
        Host.Frames(20);

        Assert.True(character.HasEquipment(rounds));
        Assert.Equal((attackBefore + ammo.Stats.Attack).ToString(), text(sheet, "Content/Screens/Inventory/AttackStat/Value"));
    }

    [Fact]
    public void TheSheetsWeaponSlotShowsTheWeaponsAttackRangeAndAmmoAndFollowsAnotherWeapon()
    {
        startObjective();
        Character character = GameState.Team[0];
        IStats current = (IStats)character.Weapon;
        // This weapon must be equippable and have a different Range from the current one, so the
        // grid visibly changes after the swap. First throws if no asset qualifies.
        IEquipment other = AssetFinder.AllEquipment.Where(a => a.Type == EquipmentType.Weapon && a != ((IEquipment)current).Asset)
            .Select(a => Utils.CreateEquipmentInstance(a, character.Gender))
            .First(w => w.CanEquip(character) && ((IStats)w).GetStatValue(PlayerStat.Type.Range) != current.GetStatValue(PlayerStat.Type.Range));
        // It goes into the base inventory even though an objective is running. The sheet's
        // Equipment list is still expected to offer it.
        GameState.BaseInventory.Equipment.Add(other);
        GameObject sheet = Object.Instantiate(Resources.Load<GameObject>(Prefabs + "CharacterScreens"));
        Host.Frames(2);
        Events.instance.Raise(new ShowCharacterEvent { Character = character });
        Host.Frames(40);
        Transform inventory = sheet.transform.Find("Content/Screens/Inventory");
        // Both sides become "name value" strings for Attack, Range and Ammo in that order, so the
        // grid must show exactly those three rows in that order.
        Assert.Equal(statRows(current), statRows(inventory.Find("Weapon/Stats")));

        Click(inventory.Find("Equipment").GetComponentsInChildren<EquipmentButton>()
            .Single(b => b.transform.Find("Name").GetComponent<TextMeshProUGUI>().text == other.Asset.Name).gameObject);
        Host.Frames(20);

        Assert.Same(other, character.Weapon);
        Assert.Equal(statRows((IStats)other), statRows(inventory.Find("Weapon/Stats")));
        // Hovering the slot shows the item's details.
        Transform hover = inventory.Find("Weapon/Hover");
        // The pointer-enter is sent straight to the slot with no frame run afterwards, so the
        // hover panel must turn on synchronously.
        ExecuteEvents.Execute(inventory.Find("Weapon").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        Assert.True(hover.gameObject.activeSelf);
        Assert.Equal(other.Asset.Name, hover.Find("Name").GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void TheSheetsCustomizeTabSavesANewNameAndDefaultHair()
    {
        startObjective();
        Character character = GameState.Team[0];
        // The hair before the change is kept so its asset can be compared after Save.
        IEquipment hair = character.DefaultInventory.First(e => e.Type == EquipmentType.Hair);
        GameObject sheet = Object.Instantiate(Resources.Load<GameObject>(Prefabs + "CharacterScreens"));
        Host.Frames(2);
        Events.instance.Raise(new ShowCharacterEvent { Character = character });
        Host.Frames(40);

        Click(sheet.transform.Find("Content/Tabs/CustomizeTab").GetComponent<ButtonUI>().gameObject);
        Host.Frames(20);
        Transform customize = sheet.transform.Find("Content/Screens/Customize");
        // The name is written into the field's label and then submitted on the field. Save is
        // expected to take the name from that text.
        customize.Find("Fields/NameField/Text").GetComponent<TextMeshProUGUI>().text = "Vera Tallis";
        ExecuteEvents.Execute(customize.Find("Fields/NameField").gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        // One click on the hair button must move to another default hair asset; the asset
        // inequality below checks that.
        Click(customize.Find("Fields/HairButton").GetComponent<ButtonUI>().gameObject);
        Click(customize.Find("Save").GetComponent<ButtonUI>().gameObject);
        Host.Frames(20);

        Assert.Equal("Vera Tallis", character.Name);
        IEquipment newHair = character.DefaultInventory.Single(e => e.Type == EquipmentType.Hair);
        Assert.NotEqual(hair.Asset, newHair.Asset);
        // The sheet's header must also show the saved name.
        Assert.Equal("Vera Tallis", text(sheet, "Content/Character/Name"));
    }

    // ---- the rules ----

    [Fact]
    public void AStatPointBeyondTheLevelsPointsOrTheStatCapIsRefused()
    {
        Character character = GameState.Team[0];
        character.AddExperience(character.ExperienceGoal);
        // The widget is given a character that is due a level, so it has points to spend.
        CharacterLevelUp levelUp = levelUpWidget(character);
        int reaction = character.GetStatValue(PlayerStat.Type.Reaction);
        Listen<ChangeStatPointEvent>(raised);

        // Both clicks are refused, so no ChangeStatPointEvent is raised. The first asks for one
        // point more than a level gives; with Reaction 4 and two points per level, that is 7. The
        // second asks for one more than SkillPointsMax.
        Events.instance.Raise(new ClickStatPointEvent { Type = PlayerStat.Type.Reaction, Value = reaction + GameSettings.SkillPointsLevelUp + 1 });
        Events.instance.Raise(new ClickStatPointEvent { Type = PlayerStat.Type.Reaction, Value = (int)GameSettings.SkillPointsMax + 1 });
        Assert.Empty(raised);

        // Spending every point on Reaction raises one event with PointsLeft 0. The Speed click
        // after it must raise nothing, because Single requires exactly one event.
        Events.instance.Raise(new ClickStatPointEvent { Type = PlayerStat.Type.Reaction, Value = reaction + GameSettings.SkillPointsLevelUp });
        Events.instance.Raise(new ClickStatPointEvent { Type = PlayerStat.Type.Speed, Value = character.GetStatValue(PlayerStat.Type.Speed) + 1 });
        Assert.Equal(0, raised.OfType<ChangeStatPointEvent>().Single().PointsLeft);
    }

    [Fact]
    public void ACharacterNotDueALevelHasNoPointsLeft()
    {
        Character character = GameState.Team[0];
        Assert.False(character.IsLevelUp);
        // Listening starts before levelUpWidget because SetCharacter itself should report 0 points
        // for a character who is not due.
        Listen<ChangeStatPointEvent>(raised);

        CharacterLevelUp levelUp = levelUpWidget(character);
        Host.Frames(2);

        Assert.Equal(0, raised.OfType<ChangeStatPointEvent>().Single().PointsLeft);
        Assert.Equal("0", levelUp.transform.Find("PointsLeft/Text").GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void ASkillUnlocksWhenItsStatReachesItsLevel()
    {
        Character character = GameState.Team[0];
        // The first Grit skill above the current Grit, so it starts locked. First throws if none
        // exists.
        SkillAsset skill = AssetFinder.AllSkills.First(s => s.Stat == PlayerStat.Type.Grit && s.Level > character.GetStatValue(PlayerStat.Type.Grit));
        CharacterLevelUp levelUp = levelUpWidget(character);

        // Each round levels the character, hands it to the widget again, spends up to one level's
        // points on Grit without passing skill.Level, and confirms. With Grit 3, a skill at 6 and
        // two points per level, it clicks 5 and then 6, so two rounds.
        while (character.GetStatValue(PlayerStat.Type.Grit) < skill.Level)
        {
            Assert.DoesNotContain(character.Skills, s => s.Asset == skill);
            character.AddExperience(character.ExperienceGoal);
            levelUp.SetCharacter(character);
            int value = System.Math.Min(skill.Level, character.GetStatValue(PlayerStat.Type.Grit) + GameSettings.SkillPointsLevelUp);
            Events.instance.Raise(new ClickStatPointEvent { Type = PlayerStat.Type.Grit, Value = value });
            Click(levelUp.transform.Find("Confirm").GetComponent<ButtonUI>().gameObject);
        }

        Assert.Contains(character.Skills, s => s.Asset == skill);
    }

    [Fact]
    public void AHeavyWeaponIsRefusedToAClassWithoutIt()
    {
        IEquipment heavy = weapon(Weapon.ClassType.Heavy);
        // characterOfClass makes new level-1 characters that are not in the team.
        Character deadeye = characterOfClass(Character.ClassType.Deadeye);
        Character warden = characterOfClass(Character.ClassType.Warden);

        // The Deadeye is refused without an exception, and the heavy weapon stays out of its
        // equipment.
        Events.instance.Raise(new ReplaceEquipmentEvent { Character = deadeye, ToAdd = heavy });
        Assert.False(deadeye.HasEquipment(heavy));

        Events.instance.Raise(new ReplaceEquipmentEvent { Character = warden, ToAdd = heavy });
        Assert.True(warden.HasEquipment(heavy));
        // When accepted, the heavy weapon becomes the character's weapon.
        Assert.Same(heavy, warden.Weapon);
    }

    [Fact]
    public void AClassChoiceRatesTheClassPointsOfItsCharacter()
    {
        Character warden = characterOfClass(Character.ClassType.Warden);
        warden.Stats.ClassPoints = 2;
        GameObject choice = Object.Instantiate(Resources.Load<GameObject>(Prefabs + "ClassSelect"));
        Host.Frames(1);

        // As the class list sends it: the character first, then the class.
        choice.SendMessage("SetCharacter", warden);
        choice.SendMessage("SetClass", warden.ClassAsset);

        // One Rating child for each class point, so two here.
        Assert.Equal(2, choice.transform.Find("Rating").childCount);
    }

    [Fact]
    public void SpecialAmmoOfAnotherTypeIsDroppedOnAWeaponChange()
    {
        Character warden = characterOfClass(Character.ClassType.Warden);
        IEquipment cannon = weapon(Weapon.ClassType.Heavy);
        Events.instance.Raise(new ReplaceEquipmentEvent { Character = warden, ToAdd = cannon });
        IEquipment cells = Utils.CreateEquipmentInstance(AssetFinder.AllEquipment.First(a => a.Type == EquipmentType.Item && a.AmmoType == cannon.Asset.AmmoType), warden.Gender);
        // The cells match the cannon's AmmoType, so the Warden accepts them.
        Events.instance.Raise(new ReplaceEquipmentEvent { Character = warden, ToAdd = cells });
        Assert.True(warden.HasEquipment(cells));

        // A weapon that is not Heavy and uses another AmmoType, so the cells no longer fit once it
        // is equipped.
        IEquipment other = Utils.CreateEquipmentInstance(AssetFinder.AllEquipment.First(a => a.Type == EquipmentType.Weapon && a.Class != Weapon.ClassType.Heavy && a.AmmoType != cannon.Asset.AmmoType), warden.Gender);
        Events.instance.Raise(new ReplaceEquipmentEvent { Character = warden, ToAdd = other });

        Assert.Same(other, warden.Weapon);
        Assert.False(warden.HasEquipment(cells));
    }

    [Fact]
    public void ANameAndEquipmentSavedComeBackOnLoad()
    {
        Character character = GameState.Team[0];
        // Loading makes new Character objects, so the character is found again by ID.
        string id = character.ID;
        IEquipment vest = Utils.CreateEquipmentInstance(AssetFinder.AllEquipment.First(a => a.Type == EquipmentType.Armor), character.Gender);
        // A default hair for the gender that differs from the current one, so a saved change can
        // be told apart from the old hair.
        EquipmentAsset longHair = AssetFinder.AllEquipment.First(a => a.Type == EquipmentType.Hair && a.Default && a.HasGender(character.Gender)
                                                                     && a != character.DefaultInventory.First(e => e.Type == EquipmentType.Hair).Asset);
        Events.instance.Raise(new ReplaceEquipmentEvent { Character = character, ToAdd = vest });
        Events.instance.Raise(new UpdateCharacterNameEvent { Character = character, Name = "Ossian Reed" });
        Events.instance.Raise(new UpdateDefaultEquipmentEvent { Character = character, Type = EquipmentType.Hair, Equipment = Utils.CreateEquipmentInstance(longHair, character.Gender) });
        // LoadGame(0) below reads slot 0, the slot NewGame used, so the save is expected to land
        // there.
        Events.instance.Raise(new SaveStateEvent());

        GameState.instance.LoadGame(0);

        Character loaded = GameState.BaseInventory.Team.Single(c => c.ID == id);
        Assert.Equal("Ossian Reed", loaded.Name);
        // Loaded items are new instances, so assets are compared rather than references.
        Assert.Contains(loaded.Inventory, e => e.Asset == vest.Asset);
        Assert.Equal(longHair, loaded.DefaultInventory.Single(e => e.Type == EquipmentType.Hair).Asset);
    }

    // ---- helpers ----

    private static string text(GameObject root, string path)
    {
        // Find returns null for a bad path, so a wrong path throws here.
        return root.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    /// <summary>
    /// The point of the stat's row that stands for the value.
    /// </summary>
    private static StatPoint statPoint(Transform levelUp, PlayerStat.Type stat, int value)
    {
        // A stat is mapped to its row by the fixed order of the rows in the prefab. Any other stat
        // gives IndexOf -1, and the array index then throws.
        StatUpgrade row = levelUp.Find("Stats").GetComponentsInChildren<StatUpgrade>()[new[]
        {
            PlayerStat.Type.Constitution, PlayerStat.Type.Grit, PlayerStat.Type.Awareness, PlayerStat.Type.Reaction, PlayerStat.Type.Speed
        }.ToList().IndexOf(stat)];
        // Points are numbered from 1: value 5 picks index 4.
        return row.GetComponentsInChildren<StatPoint>()[value - 1];
    }

    private static CharacterLevelUp levelUpWidget(Character character)
    {
        GameObject panel = Object.Instantiate(Resources.Load<GameObject>(Prefabs + "LevelUpScreen"));
        // Only the CharacterLevelUp child is used, and it is set up directly with no frames run.
        CharacterLevelUp levelUp = panel.transform.Find("CharacterLevelUp").GetComponent<CharacterLevelUp>();
        levelUp.SetCharacter(character);
        return levelUp;
    }

    /// <summary>
    /// The rows of a weapon's StatsGrid as the weapon gives them, or as a grid shows them.
    /// </summary>
    private static string statRows(IStats weapon)
    {
        // Both overloads must format alike, because the tests compare their strings: the stat's
        // NameDisplay and its display value, joined by ", ".
        return string.Join(", ", new[] { PlayerStat.Type.Attack, PlayerStat.Type.Range, PlayerStat.Type.Ammo }
            .Select(s => AssetFinder.AllStats.First(a => a.StatType == s).NameDisplay + " " + weapon.GetStatDisplayValue(s)));
    }

    private static string statRows(Transform grid)
    {
        // Reads each StatDisplay's Name label and CurrentValue in hierarchy order.
        return string.Join(", ", grid.GetComponentsInChildren<StatDisplay>().Select(r => r.transform.Find("Name").GetComponent<TextMeshProUGUI>().text + " " + r.CurrentValue));
    }

    private static void startObjective()
    {
        // The objective holds the base team and is made current, but it is not marked Active and
        // has no sub.
        Objective objective = new Objective();
        objective.Inventory.AddTeam(GameState.BaseInventory.Team);
        GameState.CurrentObjective = objective;
    }

    private static IEquipment weapon(Weapon.ClassType klass)
    {
        // Made with GenderType.None.
        return Utils.CreateEquipmentInstance(AssetFinder.AllEquipment.First(a => a.Type == EquipmentType.Weapon && a.Class == klass), CharacterBody.GenderType.None);
    }

    private static Character characterOfClass(Character.ClassType klass)
    {
        // Built with an empty Team list, so the new character joins no squad.
        return new CharacterAssembly { Level = 1, Klass = klass, Team = new List<Character>() }.GetPlayerCharacter();
    }
}
