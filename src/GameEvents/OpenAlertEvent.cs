/*
 * Event carrying a Message string and a parameterless Action callback.
 */
using System;

namespace GameEvents
{
    public class OpenAlertEvent : GameEvent
    {
        public Action Action;
        public string Message;
    }
}
