using System.Collections.Generic;
using UnityEngine;
using YamlDotNet.Serialization;

/// <summary>
/// Tutorial hint, keyed by the ID that ShowTutorialBoxEvent names. Load reads every YAML list of
/// hints under Resources/Tutorials.
/// </summary>
public class TutorialBox
{
    private static Dictionary<string, TutorialBox> all;

    [YamlMember(Alias = "id")]
    public string ID { get; set; }

    public string Title { get; set; }

    public string Text { get; set; }

    /// <summary>
    /// The hint with the ID, the hints loaded first if Load has not run; null when none has it.
    /// </summary>
    public static TutorialBox Get(string id)
    {
        if (all == null)
        {
            Load();
        }
        TutorialBox box;
        return all.TryGetValue(id, out box) ? box : null;
    }

    /// <summary>
    /// Assets that deserialize to null are skipped; a later hint replaces an earlier one with the
    /// same ID.
    /// </summary>
    public static void Load()
    {
        all = new Dictionary<string, TutorialBox>();
        foreach (TextAsset asset in AssetFinder.AllTutorials)
        {
            TutorialBox[] boxes = Utils.DeserializeResource<TutorialBox[]>(asset);
            if (boxes != null)
            {
                foreach (TutorialBox box in boxes)
                {
                    all[box.ID] = box;
                }
            }
        }
    }
}
