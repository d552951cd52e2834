using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// User interface sound clips by type, loaded from UI/Effects/UIEffects.
/// </summary>
public class SoundEffects : ScriptableObject
{
    public enum Type
    {
        None,
        ButtonHover,
        TabSwitch,
        LogIn,
        SummaryDead,
        SummaryLevelUp,
        SummaryStat
    }

    [Serializable]
    public class Effect
    {
        public Type Type;
        public AudioClip Clip;
    }

    public Effect[] Effects;

    /// <summary>
    /// Null when no clip is listed for the type.
    /// </summary>
    public AudioClip GetClip(Type type)
    {
        Effect effect = Effects.FirstOrDefault(e => e.Type == type);
        return effect != null ? effect.Clip : null;
    }
}
