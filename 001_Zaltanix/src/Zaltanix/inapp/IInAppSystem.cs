using System;
using zaltanix.corebase;
using zaltanix.coreserver.calls.inapp;

namespace zaltanix.inapp
{
    /// <summary>
    /// Real-money purchases, paid through the platform's store and granted by the server.
    /// </summary>
    public interface IInAppSystem
    {
        void Purchase(InAppStaticModel inApp, string context, Action<CallInApp> onFinished);
    }
}
