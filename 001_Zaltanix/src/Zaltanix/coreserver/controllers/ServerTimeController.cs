/*
 * Keeps the server's clock as an offset in seconds from the device's UTC clock, and notifies the
 * bus each time Tick sees the server timestamp change.
 */
using System;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.coreserver.controllers
{
    /// <summary>
    /// The server's clock, kept from the time each server reply carries; each tick that enters a
    /// new second sends SecondElapsedEvent.
    /// </summary>
    public class ServerTimeController : ITickable
    {
        public class SecondElapsedEvent : IMessageBusEvent
        {
        }

        [Inject(Optional = true)] private IMessageBus _messageBus;

        private double _offsetSeconds;
        private int _lastTimestamp;

        public DateTime GetServerTime()
        {
            return DateTime.UtcNow.AddSeconds(_offsetSeconds);
        }

        public int GetServerTimestamp()
        {
            return (int)new DateTimeOffset(GetServerTime()).ToUnixTimeSeconds();
        }

        public void SetServerTimestamp(long timestamp)
        {
            // Example: the server sends 1000 while the device reads 990, so the offset is 10 and
            // GetServerTime runs 10 seconds ahead of UtcNow.
            _offsetSeconds = timestamp - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public void Tick()
        {
            int now = GetServerTimestamp();
            // _lastTimestamp starts at 0, so the first Tick notifies.
            if (now != _lastTimestamp)
            {
                _lastTimestamp = now;
                if (_messageBus != null)
                {
                    _messageBus.Notify(new SecondElapsedEvent());
                }
            }
        }
    }
}
