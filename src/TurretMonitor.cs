/*
 * Watches loot pickups and damage anywhere and raises AlarmTriggeredEvent for this turret. It does
 * so only while the turret is not activated and is visible, and only if the event happened within
 * its visible range.
 */
using UnityEngine;
using GameEvents;

public class TurretMonitor : MonoBehaviour, ICharacter { 

    private Character character;
    /// <summary>
    /// Set by a TurretActivatedEvent naming this turret and never cleared here, so alarms stop for
    /// good once it is activated.
    /// </summary>
    bool isActivated;

    void OnEnable() {
        Events.instance.AddListener<GameEvents.CollectLootEvent>(onCollectLoot);
        Events.instance.AddListener<GameEvents.DamageEvent>(onDamage);
        Events.instance.AddListener<GameEvents.TurretActivatedEvent>(onTurretActivated);
    }

    void OnDisable() {
        Events.instance.RemoveListener<GameEvents.CollectLootEvent>(onCollectLoot);
        Events.instance.RemoveListener<GameEvents.DamageEvent>(onDamage);
        Events.instance.RemoveListener<GameEvents.TurretActivatedEvent>(onTurretActivated);
    }

    void onCollectLoot(CollectLootEvent e) {
        // Taking from a LootDrop never triggers the alarm; taking from any other container can.
        if (!(e.Container is LootDrop)) {
            soundAlarm(e.Container.Center);
        }
    }

    void onDamage(DamageEvent e) {
        soundAlarm(e.Attacker.Position);
    }

    void onTurretActivated(TurretActivatedEvent e) {
        if (e.Character == character) {
            isActivated = true;
        }
    }

    public void SetCharacter(Character details) {
        this.character = details;
    }

    void soundAlarm(Vector3 target) {
        if (!isActivated && character.IsVisible && Vector3.Distance(target, character.Position) < character.VisibleRange) {
            Events.instance.Raise(new AlarmTriggeredEvent { Turret = character });
        }
    }


}
