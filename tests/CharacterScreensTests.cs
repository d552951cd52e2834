/*
 * Drives the character sheet prefab and its widgets through the test host. Each test starts from
 * the fresh world and new game that the constructor builds. It then instantiates prefabs or bare
 * components and pushes input with Click or raised events. Host.Frames advances time, and the test
 * checks the resulting state or that Host.Exceptions stayed empty. showSheet is the shared path
 * for sheet tests, and it reads GameState.BaseInventory, so the constructor's new game must come
 * first. Reflection sets private fields where a test needs a component in a setup its prefab never
 * has.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestEnvironment;

/// <summary>
/// The character screens and the widgets on them: the sheet's show sequence and customize tab, the
/// weapon slot's ammo, stat points, the avatar's views, hover boxes and the base's login.
/// </summary>
public class CharacterScreensTests
{
    /// <summary>
    /// Resources folder of the sheet's prefabs; showSheet appends the prefab name to it.
    /// </summary>
    private const string Prefabs = "Prefabs/Base/CharacterSheet/";

    /// <summary>
    /// xUnit builds a new instance for every fact, so each test gets a cleared world and a new game
    /// in slot 0.
    /// </summary>
    public CharacterScreensTests()
    {
        TestEnvironment.ResetWorld();
        new GameObject("GameState").AddComponent<GameState>();
        GameState.instance.NewGame(0, false);
    }

    /// <summary>
    /// Builds and opens the sheet for one character. It sets a current objective holding the base
    /// team, instantiates the sheet and waits two frames. Then it raises the show event and waits
    /// 40 frames for the show sequence. A null character still raises the event.
    /// </summary>
    private static GameObject showSheet(Character character)
    {
        Objective objective = new Objective();
        objective.Inventory.AddTeam(GameState.BaseInventory.Team);
        GameState.CurrentObjective = objective;
        GameObject sheet = Object.Instantiate(Resources.Load<GameObject>(Prefabs + "CharacterScreens"));
        // The two frames give the new sheet's start-up a chance to run before the show event
        // arrives.
        Host.Frames(2);
        Events.instance.Raise(new ShowCharacterEvent { Character = character });
        Host.Frames(40);
        return sheet;
    }

    // A hair choice taken back with Reset is not saved with the new name.
    [Fact]
    public void TheCustomizeTabSavesNoEquipmentTakenBackWithReset()
    {
        Character character = GameState.Team[0];
        // The hair from before the edit; the last assert compares against it.
        EquipmentAsset hair = character.DefaultInventory.First(e => e.Type == EquipmentType.Hair).Asset;
        GameObject sheet = showSheet(character);
        Click(sheet.transform.Find("Content/Tabs/CustomizeTab").GetComponent<ButtonUI>().gameObject);
        Host.Frames(20);
        Transform customize = sheet.transform.Find("Content/Screens/Customize");

        // A different hair is picked and Reset takes it back before the name is entered, so Save
        // must keep the new name but not that hair.
        Click(customize.Find("Fields/HairButton").GetComponent<ButtonUI>().gameObject);
        Click(customize.Find("Reset").GetComponent<ButtonUI>().gameObject);
        customize.Find("Fields/NameField/Text").GetComponent<TextMeshProUGUI>().text = "Vera Tallis";
        // The text is written straight into the field and a submit is fired on it, since no typing
        // is simulated.
        ExecuteEvents.Execute(customize.Find("Fields/NameField").gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        Click(customize.Find("Save").GetComponent<ButtonUI>().gameObject);
        Host.Frames(5);

        Assert.Equal("Vera Tallis", character.Name);
        Assert.Equal(hair, character.DefaultInventory.Single(e => e.Type == EquipmentType.Hair).Asset);
    }

    // The sheet hidden while it is opening still opens the next time a member is shown.
    [Fact]
    public void TheSheetHiddenWhileOpeningOpensAgain()
    {
        Character character = GameState.Team[0];
        // The sheet starts with no character; the show event that follows begins opening, and
        // deactivating one frame later cuts that sequence off midway.
        GameObject sheet = showSheet(null);
        Events.instance.Raise(new ShowCharacterEvent { Character = character });
        Host.Frames(1);
        sheet.SetActive(false);
        Host.Frames(2);
        sheet.SetActive(true);

        Events.instance.Raise(new ShowCharacterEvent { Character = character });
        Host.Frames(40);

        // The inventory screen being active is taken as the sheet having opened.
        Assert.True(sheet.transform.Find("Content/Screens/Inventory").gameObject.activeInHierarchy);
    }

    // The weapon slot given another weapon shows one pip per round of that weapon.
    [Fact]
    public void TheWeaponSlotsAmmoFollowsAnotherWeapon()
    {
        GameObject slot = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/weapon_slot"));
        // The first two weapon assets become male-bodied instances, so at least two weapons must
        // exist among the assets.
        Weapon[] weapons = AssetFinder.AllEquipment.Where(a => a.Type == EquipmentType.Weapon).Take(2)
            .Select(a => (Weapon)Utils.CreateEquipmentInstance(a, CharacterBody.GenderType.Male)).ToArray();
        // Different counts, 2 then 5, expose leftovers: if pips of the first weapon stayed, the
        // Ammo child count would not be 5.
        weapons[0].AmmoCount = 2;
        weapons[1].AmmoCount = 5;

        slot.GetComponent<AmmoGrid>().SetEquipment(weapons[0]);
        Host.Frames(1);
        slot.GetComponent<AmmoGrid>().SetEquipment(weapons[1]);
        Host.Frames(1);

        Assert.Equal(5, slot.transform.Find("Ammo").childCount);
        Assert.Empty(Host.Exceptions);
    }

    // A pooled grid with no container of its own holds its items itself.
    [Fact]
    public void APooledGridWithoutAContainerWakesAndGoes()
    {
        // Built inactive so the private fields can be set before the grid's activation runs;
        // parent is nulled and a pool type given, so the grid has no container of its own.
        GameObject go = new GameObject("Ammo");
        go.SetActive(false);
        AmmoGrid grid = go.AddComponent<AmmoGrid>();
        typeof(CharacterStatGridUI).GetField("parent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, null);
        typeof(CharacterStatGridUI).GetField("PoolType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, PoolManager.Object.InteractionButton);

        go.SetActive(true);
        // Destroyed right after activation and stepped one frame, so both start-up and teardown of
        // the containerless grid must throw nothing.
        Object.Destroy(go);
        Host.Frames(1);

        Assert.Empty(Host.Exceptions);
    }

    // A stat point with a button raises one click event per click.
    [Fact]
    public void AStatPointWithAButtonRaisesOneClick()
    {
        GameObject go = new GameObject("Point");
        // Image and Button make the point clickable; the assert requires exactly one event for the
        // one click.
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        StatPoint point = go.AddComponent<StatPoint>();
        point.SetStatType(PlayerStat.Type.Grit);
        point.SetValue(3);
        List<GameEvent> raised = new List<GameEvent>();
        // Listen collects every ClickStatPointEvent into raised.
        Listen<ClickStatPointEvent>(raised);

        Click(go);

        Assert.Single(raised);
    }

    // An item with fewer views than the rotation reached keeps the view it shows.
    [Fact]
    public void AnItemWithOneViewKeepsItWhenTheAvatarTurns()
    {
        Character character = GameState.Team[0];
        EquipmentAsset asset = ScriptableObject.CreateInstance<EquipmentAsset>();
        // One sprite for every body type, so view index 1 from the rotation event lies past the
        // end of the list.
        asset.AvatarMale = asset.AvatarFemale = asset.AvatarAndroid = new[] { Resources.Load<Sprite>("Avatar/front") };
        GameObject go = new GameObject("Layer");
        Image image = go.AddComponent<Image>();
        CharacterAvatarRotate layer = go.AddComponent<CharacterAvatarRotate>();
        layer.SetCharacter(character);
        layer.SetItem(Utils.CreateEquipmentInstance(asset, character.Gender));
        // The shown sprite is set by hand to view 0, and after the rotation it must still be that
        // very object.
        image.sprite = asset.AvatarMale[0];

        Events.instance.Raise(new RotateAvatarEvent { Character = character, Index = 1 });

        Assert.Same(asset.AvatarMale[0], image.sprite);
    }

    // A box placed twice beside a target lands in the same place; with a stretched target it goes
    // to the cursor.
    [Fact]
    public void AHoverBoxSitsBesideItsTargetOrAtTheCursor()
    {
        // A 1200x800 canvas with its center at (600,400), so its corners run from (0,0) to
        // (1200,800) in world space.
        RectTransform canvas = new GameObject("Canvas").AddComponent<RectTransform>();
        canvas.sizeDelta = new Vector2(1200, 800);
        canvas.position = new Vector3(600, 400, 0);
        RectTransform target = new GameObject("Target").AddComponent<RectTransform>();
        target.SetParent(canvas, false);
        target.sizeDelta = new Vector2(100, 40);
        target.anchoredPosition = new Vector2(400, 300);
        RectTransform box = new GameObject("Box").AddComponent<RectTransform>();
        box.SetParent(canvas, false);

        BoxAutoPosition.New(target, box, canvas);
        Vector3 first = box.position;
        // The second placement must match the first to three decimals, so the result does not
        // depend on where the box already sits.
        BoxAutoPosition.New(target, box, canvas);
        Assert.Equal(first.x, box.position.x, 3);
        Assert.Equal(first.y, box.position.y, 3);

        RectTransform stretched = new GameObject("Stretched").AddComponent<RectTransform>();
        stretched.SetParent(canvas, false);
        // Unequal min and max anchors make the target stretched; the box must then land exactly on
        // the mouse at (700,500) and stay a child of the canvas.
        stretched.anchorMin = new Vector2(0.5f, 0f);
        stretched.anchorMax = Vector2.one;
        Host.MousePosition = new Vector3(700, 500, 0);
        BoxAutoPosition.New(stretched, box, canvas);
        Assert.Equal(700f, box.position.x, 3);
        Assert.Equal(500f, box.position.y, 3);
        Assert.Same(canvas, box.parent);
    }

    // Login waits for the objective's modal to close.
    [Fact]
    public void LoginWaitsForTheObjectivesModal()
    {
        GameObject go = new GameObject("Screens");
        go.SetActive(false);
        go.AddComponent<ScreenUIManager>();
        GameObject login = go.transform.Find("loginScreen").gameObject;
        login.SetActive(true);
        // The login screen's Animator carries the login bool that the asserts read.
        Animator animator = login.AddComponent<Animator>();
        go.SetActive(true);
        Host.Frames(2);

        Events.instance.Raise(new ObjectiveShownEvent());
        // 150 frames after the objective is shown, with no modal closed, login must still not be
        // set.
        Host.Frames(150);
        Assert.False(animator.GetBool("login"));

        // Closing the modal lets login go ahead within 10 frames.
        Events.instance.Raise(new CloseModalEvent());
        Host.Frames(10);
        Assert.True(animator.GetBool("login"));
    }
}
