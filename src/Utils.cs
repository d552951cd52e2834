using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

/// <summary>
/// Shared helpers. The collection, float, vector and colour helpers are extension methods, so they
/// can be called as Utils.X(value) or value.X().
/// </summary>
public static class Utils
{
    #region Collections

    /// <summary>
    /// A random element; the default value (null for classes) when the sequence is null or empty.
    /// </summary>
    public static T GetRandom<T>(this IEnumerable<T> items)
    {
        if (items == null)
        {
            return default(T);
        }
        IList<T> list = items as IList<T> ?? items.ToList();
        if (list.Count == 0)
        {
            return default(T);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Up to count elements in random order, each element at most once.
    /// </summary>
    public static IEnumerable<T> TakeRandom<T>(this IEnumerable<T> items, int count)
    {
        List<T> list = items.ToList();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
        return list.Take(count);
    }

    /// <summary>
    /// Removes a random element from the list and returns it; the default value when it is empty.
    /// </summary>
    public static T PopRandom<T>(List<T> items)
    {
        if (items.Count == 0)
        {
            return default(T);
        }
        return PopAt(items, UnityEngine.Random.Range(0, items.Count));
    }

    /// <summary>
    /// Removes the element at index from the list and returns it.
    /// </summary>
    public static T PopAt<T>(List<T> items, int index)
    {
        T item = items[index];
        items.RemoveAt(index);
        return item;
    }

    /// <summary>
    /// True with the given chance in percent: 0 never, 100 always.
    /// </summary>
    public static bool PercentChance(int chance)
    {
        return UnityEngine.Random.Range(0, 100) < chance;
    }

    #endregion

    #region Comparisons

    public static bool Approximately(this float a, float b)
    {
        return Mathf.Approximately(a, b);
    }

    public static bool Approximately(this Vector2 a, Vector2 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
    }

    public static bool Approximately(this Vector3 a, Vector3 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
    }

    public static bool Approximately(this Color a, Color b)
    {
        return Mathf.Approximately(a.r, b.r) && Mathf.Approximately(a.g, b.g) && Mathf.Approximately(a.b, b.b) && Mathf.Approximately(a.a, b.a);
    }

    /// <summary>
    /// A looser Approximately: true when the points lie within 0.01 units of each other.
    /// </summary>
    public static bool LessApproximately(Vector3 a, Vector3 b)
    {
        return (a - b).sqrMagnitude < 0.0001f;
    }

    #endregion

    #region Strings

    /// <summary>
    /// Upper-cases the first character only; null and empty strings are returned as they are.
    /// </summary>
    public static string FirstCharToUpper(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        return char.ToUpper(value[0]) + value.Substring(1);
    }

    /// <summary>
    /// The name of an enum value of type T (its number when T has no such name). Names compare by
    /// value, which lets generic code compare values of an unconstrained T.
    /// </summary>
    public static string ParseEnum<T>(object value)
    {
        return Enum.Format(typeof(T), value, "G");
    }

    /// <summary>
    /// Reads a YAML text asset into T. Keys are camelCase ("panTime" for PanTime); members with a
    /// YamlMember alias use the alias. An empty asset gives null.
    /// </summary>
    public static T DeserializeResource<T>(TextAsset asset)
    {
        Deserializer deserializer = new Deserializer(namingConvention: new CamelCaseNamingConvention());
        return deserializer.Deserialize<T>(new StringReader(asset.text));
    }

    #endregion

    #region Colours

    /// <summary>
    /// Parses "RRGGBB" or "RRGGBBAA" (an optional leading '#' is skipped); without alpha the colour
    /// is opaque.
    /// </summary>
    public static Color GetHexColor(string hex)
    {
        if (hex.StartsWith("#"))
        {
            hex = hex.Substring(1);
        }
        float r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
        float g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
        float b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
        float a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
        return new Color(r, g, b, a);
    }

    /// <summary>
    /// The same colour with the given alpha; fully transparent when no alpha is given.
    /// </summary>
    public static Color GetColorTransparent(this Color color, float alpha = 0f)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    public static Color GetColorTransparent(string hex, float alpha)
    {
        return GetColorTransparent(GetHexColor(hex), alpha);
    }

    #endregion

    #region Geometry

    /// <summary>
    /// Snaps a direction to one of the eight grid directions: each of x and y becomes -1, 0 or 1
    /// by rounding the normalised vector, and z is 0. Example: (0.9, 0.2) gives (1, 0).
    /// </summary>
    public static Vector3 GetNormalizedDirection(this Vector3 direction)
    {
        return GetNormalizedDirection(new Vector2(direction.x, direction.y));
    }

    public static Vector3 GetNormalizedDirection(this Vector2 direction)
    {
        Vector2 normalized = direction.normalized;
        return new Vector3(Mathf.Round(normalized.x), Mathf.Round(normalized.y), 0f);
    }

    /// <summary>
    /// A random point inside the bounds.
    /// </summary>
    public static Vector3 GetRandomPoint(Bounds bounds)
    {
        return new Vector3(
            UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
            UnityEngine.Random.Range(bounds.min.y, bounds.max.y),
            UnityEngine.Random.Range(bounds.min.z, bounds.max.z));
    }

    /// <summary>
    /// A random point on the edge of the bounds' x-y rectangle, at the centre's depth.
    /// </summary>
    public static Vector3 GetRandomEdgePoint(Bounds bounds)
    {
        float x = UnityEngine.Random.Range(bounds.min.x, bounds.max.x);
        float y = UnityEngine.Random.Range(bounds.min.y, bounds.max.y);
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
                return new Vector3(bounds.min.x, y, bounds.center.z);
            case 1:
                return new Vector3(bounds.max.x, y, bounds.center.z);
            case 2:
                return new Vector3(x, bounds.min.y, bounds.center.z);
            default:
                return new Vector3(x, bounds.max.y, bounds.center.z);
        }
    }

    #endregion

    #region Scene objects

    /// <summary>
    /// Extension form of UIUtils.GetOrAddComponent.
    /// </summary>
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        return UIUtils.GetOrAddComponent<T>(gameObject);
    }

