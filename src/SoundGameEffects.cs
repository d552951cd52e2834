using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// In-game sound clips by type, loaded from UI/Effects/GameEffects. Cutscene lines name these
/// types in their Clip field.
/// </summary>
public class SoundGameEffects : ScriptableObject
{
    public enum Type
    {
        None,
        Dodge,
        MovementLine,
        Revive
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
