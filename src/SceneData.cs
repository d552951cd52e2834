/*
 * Scene settings asset. Music is taken on each read from Utils.GetRandom, applied to the
 * MusicAssets that have a clip set.
 */
using System.Linq;
using UnityEngine;

public class SceneData : ScriptableObject, ISceneData
{
    public SceneState Scene;
    public string SceneName => Scene.Name;

    public string Name;
    public string SceneTitle => Name;

    public MusicAsset[] MusicAssets;
    public MusicAsset Music => Utils.GetRandom(MusicAssets.Where(m=> m.Music != null));
    public Color LightColor => Color.white;

}
