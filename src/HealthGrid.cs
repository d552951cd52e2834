/*
 * Draws a health grid of one dot per point of maximum health and fills it from the stored target.
 * Setters store the target and call refreshStats, which rebuilds the dots when the maximum changes
 * and then colours them. When a player unit with moves left is attacking a different target, the
 * expected damage is computed and, if enabled, the dots that hit would remove blink. Colour blind
 * changes trigger a refresh, and disabling stops any blinking dots.
 */
using System;
using System.Collections.Generic;
using GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class HealthGrid : CharacterStatGridUI {
    [SerializeField]
    private bool showDamage = false;

    /// <summary>
    /// Damage preview is shown only when enabled in the inspector, an entity is set and that entity
    /// is not tagged as the player.
    /// </summary>
    private bool shouldShowDotAnimation {
        get {
            return showDamage && entity != null && !entity.Object.CompareTag("Player");
        }
    }

    [SerializeField]
    private bool expandGrid = true;

    private IDamageable damageable;

    private List<GameObject> dots;

    protected override void Awake() {
        base.Awake();
        statType = PlayerStat.Type.Health;
    }

    protected override void OnEnable() {
        base.OnEnable();
        Events.instance.AddListener<ColorBlindChangedEvent>(onColorBlindChanged);
    }

    protected override void OnDisable() {
        Events.instance.RemoveListener<ColorBlindChangedEvent>(onColorBlindChanged);
        base.OnDisable();
        // Stops blinking tweens so none keep running on inactive dots.
        if(shouldShowDotAnimation && dots != null) {
            foreach(GameObject dot in dots) {
                if(dot.activeInHierarchy) {
                    dot.SendMessage("KillAnimation");
                }
            }
        }
    }

    private void onColorBlindChanged(ColorBlindChangedEvent e) {
        refreshStats();
    }

    public void SetDamageable(IDamageable damageable) {
        this.damageable = damageable;
        refreshStats();
    }

    public override void SetEntity(IEntity entity) {
        this.entity = entity;
        if(entity is IDamageable) {
            SetDamageable(entity as IDamageable);
        }
    }

    public override void SetCharacter(Character details) {
        entity = details;
        if(details != null) {
            SetDamageable(details);
        }
    }

    public void SetSub(Sub sub) {
        if(sub != null) {
            SetDamageable(sub);
        }
    }

    protected override void refreshStats() {
        // In the arena scene, hidden entities keep their old grid instead of revealing their
        // health.
        if(GameManager.IsArenaScene && entity != null && !entity.IsVisible) {
            return;
        }
        if(damageable == null || !initialized) {
            clearGrid(!initialized);
            return;
        }
        // Rebuilds only when the dot count no longer matches maximum health, for example after the
        // maximum rises from 10 to 12.
        if(dots == null || dots.Count != damageable.HealthMax) {
            if(dots == null) {
                dots = new List<GameObject>();
            } else {
                // Active blinks are stopped before the old dots are dropped.
                if(shouldShowDotAnimation) {
                    foreach(GameObject dot in dots) {
                        if(dot.activeInHierarchy) {
                            dot.SendMessage("KillAnimation");
                        }
                    }
                }
                dots.Clear();
            }
            clearGrid(!initialized);
            for(int i = 0; i < damageable.HealthMax; i++) {
                GameObject dot = addToGrid();
                dots.Add(dot);
            }
            if(expandGrid && damageable.HealthMax > 25) {
                Parent.GetComponent<GridLayoutGroup>().constraintCount = 10;
            }
            initialized = true;
        }
        int which = 0;
        int damage = 0;
        // Preview damage needs a player-tagged attacker that is not this target and still has
        // moves left; otherwise damage stays 0.
        if(BattleManager.CurrentAttacker != null && BattleManager.CurrentAttacker.CompareTag("Player") && BattleManager.CurrentAttacker != damageable && BattleManager.CurrentAttacker.MovesLeft > 0) {
            IWeapon weapon = BattleManager.CurrentAttacker.Weapon;
            // Area weapons other than bullet spread use area damage; any other Weapon multiplies
            // its per-shot damage by the shot multiplier.
            if(weapon.AreaAttackRange > 0 && weapon.Special != UsableSpecial.BulletSpread) {
                damage = StatCalculator.GetDamage(new AreaDamage {
                    Attacker = BattleManager.CurrentAttacker,
                    Weapon = weapon
                }, damageable as IEntity);
            } else if(weapon is Weapon) {
                damage = StatCalculator.GetShotDamageMultiplier(weapon as Weapon, BattleManager.CurrentAttacker) * StatCalculator.GetDamage(BattleManager.CurrentAttacker, damageable as IEntity);
            }
        }
        // First dot that would be lost, or -1 with no damage: with 6 health and 4 damage it is 2,
        // so dots 2 to 5 blink; damage above health clamps it to 0.
        int damagedIndex = damage > 0 ? Mathf.Clamp(damageable.Health - damage, 0, damageable.Health) : -1;
        foreach(GameObject dot in dots) {
            if(dot != null) {
                if(shouldShowDotAnimation) {
                    // Clears any earlier blink first, so a dot that should no longer blink returns
                    // to a steady colour.
                    dot.SendMessage("KillAnimation");
                }
                // Blinking dots are first set to the full colour, which HealthDot stores as the
                // colour of its steady state.
                if (shouldShowDotAnimation && damagedIndex >= 0 && which >= damagedIndex && which < damageable.Health) {
                    if(dot.activeInHierarchy) {
                        dot.SendMessage("SetColor", GameColors.HealthDotFull);
                    }
                    if(dot.activeInHierarchy) {
                        dot.SendMessage("Blink");
                    }
                } else if (damageable.Health > which) {
                    if(dot.activeInHierarchy) {
                        dot.SendMessage("SetColor", GameColors.HealthDotFull);
                    }
                } else {
                    if(dot.activeInHierarchy) {
                        dot.SendMessage("SetColor", GameColors.HealthDotEmpty);
                    }
                }
            }
            // Counts every slot, including missing dots, so indices stay aligned with health
            // points.
            which++;
        }
    }

    protected override void showHelpHover() {
        // Help appears only with help enabled and a target set, showing current health as its
        // value.
        if(showHelp && damageable != null) {
            Events.instance.Raise(new ShowHelpEvent{
                Title = statAsset.Name,
                Text = statAsset.Description,
                Value = damageable.Health.ToString(),
                GO = hoverObject
            });
        }
    }
}
