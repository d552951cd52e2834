/// <summary>
/// On the objectives panel, before its ObjectiveScreensManager: each time the panel starts up
/// (PanelScreenManager sends it Startup), the world map first tops up the objectives on offer, which
/// the objective screens read as they open.
/// </summary>
public class ObjectiveOffers : UnityEngine.MonoBehaviour
{
    public void Startup()
    {
        if (GameState.instance != null && GameState.instance.SaveData != null)
        {
            GameState.instance.SaveData.WorldMap.AddObjectives();
        }
    }
}
