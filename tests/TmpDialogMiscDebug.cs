using System.Linq;
using GameEvents;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class TmpDialogMiscDebug
{
    private readonly ITestOutputHelper output;
    public TmpDialogMiscDebug(ITestOutputHelper output) { this.output = output; }
    [Fact]
    public void Debug1()
    {
        Application.logMessageReceived += (c, s, t) => output.WriteLine(t + ": " + c);
        var t = new DialogMiscTests();
        var m = typeof(DialogMiscTests).GetMethod("arenaSquad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var squad = (System.Collections.Generic.List<Character>)m.Invoke(t, null);
        Events.instance.AddListener<ShowMessageEvent>(e => output.WriteLine("msg " + e.MessageType + " " + e.Message));
        for (int i = 0; i < 6; i++) Events.instance.Raise(new EnterDefendEvent { Character = squad[0] });
        Host.Frames(30);
        foreach (var tmp in Object.FindObjectsOfType<TMPro.TextMeshProUGUI>()) output.WriteLine("tmp " + tmp.name + ": " + tmp.text);
        output.WriteLine("ex " + string.Join("\n", Host.Exceptions));
    }
}
