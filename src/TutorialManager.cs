/// <summary>
/// Tutorial state shared with the UI.
/// </summary>
public static class TutorialManager
{
    public static bool IsTutorialLoading { get; private set; }
}
