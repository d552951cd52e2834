/*
 * Runs a single explosion. It instantiates the prefab at this object's position and finds the
 * prefab's collider, light and its center, middle and outer particle groups. It then plays the
 * particles, raises focus, impact and shake events, plays a sound and flashes the light.
 * ShowExplosion reads the weapon on its first steps, so SetWeapon, SetEquipment or SetEntity must
 * run first. The DamageEvent is raised only after duration has passed. Cleanup comes one second
 * later: particles pause, onComplete runs and the instance is destroyed. Outside arena and test
 * scenes, the component removes itself in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameEvents;
using UnityEngine;
using DG.Tweening;

public class Explosion : ParticleEffect {
    [SerializeField] public GameObject explosionPrefab;
    /// <summary>
    /// Scales particle counts only for prefabs without named groups; for example, an area range of
    /// 3 gives a maximum of 30 particles.
    /// </summary>
    [SerializeField] public int particleMultiplier = 10;
    GameObject centerParticles;
    GameObject middleParticles;
    GameObject outerParticles;
    GameObject explosion;
    Collider2D coll;
    IWeapon weapon;
    IEntity entity;
    LightSource light;
    Animator lightAnim;
    /// <summary>
    /// Shows or hides the light object and copies the value to the light animator's Explode flag
    /// once that animator is initialized.
    /// </summary>
    bool explode {
        set {
            if (light != null) {
                light.gameObject.SetActive(value);
            }
            if (lightAnim != null && lightAnim.isInitialized) {
                lightAnim.SetBool("Explode", value);
            }
        }
    }

    void Awake() {
        if (!GameManager.IsArenaScene && !GameManager.IsTestScene) {
            Destroy(this);
            return;
        }
    }

    public void SetWeapon(IWeapon weapon) {
        this.weapon = weapon;
    }
    public void SetEquipment(IEquipment equipment) {
        if (equipment is IWeapon) {
            SetWeapon((IWeapon)equipment);
        }
    }

    public void SetEntity(IEntity entity) {
        this.entity = entity;
        // AreaDamage entities are given this game object; every entity then supplies the weapon
        // through entity.Weapon.
        if (entity is AreaDamage) {
            ((AreaDamage)entity).Object = gameObject;
        }
        SetWeapon(entity.Weapon);
    }

    public IEnumerator ShowExplosion(Vector3 position, float duration, Action onComplete = null) {
        createExplosion();
        // A weapon with no attack uses a radius of 1 for the collider and light scale.
        var particleRadius = weapon.Attack > 0 ? weapon.AreaAttackRange : 1f;
        if (centerParticles != null) {
            playParticles(centerParticles);
        } 
        if (middleParticles != null) {
            playParticles(middleParticles);
        }
        if (outerParticles != null) {
            playParticles(outerParticles);
        }
        // A prefab with no named groups is treated as one group. Its shape radius becomes the area
        // range and its maximum particles become range times multiplier. For example, range 2.5
        // with multiplier 10 gives 25. A range of 1 or less passes 0, which leaves each system's
        // own limit.
        if (outerParticles == null && middleParticles == null && centerParticles == null) {
            setParticleNumbers(explosion, weapon.AreaAttackRange, (int)(weapon.AreaAttackRange > 1 ? weapon.AreaAttackRange * particleMultiplier : 0));
            playParticles(explosion);
        }
        if (coll != null) {
            coll.transform.localScale = new Vector3(particleRadius, particleRadius, 0);
        }
        // Built now but raised only after the waits below, so the impact event and effects come
        // before the damage itself.
        var damage = new DamageEvent { Attacker=entity, TargetLocation=position };
        if (weapon.Attack > 0 && weapon.WeaponType == WeaponType.Area) {
            Events.instance.Raise(new FocusOnEvent { Target = transform });
        }
        Events.instance.Raise(new DamageImpactEvent { DamageEvent=damage });
        if (weapon.Attack > 0 && weapon.WeaponType == WeaponType.Area) {
            Events.instance.Raise(new FireShakeEvent { Weapon=weapon, FireDuration=duration });
        }
        if (weapon.ExplosionClip != null) {
            SoundManager.PlayClip(weapon.ExplosionClip);
        }
        // When the light has an animator, its animation does the flash. Otherwise the light is
        // shown, scaled to the radius, and hidden again after 0.2 seconds.
        if (lightAnim != null) {
            explode = true;
        } else if (light != null) {
            light.gameObject.SetActive(true);
            light.transform.localScale = new Vector3(particleRadius, particleRadius, 0);
        }

        yield return new WaitForSeconds(0.2f);
        if (lightAnim == null && light != null) {
            light.gameObject.SetActive(false);
        }
        // Together with the 0.2 second wait above, this puts the damage event duration seconds
        // after the start.
        yield return new WaitForSeconds(duration - 0.2f);

        Events.instance.Raise(damage);

        yield return new WaitForSeconds(1);
        explode = false;
        if (centerParticles != null) {
            pauseParticles(centerParticles);
        } 
        if (middleParticles != null) {
            pauseParticles(middleParticles);
        }
        if (outerParticles != null) {
            pauseParticles(outerParticles);
        }
        onComplete?.Invoke();
        Destroy(explosion);
    }

    void createExplosion() {
        // Without a prefab nothing is created, and explosion, collider, light and the particle
        // groups keep their previous values, which are null on first use.
        if (explosionPrefab) {
            explosion = UIUtils.InstantiatePrefab(explosionPrefab);
            explosion.transform.localPosition = transform.position;
            coll = explosion.GetComponentInChildren<Collider2D>();
            light = explosion.GetComponentInChildren<LightSource>();
            if (light != null) {
                lightAnim = light.gameObject.GetComponent<Animator>();
            }

            centerParticles = findParticleTransform(explosion.transform, "center");
            middleParticles = findParticleTransform(explosion.transform, "middle");
            outerParticles = findParticleTransform(explosion.transform, "outer");

            // The light starts hidden and the groups paused, so nothing shows until ShowExplosion
            // plays them.
            if (light != null) {
                light.gameObject.SetActive(false);
            }
            if (centerParticles != null) {
                pauseParticles(centerParticles);
            } 
            if (middleParticles != null) {
                pauseParticles(middleParticles);
            }
            if (outerParticles != null) {
                pauseParticles(outerParticles);
            }
        }
    }
}
