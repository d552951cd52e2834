// Stand-in for the Google Universal Analytics plug-in's tracker and its Analytics helper, written for this project: only the user's opt-out flag is kept; nothing is sent.
using UnityEngine;

/// <summary>
/// The tracker. analyticsDisabled starts from the opt-out the user saved (PlayerPrefs).
/// </summary>
public class GoogleUniversalAnalytics
{
    private static GoogleUniversalAnalytics instance;

    public bool analyticsDisabled;

    public static GoogleUniversalAnalytics Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GoogleUniversalAnalytics();
                instance.analyticsDisabled = PlayerPrefs.GetInt(Analytics.OptOutPrefKey, 0) != 0;
            }
            return instance;
        }
    }
}

public static class Analytics
{
    internal const string OptOutPrefKey = "analytics_disabled_by_user_opt_out";

    /// <summary>
    /// Saves the user's choice and applies it to the tracker.
    /// </summary>
    public static void setPlayerPref_disableAnalyticsByUserOptOut(bool disabled)
    {
        PlayerPrefs.SetInt(OptOutPrefKey, disabled ? 1 : 0);
        GoogleUniversalAnalytics.Instance.analyticsDisabled = disabled;
    }
}
