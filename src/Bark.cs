using UnityEngine;

/// <summary>
/// Short lines characters say over their heads in battle. Setup keeps the bark text files from
/// Characters/Barks/ in the shared instance; reading and showing their lines is dialog work.
/// </summary>
public class Bark
{
    private const string dialogIssue = "Dialog and cutscenes, the tutorial, follow mode, minimap and camera, achievements, debug and links";

    public enum Phrase
    {
        None,
        AmmoLow,
        CriticalHit,
        Death,
        Defend,
        EnemySighted,
        FiredOn,
        HealthLow,
        HitTarget,
        IsHit,
        Kill,
        Move,
        Overwatch,
        Reload,
        StartTurn
    }

    public static Bark all;

    private readonly TextAsset[] sources;

    private Bark(TextAsset[] sources)
    {
        this.sources = sources;
    }

    public static void Setup()
    {
        all = new Bark(AssetFinder.AllBarks);
    }

    /// <summary>
    /// Shows a line for the phrase over the speaker.
    /// </summary>
    public void ShowBark(Phrase phrase, Character speaker)
    {
        throw new System.NotImplementedException(dialogIssue);
    }

    /// <summary>
    /// A line for the phrase said by the speaker about the subject.
    /// </summary>
    public string GetBarkText(Phrase phrase, Character speaker, Character subject)
    {
        throw new System.NotImplementedException(dialogIssue);
    }
}
