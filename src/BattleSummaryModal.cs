using UnityEngine;

/// <summary>
/// End-of-mission summary modal: SetMission shows it and hands the mission to the summary UI on the
/// modal. While a retry is possible the mission's experience is not applied yet.
/// </summary>
public class BattleSummaryModal : Modal
{
    public bool CanRetry
    {
        get { return Balancing.CanRetryMission; }
    }

    public void SetMission(Mission mission)
    {
        modalVisible = true;
        modal.SendMessage("SetMission", mission);
    }
}
