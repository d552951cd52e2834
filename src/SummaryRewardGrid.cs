/*
 * Lists the loot picked up in a mission. Rewards carrying credits or fuel use the value prefab,
 * and the rest use the grid's default item. The scroll area is then sized to the reward count.
 */
using System;
using System.Linq;
using UnityEngine;

public class SummaryRewardGrid : ItemGrid {
    [SerializeField] private GameObject valuePrefab;

    //--- Methods ------
    public void SetMission(Mission mission) {
        clearGrid(false);

        foreach (MissionReward reward in mission.LootPickedUp) {
            GameObject go = null;
            if (reward.Credits > 0 || reward.Fuel > 0) {
                go = addToGrid(valuePrefab, PoolManager.Object.None);
            } else {
                go = addToGrid();
            }

            go.SendMessage("SetMissionReward", reward);
        }

        setScrollSize(mission.LootPickedUp.Count);
    }
}
