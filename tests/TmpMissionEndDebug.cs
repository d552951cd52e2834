using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using GameEvents;
using Xunit;
public class TmpMissionEndDebug
{
    [Fact]
    public void Debug1()
    {
        var t = new MissionEndTests();
        var old = Host.SceneBuilder;
        Host.SceneBuilder = name => { if (name == GameSettings.BaseScene) UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Base/Canvas")); else old(name); };
        Objective o = GameState.CurrentObjective;
        GameState.CurrentMapArea = o.StartMapArea; GameState.CurrentZone = o.Zone;
        var m = typeof(MissionEndTests).GetMethod("loadArena", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance);
        Mission mission = (Mission)m.Invoke(t, new object[]{MissionEncounter.Outcome.Trap, MissionType.None});
        var root = UnityEngine.Object.FindObjectOfType<BattleSummaryModal>().transform;
        ExecuteEvents.Execute(root.Find("Exits/Evac").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Host.Frames(5);
        ExecuteEvents.Execute(root.Find("Summary/Continue").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Events.instance.AddListener<ExecuteAfterMissionEvent>(e => Console.WriteLine("AFTER MISSION " + (e.Mission == mission)));
        Host.Frames(600);
        Console.WriteLine("scene " + GameManager.CurrentSceneName + " completed " + mission.Completed + " obj " + (GameState.CurrentObjective != null));
        foreach (var e in Host.Exceptions) Console.WriteLine("EXC " + e);
    }
}
