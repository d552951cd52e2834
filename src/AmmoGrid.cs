/*
 * Shows a weapon's ammo as a row of pooled grid icons, one per round of the weapon's ammo
 * capacity, tinted by whether that round is still loaded. setup builds the icons once and keys
 * each icon's CanvasGroup and Image by round number, starting at 1. refreshStats then recolors the
 * icons from ammoLeft. ammoLeft reads the character's weapon when the entity is a Character, and
 * otherwise reads the stored weapon's Ammo stat. isSetup prevents rebuilding, so SetItem and
 * SetEquipment clear it first to force a fresh grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AmmoGrid : CharacterStatGridUI
{
    [SerializeField]
    private Color availableColor;

    private Dictionary<int, CanvasGroup> ammoCGs;
    private Dictionary<int, Image> ammoIcons;

    private bool isSetup;

    private Weapon weapon;
    
    /// <summary>
    /// Loaded rounds. A Character entity takes priority over the stored weapon, and with neither
    /// set the result is 0, which lights no icons.
    /// </summary>
    private int ammoLeft
    {
        get
        {
            if (entity != null && entity is Character) return ((Character)entity).Weapon.AmmoLeft;
            if (weapon != null) return weapon.GetStatValue(PlayerStat.Type.Ammo);
            return 0;
        }
    }

    private int ammoCount
    {
        get
        {
            if (entity != null && entity is Character) return ((Character)entity).Weapon.AmmoCount;
            if (weapon != null) return weapon.GetStatValue(PlayerStat.Type.Ammo);
            return 0;
        }
    }
    protected override void showHelpHover()
    {
        if (showHelp)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowHelpEvent
            {
                Title = "Ammo",
                Text = "Number of shots remaining before the weapon must be reloaded",
                Value = ammoLeft.ToString(),
                GO = hoverObject
            });
        }
    }

    protected override void refreshStats()
    {
        if (ammoIcons == null) return;

        foreach (var ammo in ammoIcons)
        {
            // Icon keys start at 1, so with 3 rounds left, icons 1 to 3 take availableColor and
            // the rest take the disabled color. Both branches keep the icon visible.
            if (ammoLeft >= ammo.Key)
            {
                showCard(ammo.Key);
                ammo.Value.color = availableColor;
            }
            else
            {
                showCard(ammo.Key);
                ammo.Value.color = GameColors.disabledColor;
            }
        }
    }

    public void SetItem(IItem item)
    {
        clearGrid();
        isSetup = false;

        // Only a Weapon item runs setup and is kept as the fallback source for ammoLeft. Any other
        // item runs no setup.
        if (item is Weapon) setup(weapon = (Weapon)item);
        refreshStats();
    }

    public void SetEquipment(IEquipment equipment)
    {
        clearGrid();
        isSetup = false;

        if (equipment is Weapon) setup((Weapon)equipment);
        refreshStats();
    }

    #region ICharacter

    public override void SetCharacter(Character details)
    {
        // Switching to a different character clears the setup flag so that setup rebuilds the grid
        // for the new weapon. Setting the same character again keeps the existing icons.
        if (isSetup && entity != details) isSetup = false;

        if (details.Weapon != null && details.Weapon is Weapon)
        {
            setup((Weapon)(details.Weapon));
        }

        // The base call stores the entity and refreshes, so it has to run after setup has created
        // the icons it recolors.
        base.SetCharacter(details);
    }

    #endregion

    public void setup(Weapon w)
    {
        // Skipped while isSetup is true, so repeated calls keep the current icons.
        if (!isSetup)
        {
            weapon = w;

            clearGrid();
            if (ammoCGs == null)
            {
                ammoCGs = new Dictionary<int, CanvasGroup>(50);
            }
            else
            {
                ammoCGs.Clear();
            }

            if (ammoIcons == null)
            {
                ammoIcons = new Dictionary<int, Image>(50);
            }
            else
            {
                ammoIcons.Clear();
            }

            // Builds one icon per round of capacity; for example, an AmmoCount of 6 gives keys 1
            // to 6. SetAsLastSibling places each new icon after the others, which keeps the icons
            // in key order.
            for (int i = 1; i <= weapon.AmmoCount; i++)
            {
                var item = addToGrid();


                ammoCGs.Add(i, item.GetOrAddComponent<CanvasGroup>());
                ammoIcons.Add(i, item.GetOrAddComponent<Image>());
                item.transform.SetAsLastSibling();
            }
            isSetup = true;
        }
    }

    private void showCard(int ammo, bool show = true)
    {   
         // Keys outside the built range are ignored.
         if (ammoCGs.ContainsKey(ammo))
        {
            ammoCGs[ammo].alpha = show ? 1 : 0;
            ammoCGs[ammo].interactable = show;
        }
    }

    private void hideCard(int ammo)
    {
        showCard(ammo, false);
    }
}
