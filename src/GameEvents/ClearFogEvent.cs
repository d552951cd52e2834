/*
 * Event with a Force flag and an Action callback named OnComplete.
 */
using System;

namespace GameEvents
{
    public class ClearFogEvent : GameEvent
    {
        public bool Force;
        public Action OnComplete;
    }
}
