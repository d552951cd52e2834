using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shared effect prefabs and materials, loaded from UI/Effects/PrefabEffects.
/// </summary>
public class PrefabEffects : ScriptableObject
{
    public enum Type
    {
        None,
        Grayscale,
        Controller
    }

    [Serializable]
    public class MaterialEffect
    {
        public Type Type;
        public Material Material;
    }

    [Serializable]
    public class PrefabEffect
    {
        public Type Type;
        public GameObject Prefab;
    }

    /// <summary>
    /// The asset AssetFinder loads; null while it is missing.
    /// </summary>
    public static PrefabEffects instance
    {
        get { return AssetFinder.PrefabEffects; }
    }

    /// <summary>
    /// Used for characters whose asset sets no hit or death effect.
    /// </summary>
    public GameObject HitEffect;
    public GameObject DeathEffect;

    public MaterialEffect[] Materials;
    public PrefabEffect[] Prefabs;

    /// <summary>
    /// Null when no material is listed for the type.
    /// </summary>
    public Material GetMaterial(Type type)
    {
        MaterialEffect effect = Materials.FirstOrDefault(m => m.Type == type);
        return effect != null ? effect.Material : null;
    }

    /// <summary>
    /// Null when no prefab is listed for the type.
    /// </summary>
    public GameObject GetPrefab(Type type)
    {
        PrefabEffect effect = Prefabs.FirstOrDefault(p => p.Type == type);
        return effect != null ? effect.Prefab : null;
    }
}
