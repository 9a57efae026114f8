using System;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// Buys an in-game offer on the server, which takes its price from the player's resources and
    /// answers the prizes; the call is handed back whether it succeeded or not.
    /// </summary>
    public class InGameSystem : IInGameSystem
    {
        [Inject]
        private CallFactory _callFactory;

        public void Purchase(InGameStaticModel inGame, string context, Action<CallInGame> onFinished)
        {
            var call = _callFactory.Create<CallInGame>();
            call.AddParameter("id", inGame.id);
            call.AddParameter("context", context);
            call.Call(reply => onFinished(call), reply => onFinished(call));
        }
    }
}
