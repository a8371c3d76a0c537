using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Event queue of one object. Events sent during a frame are held back until the owner calls
    /// ReceiveEvents; from then until the next ReceiveEvents, CheckEvent sees them.
    /// </summary>
    public class Sellaria_EventReceiver : MonoBehaviour
    {
        private List<Enum> _pendingEvents = new List<Enum>();
        private List<Enum> _receivedEvents = new List<Enum>();

        public void SendEvent<T>(T eventId) where T : struct, IComparable, IFormattable, IConvertible
        {
            _pendingEvents.Add((Enum)(object)eventId);
        }

        /// <summary>
        /// The events sent since the last call become the received ones; the older ones are
        /// dropped.
        /// </summary>
        public void ReceiveEvents()
        {
            List<Enum> received = _receivedEvents;
            received.Clear();
            _receivedEvents = _pendingEvents;
            _pendingEvents = received;
        }

        public bool CheckEvent<T>(T eventId) where T : struct, IComparable, IFormattable, IConvertible
        {
            for (int i = 0; i < _receivedEvents.Count; ++i)
            {
                if (_receivedEvents[i] is T && ((T)(object)_receivedEvents[i]).Equals(eventId))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
