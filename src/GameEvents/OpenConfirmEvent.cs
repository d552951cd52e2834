/*
 * Event with a Message, OK and cancel button labels, a ShowClose flag and an Action<bool>
 * callback.
 */
using System;

namespace GameEvents
{
    public class OpenConfirmEvent : GameEvent
    {
        public Action<bool> Action;
        public string CancelButton;
        public string Message;
        public string OKButton;
        public bool ShowClose;
    }
}
