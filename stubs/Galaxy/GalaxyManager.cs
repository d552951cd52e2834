// Stand-in for the GOG Galaxy wrapper's GalaxyManager, written for this project: a local user who is always signed in; nothing is sent anywhere.
using UnityEngine;

/// <summary>
/// Platform session. Setup signs the local user in and opens an in-memory store of stats and
/// achievements; Dispose closes the session.
/// </summary>
public class GalaxyManager
{
    private bool signedIn;

    public bool GalaxyFullyInitialized { get; private set; }

    public StatsAndAchievements StatsAndAchievements { get; private set; }

    public void Setup(GameObject owner, string clientId, string clientSecret)
    {
        StatsAndAchievements = new StatsAndAchievements();
        signedIn = true;
        GalaxyFullyInitialized = true;
    }

    public bool IsSignedIn()
    {
        return GalaxyFullyInitialized && signedIn;
    }

    /// <summary>
    /// Every call completes at once, so there are no pending platform callbacks to deliver.
    /// </summary>
    public void Update()
    {
    }

    public void Dispose()
    {
        signedIn = false;
        GalaxyFullyInitialized = false;
    }
}
