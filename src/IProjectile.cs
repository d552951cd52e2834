/*
 * A projectile fired at a target over a duration, and tagged with its entity and equipment.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public interface IProjectile
{
    IEnumerator Fire(Vector3 target, float duration);

    void SetEntity(IEntity entity);
    void SetEquipment(IEquipment equipment);
}
