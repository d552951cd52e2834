using System.Collections.Generic;
using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// Short lines characters say over their heads in battle. Setup keeps the bark text files from
/// Characters/Barks/ in the shared instance (each a YAML list of a phrase and its lines; a line
/// may name the speaker as {speaker} and the character it is about as {subject}).
/// </summary>
public class Bark
{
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

    /// <summary>
    /// One entry of a bark file.
    /// </summary>
    public class Entry
    {
        public Phrase Phrase { get; set; }

        public string[] Lines { get; set; }
    }

    private static Bark _all;

    /// <summary>
    /// Set up on first use when Setup has not run yet.
    /// </summary>
    public static Bark all
    {
        get
        {
            if (_all == null)
            {
                Setup();
            }
            return _all;
        }
    }

    private readonly TextAsset[] sources;

    private Dictionary<Phrase, List<string>> lines;

    private Bark(TextAsset[] sources)
    {
        this.sources = sources;
    }

    public static void Setup()
    {
        _all = new Bark(AssetFinder.AllBarks);
    }

    /// <summary>
    /// Shows a line for the phrase over the speaker.
    /// </summary>
    public void ShowBark(Phrase phrase, Character speaker)
    {
        string text = GetBarkText(phrase, speaker, null);
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        Events.instance.Raise(new ShowMessageEvent
        {
            Receiver = speaker,
            Message = text,
            MessageType = ShowMessageEvent.Type.Voice
        });
    }

    /// <summary>
    /// A line for the phrase said by the speaker about the subject; null when the files have no
    /// line for it. Without a subject, lines about one are left out.
    /// </summary>
    public string GetBarkText(Phrase phrase, Character speaker, Character subject)
    {
        List<string> phraseLines;
        if (!getLines().TryGetValue(phrase, out phraseLines))
        {
            return null;
        }
        string line = Utils.GetRandom(phraseLines.Where(l => subject != null || !l.Contains("{subject}")));
        if (line == null)
        {
            return null;
        }
        return line.Replace("{speaker}", speaker != null ? speaker.Name : "")
            .Replace("{subject}", subject != null ? subject.Name : "");
    }

    private Dictionary<Phrase, List<string>> getLines()
    {
        if (lines == null)
        {
            lines = new Dictionary<Phrase, List<string>>();
            foreach (TextAsset source in sources)
            {
                Entry[] entries = Utils.DeserializeResource<Entry[]>(source);
                if (entries == null)
                {
                    continue;
                }
                foreach (Entry entry in entries.Where(e => e.Lines != null))
                {
                    if (!lines.ContainsKey(entry.Phrase))
                    {
                        lines[entry.Phrase] = new List<string>();
                    }
                    lines[entry.Phrase].AddRange(entry.Lines);
                }
            }
        }
        return lines;
    }
}
