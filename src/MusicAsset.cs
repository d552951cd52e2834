/*
 * Describes one music track. Its asset name serves as the ID, and Name and Credit supply the
 * display texts.
 */
using UnityEngine;

public class MusicAsset : ScriptableObject, IDisplay
{
    public string ID => name;

    public string NameDisplay => Name;
    public string DescriptionDisplay => Credit;
    public string HelpDisplay => "";
    public Sprite IconDisplay => null;
    public Sprite IconLargeDisplay => null;
    public Color ColorDisplay => Color.white;

    public string Name;
    public string Credit;
    public string Link;
    public bool ShowCredit;
    public AlertLevel AlertLevel;

    public AudioClip Music;
}
