/*
 * Keeps the player-side roster and stockpile: non-merc characters in Team, hired characters in
 * Mercs and casualties in Lost, plus equipment, subs, credits and stats. ProcessObjective folds an
 * objective's own inventory back in after a mission. It settles dead and surviving characters,
 * refills Mercs to GameSettings.CharactersMercs, pays credits according to the outcome, reconciles
 * equipment and finally zeroes the objective's credits. AddTeamMember and DepositCredits are the
 * building blocks it calls along the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BaseInventory : ISerializable
{
    public PlayerStats Stats;
    public List<Character> Team;
    public List<Character> Mercs;
    public List<Character> Lost;
    public List<IEquipment> Equipment;
    public List<Sub> Subs;
    public int Credits;

    public BaseInventory()
    {
        // Every list starts empty rather than null, so the Contains and Add calls below need no
        // null checks, and Credits starts at 0.
        this.Team = new List<Character>();
        this.Mercs = new List<Character>();
        this.Lost = new List<Character>();
        this.Subs = new List<Sub>();
        this.Equipment = new List<IEquipment>();
        this.Stats = new PlayerStats();
    }

    public void DepositCredits(int credits)
    {
        this.Credits += credits;

        // Negative deposits are allowed and the balance floors at zero; for example, a balance of
        // 30 and a deposit of -50 leave 0.
        if (this.Credits < 0)
            this.Credits = 0;

        Debug.LogFormat("deposit {0} credits, balance: {1}", credits, this.Credits);
    }

    public void TakeCredits(int credits)
    {
        // Subtracts without the zero floor that DepositCredits applies.
        this.Credits -= credits;
    }

    public void AddTeamMember(Character character)
    {
        // Health is reset, and a merc's inventory cleared, even when the character is already
        // listed and nothing else changes. IsMerc picks Team or Mercs, and Contains keeps either
        // list free of duplicates.
        character.ResetHealth();
        if (character.IsMerc)
        {
            character.ClearInventory();
        }

        if (!character.IsMerc && !this.Team.Contains(character))
        {
            Debug.LogFormat("add {0} to team", character.Name);
            this.Team.Add(character);
        }
        else if (character.IsMerc && !this.Mercs.Contains(character))
        {
            Debug.LogFormat("add {0} to mercs", character.Name);
            this.Mercs.Add(character);
        }
        else
        {
            Debug.LogFormat("do nothing with {0}", character.Name);
        }
    }

    public void RemoveTeamMember(Character character)
    {
        // Only Team is searched, so a merc passed here stays where it is.
        if (this.Team.Contains(character))
        {
            this.Team.Remove(character);
            this.Lost.Add(character);
        }
    }

    public void AddSub(Sub sub)
    {
        this.Subs.Add(sub);
    }

    public void ProcessObjective(Objective objective)
    {
        Debug.LogFormat("ProcessObjective Inventory {0} and alive {1} and dead {2}", objective.Name,
            objective.Inventory.Team.Where(c => !c.Dead).Count(), objective.Inventory.Team.Where(c => c.Dead).Count());
        List<IEquipment> toAdd = new List<IEquipment>();

        // On failure, equipment held in any objective team member's inventory, living or dead, is
        // left out of what returns to the base.
        if (objective.ObjectiveStatus == Objective.Status.Failed)
        {
            //check equipment to make sure it's not carried by someone who died
            toAdd.AddRange(objective.Inventory.GetEquipment().Where(e =>
                !objective.Inventory.Team.Any(c => c.Inventory.Contains(e))));
        }
        else
        {
            toAdd.AddRange(objective.Inventory.GetEquipment());
        }


        // add equipment back before processing characters so merc items get removed first
        for (int i = 0; i < objective.Inventory.Team.Count; i++)
        {
            // Newly dead members lose their inventory and join the objective's Lost list. Every
            // other member, including a dead one already in that list, passes through
            // AddTeamMember, and the next loop then takes lost ones back out of Team or Mercs.
            if (objective.Inventory.Team[i].Dead && !objective.Inventory.Lost.Contains(objective.Inventory.Team[i]))
            {
                objective.Inventory.Team[i].ClearInventory();
                objective.Inventory.Lost.Add(objective.Inventory.Team[i]);
        }
            else
            {
                this.AddTeamMember(objective.Inventory.Team[i]);
            }
        }

        for (int i = 0; i < objective.Inventory.Lost.Count; i++)
        {
            // Lost stays free of duplicates, and IsMerc decides whether removal targets Team or
            // Mercs.
            if (!this.Lost.Contains(objective.Inventory.Lost[i]))
                this.Lost.Add(objective.Inventory.Lost[i]);

            if (!objective.Inventory.Lost[i].IsMerc && this.Team.Contains(objective.Inventory.Lost[i]))
            {
                Debug.LogFormat("DEAD: remove {0} from team", objective.Inventory.Lost[i].Name);
                this.Team.Remove(objective.Inventory.Lost[i]);
            }
            else if (objective.Inventory.Lost[i].IsMerc && this.Mercs.Contains(objective.Inventory.Lost[i]))
            {
                Debug.LogFormat("DEAD: remove {0} from mercs", objective.Inventory.Lost[i].Name);
                this.Mercs.Remove(objective.Inventory.Lost[i]);
            }
            else
            {
                Debug.LogFormat("DEAD: do nothing with {0}", objective.Inventory.Lost[i].Name);
            }
        }

        // Refills the merc pool up to the GameSettings count, passing the current list to
        // CharacterUtils.GetMerc on each pass. A pool already at or above that count is left
        // alone.
        while(this.Mercs.Count < GameSettings.CharactersMercs)
        {
            Mercs.Add(CharacterUtils.GetMerc(1, Mercs));
        }

        
        if (objective.ObjectiveStatus != Objective.Status.Failed)
        {
            var creds = objective.Inventory.Credits;
            // Failed missions pay nothing, and aborted ones lose the start bonus, floored at zero.
            // For example, 100 credits with a bonus of 30 pay 70, and with a bonus of 150 they pay
            // 0.
            if (objective.ObjectiveStatus == Objective.Status.Aborted)
            {
                creds = Mathf.Clamp(creds - objective.StartBonus, 0, creds);
            }
            DepositCredits(creds);
        }

        // For a New start, base equipment not in toAdd is dropped. Collecting removals into a
        // separate list first avoids changing Equipment while a foreach is iterating it, which
        // would throw.
        if (objective.Asset.StartPoint == Objective.Start.New)
        {
            //remove all equipment except the ones that are on non-lost characters
            var toRemove = new List<IEquipment>();
            foreach (var e in this.Equipment)
            {
                if (!toAdd.Contains(e))
                {
                    toRemove.Add(e);
                }
            }

            foreach (var e in toRemove)
            {
                if (this.Equipment.Contains(e))
                {
                    this.Equipment.Remove(e);
                }
            }
        }

        Debug.LogFormat("add {0} equipment back", toAdd.Count);
        foreach (var e in toAdd)
        {
            // Null entries and items already in stock are skipped.
            if (e != null && !this.Equipment.Contains(e))
            {
                this.Equipment.Add(e);
            }
        }

        // Zeroing the objective's credits means a repeat call deposits nothing more.
        objective.Inventory.Credits = 0;
    }

    /// <summary>
    /// Both ISerializable hooks do nothing in this class.
    /// </summary>
    public void OnSerializing()
    {
    }

    public void OnDeserialized()
    {
    }
}
