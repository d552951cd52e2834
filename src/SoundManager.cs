using UnityEngine;

/// <summary>
/// Plays one-off sound effects through the scene's sound player, at the volume set in Settings.
/// Without a SoundManager in the scene nothing plays.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    private AudioSource source;

    private void Awake()
    {
        instance = this;
        source = GetComponent<AudioSource>();
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
    }

    public static void PlayClip(AudioClip clip)
    {
        play(clip, Settings.SoundFXVolume);
    }

    public static void PlayClip(SoundEffects.Type type)
    {
        if (AssetFinder.UiSoundEffects != null)
        {
            play(AssetFinder.UiSoundEffects.GetClip(type), Settings.SoundFXUIVolume);
        }
    }

    public static void PlayClip(SoundGameEffects.Type type)
    {
        if (AssetFinder.GameSoundEffects != null)
        {
            play(AssetFinder.GameSoundEffects.GetClip(type), Settings.SoundFXVolume);
        }
    }

    private static void play(AudioClip clip, float volume)
    {
        if (instance != null && clip != null && volume > 0f)
        {
            instance.source.PlayOneShot(clip, volume);
        }
    }
}
