using System;
using System.Linq;
using FullSerializer;
using UnityEngine;

/// <summary>
/// The view out of a room's windows: the rubble and the effects (fish and the like) outside.
/// Saved with the ids of its assets, which find them again after loading.
/// </summary>
[Serializable]
[fsObject(Processor = typeof(SerializableProcessor))]
public class Window : ISerializable
{
    /// <summary>
    /// The window a WindowManager shows.
    /// </summary>
    public enum Type
    {
        None,
        Small,
        Large
    }

    [SerializeField]
    private string rubbleId;

    [SerializeField]
    private string effectsName;

    private RubbleTypeAsset rubbleAsset;

    private WindowEffectsAsset effectsAsset;

    public Vector3 WindowLocation;

    public RubbleTypeAsset RubbleAsset
    {
        get { return rubbleAsset; }
        set
        {
            rubbleAsset = value;
            rubbleId = value != null ? value.ID : null;
        }
    }

    public WindowEffectsAsset EffectsAsset
    {
        get { return effectsAsset; }
        set
        {
            effectsAsset = value;
            effectsName = value != null ? value.name : null;
        }
    }

    /// <summary>
    /// The creatures that swim past outside; none without an effects asset.
    /// </summary>
    public GameObject[] FishPrefabs
    {
        get { return EffectsAsset != null ? EffectsAsset.FishPrefabs : new GameObject[0]; }
    }

    /// <summary>
    /// The window prefab of the given type for this view.
    /// </summary>
    public GameObject GetWindowPrefab(Type type)
    {
        var window = AssetFinder.AllWindows.FirstOrDefault(w => w.Type == type);
        return window != null ? window.Prefab : null;
    }

    public void OnSerializing()
    {
    }

    public void OnDeserialized()
    {
        rubbleAsset = AssetFinder.AllWindowRubble.FirstOrDefault(r => r.ID == rubbleId);
        effectsAsset = AssetFinder.AllWindowEffects.FirstOrDefault(w => w.name == effectsName);
    }
}
