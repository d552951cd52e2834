/*
 * Drives a character's two equipment slots; each slot holds a weapon view and an item view,
 * stacked as CanvasGroups. The primary mode is Weapon or Usable. Weapon shows the primary weapon
 * and the secondary item; any other mode shows the secondary weapon and the primary item. The mode
 * flips on the switch button, on the Switch Weapon input for the current attacker, or on any
 * ToggleWeaponEvent. It resets to Weapon when this character's turn ends. Each change except the
 * one in SetCharacter also raises selection, interaction and area-attack events so the battle UI
 * follows the mode.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharacterActiveEquipment : MonoBehaviour, ICharacter {

    [SerializeField]
    Transform primarySlot = null;

    [SerializeField]
    Transform secondarySlot = null;

    [SerializeField]
    GameObject weaponPrimaryPrefab = null;

    [SerializeField]
    GameObject weaponSecondaryPrefab = null;

    [SerializeField]
    GameObject itemPrimaryPrefab = null;

    [SerializeField]
    GameObject itemSecondaryPrefab = null;

    [SerializeField]
    ButtonUI switchButton = null;

    Character character;

    CanvasGroup primaryWeapon;
    CanvasGroup secondaryWeapon;
    CanvasGroup primaryItem;
    CanvasGroup secondaryItem;

    /// <summary>
    /// Starts from the character's WeaponType and is then only set to Weapon or Usable; showSlots
    /// treats the enum default like Weapon.
    /// </summary>
    EquipmentType primarySlotType;

    /// <summary>
    /// Set by the first SetCharacter; later calls replace the character field but do not resend it
    /// to the slot views or reset the mode.
    /// </summary>
    bool isSetup;

    void Awake() {
        if (switchButton) {
            switchButton.OnClick = onClickSwitch;
        }
    }

    void OnEnable() {
        GameEvents.Events.instance.AddListener<GameEvents.ToggleWeaponEvent>(onToggleWeapon);
        GameEvents.Events.instance.AddListener<GameEvents.EndTurnEvent>(onEndTurn);
    }

    void OnDisable() {
        GameEvents.Events.instance.RemoveListener<GameEvents.ToggleWeaponEvent>(onToggleWeapon);
        GameEvents.Events.instance.RemoveListener<GameEvents.EndTurnEvent>(onEndTurn);
    }

    void Update() {
        // Input counts only during a mission while input is accepted, on both Game and Modal
        // layers, and only for the component whose character is the current attacker.
        if (GameState.CurrentMission != null && GameManager.CanAcceptInput) {
            if (InputConsolidated.IsButtonDown("Switch Weapon", InputConsolidated.InputLayer.Game)
                || InputConsolidated.IsButtonDown("Switch Weapon", InputConsolidated.InputLayer.Modal)) {
                if (character == BattleManager.CurrentAttacker) {
                    onClickSwitch();
                }
            }
        }
    }

    void onToggleWeapon(GameEvents.ToggleWeaponEvent e) {
        // Flips whatever character the event concerns.
        onClickSwitch();
    }

    void onEndTurn(GameEvents.EndTurnEvent e) {
        // Only this character's end of turn resets the mode, and showSlots then raises the
        // Weapon-mode events.
        if (e.Character == character) {
            primarySlotType = EquipmentType.Weapon;
            showSlots();
        }
    }

    void onClickSwitch() {
        if (GameManager.IsPaused) {
            return;
        }
        // Any mode other than Weapon flips to Weapon.
        if (primarySlotType == EquipmentType.Weapon) {
            primarySlotType = EquipmentType.Usable;
        }
        else {
            primarySlotType = EquipmentType.Weapon;
        }

        showSlots();
    }

    public void SetCharacter(Character details) {
        character = details;

        if (!isSetup) {
            // A slot is rebuilt only when neither of its views exists: its children are cleared
            // and one weapon and one item prefab are instantiated into it.
            if (primaryWeapon == null && primaryItem == null) {
                UIUtils.ClearChildren(primarySlot);
                primaryWeapon = UIUtils.InstantiatePrefab(weaponPrimaryPrefab, primarySlot).GetOrAddComponent<CanvasGroup>();
                primaryItem = UIUtils.InstantiatePrefab(itemPrimaryPrefab, primarySlot).GetOrAddComponent<CanvasGroup>();
            }

            if (secondaryWeapon == null && secondaryItem == null) {
                UIUtils.ClearChildren(secondarySlot);
                secondaryWeapon = UIUtils.InstantiatePrefab(weaponSecondaryPrefab, secondarySlot).GetOrAddComponent<CanvasGroup>();
                secondaryItem = UIUtils.InstantiatePrefab(itemSecondaryPrefab, secondarySlot).GetOrAddComponent<CanvasGroup>();
            }

            primaryWeapon.SendMessage("SetCharacter", character);
            secondaryWeapon.SendMessage("SetCharacter", character);
            primaryItem.SendMessage("SetCharacter", character);
            secondaryItem.SendMessage("SetCharacter", character);

            primarySlotType = character.WeaponType;
            isSetup = true;
        }

        // Immediate, so assigning the character updates visibility without raising the switch
        // events.
        showSlots(true);
    }

    /// <summary>
    /// Only a shown view moves to last sibling, drawing it above the hidden view in the same slot.
    /// </summary>
    void showSlot(CanvasGroup cg, bool show = true) {
        cg.alpha = show ? 1f : 0f;
        cg.interactable = show;
        if (show) {
            cg.transform.SetAsLastSibling();
        }
    }

    void hideSlot(CanvasGroup cg) {
        showSlot(cg, false);
    }
        
    void showSlots(bool immediate = false) {
        // Before SetCharacter the slot views do not exist, so nothing is shown or hidden.
        if (character == null) {
            return;
        }
        if (primarySlotType == default(EquipmentType) || primarySlotType == EquipmentType.Weapon) {//default start
            showSlot(primaryWeapon);
            showSlot(secondaryItem);

            hideSlot(secondaryWeapon);
            hideSlot(primaryItem);
        }
        else {
            showSlot(secondaryWeapon);
            showSlot(primaryItem);

            hideSlot(primaryWeapon);
            hideSlot(secondaryItem);
        }

        if (!immediate) {
            switchWeapon();
        }
    }

    /// <summary>
    /// Weapon mode clears the interaction and turns off area selection. Usable mode shows the Use
    /// interaction for the first Usable in the inventory, even when none is found. It turns on area
    /// selection only for a usable that needs a location. Both modes send
    /// ArenaManager.CurrentPlayer as the area-attack character, not this component's character.
    /// </summary>
    void switchWeapon() {
        GameEvents.Events.instance.Raise(new GameEvents.SelectEvent());
        if (primarySlotType == EquipmentType.Weapon) {
            GameEvents.Events.instance.Raise(new GameEvents.ShowInteractionEvent() {
                Interaction = Interaction.None
            });
            GameEvents.Events.instance.Raise(new GameEvents.ToggleAreaAttackEvent() {
                Character = ArenaManager.CurrentPlayer,
                SelectArea = false
            });
        }
        else {
            var usable = character.Inventory.Where(i => i.Type == EquipmentType.Usable).Cast<IUsable>().FirstOrDefault();      
            GameEvents.Events.instance.Raise(new GameEvents.ShowInteractionEvent() {
                Interaction = Interaction.Use,
                Item = usable
            });

            if (usable != null && usable.RequireLocation) {
                GameEvents.Events.instance.Raise(new GameEvents.ToggleAreaAttackEvent() {
                    Character = ArenaManager.CurrentPlayer,
                    Equipment = (IEquipment)usable,
                    SelectArea = true
                });
            }
        }
    }
}
