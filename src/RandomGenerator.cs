/*
 * Builds random display names for characters, missions and locations from word lists in text
 * assets, and fills placeholders in objective descriptions. A name comes from a format string
 * whose space-separated tokens are either a {category} code, replaced by a word from that
 * category, or a literal word kept as is. The merged word lists are built on first access and
 * cached until Reset. Picked words go into one static used-word list shared by all RandomName
 * instances and seeded from the team's names, so repeats are avoided where the pick loop allows.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class RandomGenerator
{
    /// <summary>
    /// The {hero} format is listed twice, so it holds two of the four entries.
    /// </summary>
    private static string[] characterNameFormats = { "{nautical} {lname}", "{hero} {lname}", "{hero} {lname}", "{funny} {lname}" };
    private static string[] missionNameFormats = { "Operation {color} {weird}", "Operation {adjective} {nautical}", "Operation {adjective} {weird}", "Operation {color} {nautical}" };
    private static string[] locationNameFormats = { "{location_adjective} {location_noun}", "{location_adjective} {location_noun}", "{color} {location_noun}" };
    private static RandomName _names;

    /// <summary>
    /// Resets to use all names.
    /// </summary>
    public static void Reset()
    {
        // Clears the shared used-word list before dropping the cache, so the next pick reseeds
        // from the team and the next read of names reloads every asset.
        if (_names != null) _names.ClearUsedNames();
        _names = null;
    }

    /// <summary>
    /// Lazily merges every RandomName asset into one instance. For each category, a later asset
    /// with a non-empty array replaces what earlier ones set, so arrays are never concatenated, and
    /// a category empty in every asset stays null.
    /// </summary>
    public static RandomName names
    {
        get
        {
            if (_names == null)
            {
                _names = new RandomName();

                foreach (TextAsset r in AssetFinder.AllRandomNames)
                {
                    RandomName file = Utils.DeserializeResource<RandomName>(r);

                    if (file.Nautical != null && file.Nautical.Length > 0) _names.Nautical = file.Nautical;
                    if (file.Hacker != null && file.Hacker.Length > 0) _names.Hacker = file.Hacker;
                    if (file.Hero != null && file.Hero.Length > 0) _names.Hero = file.Hero;
                    if (file.Adjective != null && file.Adjective.Length > 0) _names.Adjective = file.Adjective;
                    if (file.Color != null && file.Color.Length > 0) _names.Color = file.Color;
                    if (file.Weird != null && file.Weird.Length > 0) _names.Weird = file.Weird;
                    if (file.Funny != null && file.Funny.Length > 0) _names.Funny = file.Funny;
                    if (file.Nato != null && file.Nato.Length > 0) _names.Nato = file.Nato;
                    if (file.Lname != null && file.Lname.Length > 0) _names.Lname = file.Lname;
                    if (file.Victim != null && file.Victim.Length > 0) _names.Victim = file.Victim;
                    if (file.Facility != null && file.Facility.Length > 0) _names.Facility = file.Facility;
                    if (file.Villain != null && file.Villain.Length > 0) _names.Villain = file.Villain;
                    if (file.Locationnoun != null && file.Locationnoun.Length > 0) _names.Locationnoun = file.Locationnoun;
                    if (file.Locationadjective != null && file.Locationadjective.Length > 0) _names.Locationadjective = file.Locationadjective;
                }
            }

            return _names;
        }
    }

    /// <summary>
    /// Returns a fixed sentence per difficulty; any difficulty outside the five cases gives an
    /// empty string.
    /// </summary>
    public static string GetFacilityDescription(Character.Faction faction, Mission.Difficulty difficulty)
    {
        string result = "";

        switch (difficulty)
        {
            case Mission.Difficulty.Easy:
                result += "A good place to run some jobs and build up our rookies.";
                break;
            case Mission.Difficulty.Medium:
                result += "Should be some good equipment here but things will be a little tougher.";
                break;
            case Mission.Difficulty.Hard:
                result += "This facility should be quite the challenge but it is probably worth it.";
                break;
            case Mission.Difficulty.Impossible:
                result += "Make sure you have a well equipped squad before taking this facility on.";
                break;
            case Mission.Difficulty.Insane:
                result += "Not everybody is coming back from here.";
                break;
        }

        return result;
    }

    /// <summary>
    /// GoalMapArea and Zone are read on every call, whether or not their placeholders appear.
    /// </summary>
    public static string GetGoalDescription(string description, Objective objective)
    {
        if (description.Contains("{faction}"))
        {
            // A faction asset whose Faction equals objective.Faction must exist, because
            // NameDisplay is read from the FirstOrDefault result.
            description = description.Replace("{faction}", AssetFinder.AllFactions.FirstOrDefault(f => f.Faction == objective.Faction).NameDisplay);
        }
        description = description.Replace("{location}", objective.GoalMapArea.Name);
        description = description.Replace("{zone}", objective.Zone.NameDisplay);

        if (description.Contains("{victim}"))
        {
            // A missing victim name is generated and stored on the objective, so later calls for
            // the same objective show the same name.
            if (string.IsNullOrEmpty(objective.Victim))
            {
                objective.Victim = RandomGenerator.GetCharacterName();
            }
            description = description.Replace("{victim}", objective.Victim);
        }

        if (description.Contains("{villain}"))
        {
            // {villain} reads and stores the same objective.Victim field, so both placeholders
            // show one name.
            if (string.IsNullOrEmpty(objective.Victim))
            {
                objective.Victim = RandomGenerator.GetCharacterName();
            }

            description = description.Replace("{villain}", objective.Victim);
        }

        return description;
    }

    public static string GetLocationName()
    {
        return names.GetRandomName(Utils.GetRandom(locationNameFormats));
    }

    public static string GetCharacterName()
    {
        return names.GetRandomName(Utils.GetRandom(characterNameFormats));
    }

    public static string GetMissionName()
    {
        // Example: "Operation {color} {weird}" splits into three tokens; "Operation" maps to
        // itself and passes through, the two codes each give a capitalized word, and the three are
        // joined with single spaces.
        return names.GetRandomName(Utils.GetRandom(missionNameFormats));
    }

    /// <summary>
    /// Records words already handed out; the list only grows and is dropped only through
    /// RandomName.ClearUsedNames.
    /// </summary>
    public class UsedNames
    {
        private List<string> usedNames = null;

        public UsedNames()
        {
            initUsedNames();
        }

        /// <summary>
        /// Attempts to get a random, not used, name.
        /// </summary>
        /// <param name="wordArray"></param>
        /// <returns></returns>
        public string GetAvailableName(string[] wordArray)
        {
            string result = "";

            // Makes at most wordArray.Length draws, stopping at the first non-empty word not yet
            // used. If every draw hits a used word, the last one is returned anyway. A one-element
            // array always returns its word on the single draw, which is how literal tokens pass
            // through.
            for (int i = 0; i < wordArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(result) && !contains(result)) break;

                result = wordArray[UnityEngine.Random.Range(0, wordArray.Length)];
            }

            addUsedName(result);

            return result;
        }

        private bool contains(string name)
        {
            return usedNames.Contains(name);
        }

        private void addUsedName(string name)
        {
            usedNames.Add(name);
        }

        private void initUsedNames()
        {
            if (usedNames == null)
            {
                usedNames = new List<string>();

                try
                {
                    // Seeds the list with each space-separated part of each team member's name.
                    // ToList evaluates the query before AddRange, so a failure leaves the list
                    // empty and only logs a warning.
                    usedNames.AddRange(GameState.Team.Select(c => c.Name).Select(x => x.Split(' ')).SelectMany(x => x).ToList());
                }
                catch
                {
                    Debug.LogWarning("issue adding names");
                }
            }
        }
    }

    public class RandomName
    {
        /// <summary>
        /// Static, so all instances share one list; it is created on the first pick and reads the
        /// team at that moment.
        /// </summary>
        private static UsedNames _usedNames;
        private static UsedNames usedNames
        {
            get
            {
                if (_usedNames == null) _usedNames = new UsedNames();
                return _usedNames;
            }
        }

        /// <summary>
        /// Assigned but never read.
        /// </summary>
        private List<string> recent = new List<string>();

        public string[] Nautical { get; set; }
        public string[] Hacker { get; set; }
        public string[] Hero { get; set; }
        public string[] Adjective { get; set; }
        public string[] Color { get; set; }
        public string[] Weird { get; set; }
        public string[] Funny { get; set; }
        public string[] Nato { get; set; }
        public string[] Lname { get; set; }
        public string[] Victim { get; set; }
        public string[] Facility { get; set; }
        public string[] Villain { get; set; }
        public string[] Locationadjective { get; set; }
        public string[] Locationnoun { get; set; }

        public void ClearUsedNames()
        {
            _usedNames = null;
        }

        /// <summary>
        /// Splits on single spaces, so a code must stand alone as a token to be recognized.
        /// </summary>
        public string GetRandomName(string format, bool capitalize = true)
        {
            List<string> res = new List<string>();

            string[] formats = format.Split(' ');

            foreach (string token in formats)
            {
                string word = getRandomWord(token, capitalize);
                // If the word still contains a brace, one more pick is made and kept whatever it
                // holds; for an unrecognized code both picks return the token itself.
                if (word.Contains("{")) word = getRandomWord(token, capitalize);
                res.Add(word);
            }

            return string.Join(" ", res.ToArray());
        }

        private string getRandomWord(string code, bool capitalize)
        {
            string[] words = this.getArrayForCode(code);
            string word = usedNames.GetAvailableName(words);

            return capitalize ? Utils.FirstCharToUpper(word) : word;
        }

        /// <summary>
        /// A category that was never loaded returns null here; any token not in the list comes back
        /// as a one-element array of itself.
        /// </summary>
        private string[] getArrayForCode(string code)
        {
            switch (code)
            {
                case "{nautical}": return this.Nautical;
                case "{hacker}": return this.Hacker;
                case "{hero}": return this.Hero;
                case "{adjective}": return this.Adjective;
                case "{color}": return this.Color;
                case "{funny}": return this.Funny;
                case "{weird}": return this.Weird;
                case "{facility}": return this.Facility;
                case "{nato}": return this.Nato;
                case "{lname}": return this.Lname;
                case "{victim}": return this.Victim;
                case "{villain}": return this.Villain;
                case "{location_adjective}": return this.Locationadjective;
                case "{location_noun}": return this.Locationnoun;
                default:
                    return new string[] { code };
            }
        }
    } // end class RandomName
}
