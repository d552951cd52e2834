using System;
using UnityEngine;

namespace GameEvents
{
    public class ShowMessageEvent : GameEvent
    {
        public enum Type
        {
            Alert,
            Cutscene,
            Damage,
            Dialog,
            Heal,
            Notification,
            Skill,
            Voice,
        }

        public enum Animation
        {
            None,
            Fade,
            Rise,
        }

        public string Message;
        public Type MessageType;
        public Animation AnimationType;
        public Color Color;
        public float Time;
        public Action OnComplete;
        public IEntity Receiver;

        private GameObject receivingObj;

        /// <summary>
        /// Some raisers name the receiving object, others the receiving character: without an
        /// object set, this is the Receiver's object.
        /// </summary>
        public GameObject ReceivingObj
        {
            get { return receivingObj != null ? receivingObj : Receiver != null ? Receiver.Object : null; }
            set { receivingObj = value; }
        }
    }
}
