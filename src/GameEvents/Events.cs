using System;
using System.Collections.Generic;

namespace GameEvents
{
    /// <summary>
    /// The game's event bus. Listeners are kept per event type and called in the order they were
    /// added; an event reaches only the listeners of its own runtime type.
    /// </summary>
    public class Events
    {
        public delegate void EventDelegate<T>(T e) where T : GameEvent;

        public static readonly Events instance = new Events();

        private class Listener
        {
            public Delegate Handler;
            public Action<GameEvent> Invoke;
        }

        private readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

        /// <summary>
        /// Adding a handler that is already listening for T is a no-op, so one RemoveListener undoes it.
        /// </summary>
        public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
        {
            List<Listener> list;
            if (!listeners.TryGetValue(typeof(T), out list))
            {
                list = new List<Listener>();
                listeners.Add(typeof(T), list);
            }
            if (!list.Exists(l => l.Handler.Equals(del)))
            {
                list.Add(new Listener { Handler = del, Invoke = e => del((T)e) });
            }
        }

        public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
        {
            List<Listener> list;
            if (listeners.TryGetValue(typeof(T), out list))
            {
                list.RemoveAll(l => l.Handler.Equals(del));
            }
        }

        /// <summary>
        /// Calls the listeners present when the raise starts; ones added or removed by a handler
        /// take effect from the next raise.
        /// </summary>
        public void Raise(GameEvent e)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(e.GetType(), out list))
            {
                return;
            }
            foreach (var listener in list.ToArray())
            {
                listener.Invoke(e);
            }
        }
    }
}
