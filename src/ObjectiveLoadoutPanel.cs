using System.Collections.Generic;
using GameEvents;
using UnityEngine;

/// <summary>
/// Loadout of an objective before launch: the Loadout screen shows the objective's team and sub,
/// a team slot opens the Characters screen to pick from, and cancelling a pick screen returns to
/// Loadout (ShowScreenEvent). Each screen receives the objective when it opens.
/// Choosing a character (ChooseCharacterEvent) adds it to the objective's team or takes it off,
/// within the team size of the objective's sub; a merc is hired for its cost in credits. Choosing a
/// sub (SelectSubEvent) makes it the objective's sub, and the team is cut to its size.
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
        Events.instance.AddListener<ChooseCharacterEvent>(onChooseCharacter);
        Events.instance.AddListener<SelectSubEvent>(onSelectSub);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        Events.instance.RemoveListener<ShowCharacterLoadoutEvent>(onShowCharacterLoadout);
        Events.instance.RemoveListener<ChooseCharacterEvent>(onChooseCharacter);
        Events.instance.RemoveListener<SelectSubEvent>(onSelectSub);
        base.OnDisable();
    }

    /// <summary>
    /// An objective without a sub gets the base's first sub.
    /// </summary>
    public void SetObjective(Objective objective)
    {
        this.objective = objective;
        if (objective != null && objective.Inventory.Sub == null && GameState.BaseInventory != null && GameState.BaseInventory.Subs.Count > 0)
        {
            objective.Inventory.AddSub(GameState.BaseInventory.Subs[0]);
        }
        showScreen(getStartScreen());
    }

    private int maxTeamSize
    {
        get { return objective.Inventory.Sub != null ? objective.Inventory.Sub.GetStatValue(PlayerStat.Type.TeamSize) : 0; }
    }

    /// <summary>
    /// A chosen team member leaves the team (a merc's cost is given back); anyone else joins while
    /// there is room, a merc only when Character.CanBuy allows it with the base's credits, which
    /// then pay the cost.
    /// </summary>
    private void onChooseCharacter(ChooseCharacterEvent e)
    {
        if (objective == null || e.Character == null)
        {
            return;
        }

        List<Character> team = objective.Inventory.Team;
        if (team.Contains(e.Character))
        {
            removeFromTeam(e.Character);
        }
        else if (e.Character.IsMerc)
        {
            if (e.Character.CanBuy(GameState.BaseInventory.Credits, team.Count, maxTeamSize))
            {
                GameState.BaseInventory.TakeCredits(e.Character.Cost);
                team.Add(e.Character);
            }
        }
        else if (team.Count < maxTeamSize)
        {
            team.Add(e.Character);
        }
    }

    private void removeFromTeam(Character character)
    {
        objective.Inventory.Team.Remove(character);
        if (character.IsMerc)
        {
            GameState.BaseInventory.DepositCredits(character.Cost);
        }
    }

    /// <summary>
    /// The sub becomes the objective's; the last members past its team size leave, and the
    /// loadout shows again.
    /// </summary>
    private void onSelectSub(SelectSubEvent e)
    {
        if (objective == null || e.Sub == null)
        {
            return;
        }

        objective.Inventory.AddSub(e.Sub);
        while (objective.Inventory.Team.Count > maxTeamSize)
        {
            removeFromTeam(objective.Inventory.Team[objective.Inventory.Team.Count - 1]);
        }
        showScreen(Screen.Loadout);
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
                // The team slots (CharacterLoadoutSplitGrid) fill from the objective's team.
                openScreen.BroadcastMessage("SetObjective", objective, SendMessageOptions.DontRequireReceiver);
                openScreen.BroadcastMessage("SetCharacters", objective.Inventory.Team, SendMessageOptions.DontRequireReceiver);
                return;
            default:
                return;
        }
    }
}
