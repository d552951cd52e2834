using System.Linq;
using UnityEngine;
using Xunit;
public class ZzArenaScratchTests
{
    [Fact]
    public void Static()
    {
        var t = new ArenaSetupTests();
        var m = typeof(ArenaSetupTests).GetMethod("currentMission", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        Mission mission = (Mission)m.Invoke(null, new object[] { MissionEncounter.Outcome.Eliminate, 9 });
        mission.Rewards.Add(MissionRewardUtils.GetLevelDrop());
        Host.SceneBuilder = name => {
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/Rooms/room_station"));
            var arena = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/Arena"));
            Object.DestroyImmediate(arena.transform.Find("Mission Manager").gameObject);
            new GameObject("Static").AddComponent<StaticManager>();
        };
        GameEvents.Events.instance.Raise(new GameEvents.LoadSceneEvent { Name = "Arena" });
        Host.Frames(20);
        Assert.Empty(Host.Exceptions);
    }
}
