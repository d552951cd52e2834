using System.Collections.Generic;
using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;

/// <summary>
/// The merchant's wares and the squad's goods, one entry (a text and a button) per line. Prices are
/// the items' Cost times the buy or sell multiplier of the map area the squad is in. Buying raises
/// BuyPurchaseableEvent, offered only while the item's CanBuy allows it and the credits cover the
/// price; the handler here takes the credits and hands the item over. Selling gives the price back
/// for an item the squad carries. The leave button raises HideMerchantEvent.
/// </summary>
public class MerchantUI : ItemGrid
{
    private const int waresCount = 5;

    [SerializeField]
    private ButtonUI leaveButton;

    private Mission mission;

    private List<IPurchaseable> wares = new List<IPurchaseable>();

    /// <summary>
    /// Bought equipment goes with the squad on an objective, else to the base.
    /// </summary>
    private static List<IEquipment> equipment
    {
        get { return GameState.CurrentObjective != null ? GameState.CurrentObjective.Inventory.Equipment : GameState.BaseInventory.Equipment; }
    }

    private static float buyMult
    {
        get { return GameState.CurrentMapArea != null && GameState.CurrentMapArea.MapAreaTypeAsset != null ? GameState.CurrentMapArea.BuyMult : 1f; }
    }

    private static float sellMult
    {
        get { return GameState.CurrentMapArea != null && GameState.CurrentMapArea.MapAreaTypeAsset != null ? GameState.CurrentMapArea.SellMult : 1f; }
    }

    public static int GetBuyPrice(IPurchaseable item)
    {
        return Mathf.RoundToInt(item.Cost * buyMult);
    }

    public static int GetSellPrice(IPurchaseable item)
    {
        return Mathf.RoundToInt(item.Cost * sellMult);
    }

    protected override void Awake()
    {
        base.Awake();

        if (leaveButton)
        {
            leaveButton.OnClick = () => Events.instance.Raise(new HideMerchantEvent());
        }
    }

    private void OnEnable()
    {
        Events.instance.AddListener<BuyPurchaseableEvent>(onBuyPurchaseable);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<BuyPurchaseableEvent>(onBuyPurchaseable);
    }

    /// <summary>
    /// A new mission brings new wares: random equipment that can be bought (weapons, armor, items
    /// and usables of tier 1 and up that are not drop only).
    /// </summary>
    public void SetMission(Mission mission)
    {
        if (mission != this.mission)
        {
            this.mission = mission;
            wares = EquipmentAsset.AllDroppable
                .Where(a => !a.DropOnly && (a.Type == EquipmentType.Weapon || a.Type == EquipmentType.Armor || a.Type == EquipmentType.Item || a.Type == EquipmentType.Usable))
                .TakeRandom(waresCount)
                .Select(a => (IPurchaseable)Utils.CreateEquipmentInstance(a, CharacterBody.GenderType.None))
                .ToList();
        }

        refresh();
    }

    private bool canBuy(IPurchaseable item)
    {
        int credits = GameState.instance.Credits;
        List<Character> team = GameState.Team ?? new List<Character>();
        int teamSize = GameState.CurrentObjective != null && GameState.CurrentObjective.Inventory.Sub != null
            ? GameState.CurrentObjective.Inventory.Sub.GetStatValue(PlayerStat.Type.TeamSize)
            : GameSettings.CharactersMaxTeamSize;
        return item.CanBuy(credits, team.Count, teamSize) && credits >= GetBuyPrice(item);
    }

    private void refresh()
    {
        clearGrid(false);

        foreach (IPurchaseable ware in wares)
        {
            addLine(string.Format("Buy {0} for {1} credits", ware, GetBuyPrice(ware)), canBuy(ware), () =>
            {
                Events.instance.Raise(new BuyPurchaseableEvent { Purchaseable = ware });
            });
        }

        foreach (IPurchaseable goods in equipment.OfType<IPurchaseable>().ToList())
        {
            addLine(string.Format("Sell {0} for {1} credits", goods, GetSellPrice(goods)), true, () => sell(goods));
        }

        setScrollSize();
    }

    private void addLine(string text, bool interactable, System.Action action)
    {
        GameObject line = addToGrid();
        TextMeshProUGUI label = line.GetComponentInChildren<TextMeshProUGUI>();
        if (label)
        {
            label.text = text;
        }

        ButtonUI button = line.GetComponentInChildren<ButtonUI>();
        if (button)
        {
            button.Interactable = interactable;
            button.OnClick = action;
        }
    }

    /// <summary>
    /// Credits down by the buy price; the equipment joins the squad's.
    /// </summary>
    private void onBuyPurchaseable(BuyPurchaseableEvent e)
    {
        IPurchaseable item = e.Purchaseable;
        GameState.BaseInventory.TakeCredits(GetBuyPrice(item));
        wares.Remove(item);

        if (item is IEquipment)
        {
            equipment.Add((IEquipment)item);
        }

        refresh();
    }

    private void sell(IPurchaseable item)
    {
        equipment.Remove((IEquipment)item);
        GameState.BaseInventory.DepositCredits(GetSellPrice(item));
        refresh();
    }
}
