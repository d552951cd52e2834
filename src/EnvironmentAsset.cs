/*
 * Stores the settings for one environment object as a ScriptableObject asset. These cover
 * lighting, stats, dialog, cover type, damage state sprites, and explosion, sound and particle
 * settings.
 */
using System;
using UnityEngine;

public class EnvironmentAsset : ScriptableObject {
    /// <summary>
    /// ID is the asset's object name, so renaming the asset changes it, while Name is a separate
    /// field.
    /// </summary>
    public string ID { get { return name; } }
    public string Name;
    public string ElementID;
    public Sprite LightMap;
    public Color LightColor;
    public float LightHeight;
    public bool AffectSprites;
    public bool AffectGround;
    public bool CastShadows;
    public Stats Stats;
    public Sprite Avatar;
    public TextAsset Dialog;
    public CoverType Type;
    public Sprite[] States;
    public GameObject ExplosionPrefab;
    public int ExplosionMultiplier;
    public AudioClip DamageClip;
    public AudioClip DestroyClip;
    public AudioClip OpenClip;
    public GameObject Particles;
}