    /// <summary>
    /// Extension form of UIUtils.ClearChildren.
    /// </summary>
    public static void ClearChildren(this Transform parent)
    {
        UIUtils.ClearChildren(parent);
    }

    /// <summary>
    /// Extension form of UIUtils.InstantiatePrefab.
    /// </summary>
    public static GameObject InstantiatePrefab(this GameObject prefab, Transform parent = null, Vector3? position = null)
    {
        return UIUtils.InstantiatePrefab(prefab, parent, position);
    }

    /// <summary>
    /// Depth-first search of parent and its descendants for a transform with that name.
    /// </summary>
    public static Transform FindTransform(Transform parent, string name)
    {
        if (parent.name == name)
        {
            return parent;
        }
        foreach (Transform child in parent)
        {
            Transform found = FindTransform(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The child of parent with that name, created empty at the parent's position when missing.
    /// </summary>
    public static GameObject FindOrCreate(Transform parent, string name)
    {
        Transform found = FindTransform(parent, name);
        if (found != null)
        {
            return found.gameObject;
        }
        GameObject created = new GameObject(name);
        created.transform.SetParent(parent, false);
        return created;
    }

    /// <summary>
    /// The active objects under root (root included) that carry the tag.
    /// </summary>
    public static GameObject[] FindWithTag(GameObject root, string tag)
    {
        return root.GetComponentsInChildren<Transform>().Where(t => t.CompareTag(tag)).Select(t => t.gameObject).ToArray();
    }

    /// <summary>
    /// Puts every particle system under the object on the named sorting layer.
    /// </summary>
    public static void AddParticleSortToChildren(GameObject gameObject, string sortingLayer)
    {
        foreach (ParticleSystem particles in gameObject.GetComponentsInChildren<ParticleSystem>(true))
        {
            Renderer renderer = particles.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.sortingLayerName = sortingLayer;
            }
        }
    }

    /// <summary>
    /// Length in seconds of the animator's clip with that name; 0 when it has no such clip.
    /// </summary>
    public static float GetAnimationTime(Animator animator, string clipName)
    {
        AnimationClip clip = animator.runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == clipName);
        return clip != null ? clip.length : 0f;
    }

    #endregion

    #region Instances

    /// <summary>
    /// A weapon, usable item or plain piece of equipment, by the asset's type, worn by the gender.
    /// </summary>
    public static IEquipment CreateEquipmentInstance(EquipmentAsset asset, CharacterBody.GenderType gender)
    {
        Equipment equipment;
        switch (asset.Type)
        {
            case EquipmentType.Weapon:
                equipment = new Weapon();
                break;
            case EquipmentType.Usable:
                equipment = new UsableItem();
                break;
            default:
                equipment = new Equipment();
                break;
        }
        equipment.Asset = asset;
        equipment.Gender = gender;
        return equipment;
    }

    /// <summary>
    /// Active skills are usable in battle; the rest are passive.
    /// </summary>
    public static Skill CreateSkillInstance(SkillAsset asset)
    {
        Skill skill = asset.Active ? new UsableSkill() : new Skill();
        skill.Asset = asset;
        return skill;
    }

    #endregion
}
