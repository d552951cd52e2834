using System;
using System.Linq;
using FullSerializer;
using UnityEngine;

/// <summary>
/// The look of a mission's rooms: the theme asset and the window seen from them. Saved with the
/// theme asset's name, which finds the asset again after loading.
/// </summary>
[Serializable]
[fsObject(Processor = typeof(SerializableProcessor))]
public class Theme : ISerializable
{
    [SerializeField]
    private string assetName;

    private ThemeAsset asset;

    public Window Window;

    public ThemeAsset Asset
    {
        get { return asset; }
        set
        {
            asset = value;
            assetName = value != null ? value.name : null;
        }
    }

    public void OnSerializing()
    {
    }

    public void OnDeserialized()
    {
        asset = AssetFinder.AllThemes.FirstOrDefault(t => t.name == assetName);
    }
}
