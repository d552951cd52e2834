/*
 * Design-time definition of one status effect: its kind, display text, icons and color, stats,
 * prefab and sound, exposed through IDisplay, with the large icon reusing Icon.
 */
#region using

using UnityEngine;

#endregion

public class CharacterStatusAsset : ScriptableObject, IDisplay {
    public CharacterStatus.Effect Status;
    public string Name;
    public string Description;
    public Sprite Icon;
    public Color Color = Color.white;
    public Sprite IconSmall;

    /// <summary>
    /// CharacterStatus reads the Turns value from these stats as its starting duration.
    /// </summary>
    public Stats Stats;

    public GameObject Prefab;
    public AudioClip SoundEffect;

    #region IItem
    public string NameDisplay {
        get { return Name; }
    }

    public string DescriptionDisplay {
        get { return Description; }
    }
    public string HelpDisplay {
        get { return ""; }
    }
    public Sprite IconDisplay {
        get { return Icon; }
    }
    public Sprite IconLargeDisplay {
        get { return Icon; }
    }
    public Color ColorDisplay {
        get { return Color; }
    }
    #endregion
}
