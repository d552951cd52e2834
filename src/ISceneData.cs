/*
 * Per-scene data: the scene name, its display title, a music asset and a light color.
 */
using UnityEngine;

public interface ISceneData
{
    string SceneName { get; }

    string SceneTitle { get; }

    MusicAsset Music { get; }

    Color LightColor { get; }
}
