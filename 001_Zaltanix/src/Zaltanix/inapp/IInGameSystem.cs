using System;
using zaltanix.corebase;
using zaltanix.coreserver.calls.inapp;

namespace zaltanix.inapp
{
    /// <summary>
    /// Purchases paid with the player's in-game currency.
    /// </summary>
    public interface IInGameSystem
    {
        void Purchase(InGameStaticModel inGame, string context, Action<CallInGame> onFinished);
    }
}
