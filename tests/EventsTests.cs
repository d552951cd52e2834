/*
 * Exercises the Events dispatcher from GameEvents, where listeners are registered per event type
 * with AddListener, called by Raise and dropped with RemoveListener. Each handler appends its own
 * name to a shared list, so the assertions check both which handlers ran and in what order. xUnit
 * builds a new instance for every test, so each test starts with an empty dispatcher and an empty
 * list.
 */
using System.Collections.Generic;
using GameEvents;
using Xunit;

public class EventsTests
{
    private class PingEvent : GameEvent
    {
    }

    private class PongEvent : GameEvent
    {
    }

    private readonly Events events = new Events();
    /// <summary>
    /// Each handler appends its name here, so the list shows the order in which handlers ran during
    /// each Raise.
    /// </summary>
    private readonly List<string> calls = new List<string>();

    private void first(PingEvent e)
    {
        calls.Add("first");
    }

    private void second(PingEvent e)
    {
        calls.Add("second");
    }

    private void pong(PongEvent e)
    {
        calls.Add("pong");
    }

    /// <summary>
    /// Changes the registrations while a Raise is running. The test expects second to still run in
    /// that same Raise, and first to run only from the next Raise on.
    /// </summary>
    private void removeSelfAndSecond(PingEvent e)
    {
        calls.Add("remover");
        events.RemoveListener<PingEvent>(removeSelfAndSecond);
        events.RemoveListener<PingEvent>(second);
        events.AddListener<PingEvent>(first);
    }

    [Fact]
    public void HandlersRunInTheOrderTheyWereAdded()
    {
        events.AddListener<PingEvent>(second);
        events.AddListener<PingEvent>(first);
        events.Raise(new PingEvent());
        Assert.Equal(new[] { "second", "first" }, calls);
    }

    [Fact]
    public void ChangesMadeWhileRaisingApplyFromTheNextRaise()
    {
        events.AddListener<PingEvent>(removeSelfAndSecond);
        events.AddListener<PingEvent>(second);
        events.Raise(new PingEvent());
        Assert.Equal(new[] { "remover", "second" }, calls);

        calls.Clear();
        events.Raise(new PingEvent());
        // Only first is left: the remover took itself and second off the list and added first.
        Assert.Equal(new[] { "first" }, calls);
    }

    [Fact]
    public void HandlerIsCalledOnlyForItsOwnEventType()
    {
        events.AddListener<PingEvent>(first);
        events.AddListener<PongEvent>(pong);
        events.Raise(new PongEvent());
        Assert.Equal(new[] { "pong" }, calls);
    }

    [Fact]
    public void AddingTwiceIsUndoneByOneRemove()
    {
        events.AddListener<PingEvent>(first);
        events.AddListener<PingEvent>(first);
        events.Raise(new PingEvent());
        // Adding the same handler twice still gives one call per Raise.
        Assert.Equal(new[] { "first" }, calls);

        events.RemoveListener<PingEvent>(first);
        events.RemoveListener<PingEvent>(second);
        events.Raise(new PingEvent());
        // The list was not cleared, so this is the earlier entry. One remove undid both adds, and
        // removing second, which was never added, changed nothing.
        Assert.Equal(new[] { "first" }, calls);
    }
}
