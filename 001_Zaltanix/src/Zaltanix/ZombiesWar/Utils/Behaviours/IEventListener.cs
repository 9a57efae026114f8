/*
 * Event listener that subscribes and unsubscribes, reports whether it is subscribed, and can be
 * disposed.
 */
using System;

namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    public interface IEventListener : IInitializable, IDisposable, IEventNotifier
    {
        bool IsSubscribed { get; }

        void Subscribe();

        void UnSubscribe();
    }
}
