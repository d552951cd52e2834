/*
 * Holds the string keys for tutorial dialogs as constants, so every caller uses one spelling
 * instead of repeating literal text.
 */
namespace DOETutorial
{
    public static class TutorialDialogs
    {
        public const string SkipTutorial = "skip-tutorial";

        public const string FirstMission = "first-mission";

        public const string SecondMission = "second-mission";

        public const string EmptyClip = "empty-clip";

        public const string Movement = "movement";

        public const string RunAndGun = "run-and-gun";

        public const string ShotOne = "shot-one";
    }
}
