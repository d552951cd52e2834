using GameEvents;
using UnityEngine;

/// <summary>
/// Loadout of an objective before launch: the Loadout screen shows the objective's team and sub,
/// a team slot opens the Characters screen to pick from, and cancelling a pick screen returns to
/// Loadout (ShowScreenEvent). Each screen receives the objective when it opens.
/// </summary>
public class ObjectiveLoadoutPanel : ScreenManager<ObjectiveLoadoutPanel.Screen>
{
    public enum Screen
    {
        None,
        Loadout,
        Characters,
        Subs
    }

    private Objective objective;

    protected override void OnEnable()
    {
        Events.instance.AddListener<ShowCharacterLoadoutEvent>(onShowCharacterLoadout);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        Events.instance.RemoveListener<ShowCharacterLoadoutEvent>(onShowCharacterLoadout);
        base.OnDisable();
    }

    public void SetObjective(Objective objective)
    {
        this.objective = objective;
        showScreen(getStartScreen());
    }

    private void onShowCharacterLoadout(ShowCharacterLoadoutEvent e)
    {
        showScreen(Screen.Characters);
    }

    protected override Screen getStartScreen()
    {
        return Screen.Loadout;
    }

    protected override void startupScreen(Screen screen)
    {
        // SendMessage does not reach an inactive screen.
        if (openScreen == null || !openScreen.activeInHierarchy)
        {
            return;
        }

        switch (screen)
        {
            case Screen.Characters:
                // The save data comes first, since SetObjective lists its characters.
                openScreen.SendMessage("SetSaveData", GameState.instance.SaveData);
                openScreen.SendMessage("SetObjective", objective);
                return;
            case Screen.Subs:
                openScreen.SendMessage("SetSubs", GameState.BaseInventory.Subs);
                return;
            case Screen.Loadout:
                openScreen.SendMessage("SetObjective", objective, SendMessageOptions.DontRequireReceiver);
                return;
            default:
                return;
        }
    }
}
