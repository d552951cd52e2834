/*
 * Keeps player options in Unity PlayerPrefs behind static properties. Most getters read a key with
 * a fallback default, and most setters write straight back. Booleans are stored as ints; some
 * float getters clamp what they read. A few setters also update Application.runInBackground or
 * raise an event through Events.instance so listeners can react.
 */
using GameEvents;
using UnityEngine;

public static class Settings
{
    public static float MusicVolume
    {
        get => getPrefFloat("MusicVolume", 0.2f);
        set => setPref("MusicVolume", value);
    }

    public static float SoundFXVolume
    {
        get => getPrefFloat("SoundFXVolume", 0.2f);
        set => setPref("SoundFXVolume", value);
    }

    public static float SoundFXUIVolume
    {
        get => getPrefFloat("SoundFXUIVolume", 0.2f);
        set => setPref("SoundFXUIVolume", value);
    }

    public static float VoiceVolume
    {
        get => getPrefFloat("VoiceVolume", 0.5f);
        set => setPref("VoiceVolume", value);
    }

    /// <summary>
    /// Mute state has no key of its own: it is derived from the volume, so a volume set to 0 reads
    /// as muted.
    /// </summary>
    public static bool MuteMusic => Utils.Approximately(MusicVolume, 0);
    public static bool MuteSoundFX => Utils.Approximately(SoundFXVolume, 0);
    public static bool MuteSoundFXUI => Utils.Approximately(SoundFXUIVolume, 0);
    public static bool MuteVoice => Utils.Approximately(VoiceVolume, 0);

    public static bool ManualPanCamera
    {
        // Always reads false and ignores writes, so nothing is ever stored for this option.
        get => false;
        set { }
    }

    public static bool ReverseDrag
    {
        // True only for a stored 1; an unset key falls back to 0 and reads false.
        get => getPrefInt("ReverseDrag") == 1;
        set => setPref("ReverseDrag", value ? 1 : 0);
    }

    public static bool RunInBackground
    {
        get => getPrefInt("RunInBackground", 1) == 1;
        set
        {
            setPref("RunInBackground", value ? 1 : 0);
            // Applied to Unity as well as saved; the getter reads only the saved pref.
            Application.runInBackground = value;
        }
    }

    public static bool ShowDebugLog
    {
        get => getPrefInt("ShowDebugLog") == 1;
        set
        {
            setPref("ShowDebugLog", value ? 1 : 0);
            // Raised after the write, so a listener that reads ShowDebugLog sees the new value.
            Events.instance.Raise(new ShowDebugLogChangedEvent());
        }
    }

    public static bool DoScreenshake
    {
        // Any nonzero value counts as true here, and an unset key defaults to 1, so the option
        // starts on.
        get => getPrefInt("DoScreenshake", 1) != 0;
        set => setPref("DoScreenshake", value ? 1 : 0);
    }

    public static bool DoRumble
    {
        get => getPrefInt("DoRumble", 1) != 0;
        set => setPref("DoRumble", value ? 1 : 0);
    }

    public static bool DoReticleSnap
    {
        get => getPrefInt("DoReticleSnap", 1) != 0;
        set => setPref("DoReticleSnap", value ? 1 : 0);
    }

    public static bool ShowHelp
    {
        get => getPrefInt("ShowHelp", 1) != 0;
        set => setPref("ShowHelp", value ? 1 : 0);
    }

    public static int FullscreenWidth
    {
        // Reads 0 when never saved, which is also what Reset stores.
        get => getPrefInt("FullscreenWidth");
        set => setPref("FullscreenWidth", value);
    }

    public static int FullscreenHeight
    {
        get => getPrefInt("FullscreenHeight");
        set => setPref("FullscreenHeight", value);
    }

    public static int WindowedWidth
    {
        get => getPrefInt("WindowedWidth");
        set => setPref("WindowedWidth", value);
    }

    public static int WindowedHeight
    {
        get => getPrefInt("WindowedHeight");
        set => setPref("WindowedHeight", value);
    }

    public static float MovementSpeed
    {
        // Clamped only on read, and the setter saves the raw value. Saving 12 reads back as 10,
        // and an unset key gives 7.
        get => Mathf.Clamp(getPrefFloat("MovementSpeed", 7), 5, 10);
        set => setPref("MovementSpeed", value);
    }

    public static float ReticleSpeed
    {
        // Saving 0.01 reads back as 0.05.
        get => Mathf.Clamp(getPrefFloat("ReticleSpeed", 0.2f), 0.05f, 0.55f);
        set => setPref("ReticleSpeed", value);
    }

    public static float DeadZone
    {
        get => Mathf.Clamp(getPrefFloat("DeadZone", 0.2f), 0f, 0.5f);
        set => setPref("DeadZone", value);
    }

    public static float CinematicTime
    {
        get => getPrefFloat("CinematicTime", 0.6f);
        set => setPref("CinematicTime", value);
    }

    public static bool ColorBlind
    {
        get => getPrefInt("ColorBlind") == 1;
        set
        {
            setPref("ColorBlind", value ? 1 : 0);
            Events.instance.Raise(new ColorBlindChangedEvent());
        }
    }

    /// <summary>
    /// Restores only the listed keys; SoundFXUIVolume, RunInBackground, ShowDebugLog, DoRumble,
    /// DoReticleSnap, ShowHelp, the speed and dead zone settings and CinematicTime keep their saved
    /// values. Because ColorBlind is set through its property, its change event is raised.
    /// </summary>
    public static void Reset()
    {
        MusicVolume = 0.2f;
        SoundFXVolume = 0.2f;
        VoiceVolume = 0.5f;
        ManualPanCamera = false;

        ReverseDrag = false;
        ColorBlind = false;
        DoScreenshake = true;
        FullscreenWidth = 0;
        FullscreenHeight = 0;
        WindowedWidth = 0;
        WindowedHeight = 0;
    }

    public static bool IsReady = true;

    /// <summary>
    /// The argument's static type picks the overload: float values go to SetFloat and int values to
    /// SetInt.
    /// </summary>
    private static void setPref(string name, float value)
    {
        PlayerPrefs.SetFloat(name, value);
    }

    private static float getPrefFloat(string name, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(name, defaultValue);
    }

    private static void setPref(string name, int value)
    {
        PlayerPrefs.SetInt(name, value);
    }

    private static int getPrefInt(string name, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(name, defaultValue);
    }
}
