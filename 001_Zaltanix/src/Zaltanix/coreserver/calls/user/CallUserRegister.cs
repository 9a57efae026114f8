using Newtonsoft.Json.Linq;
using Zaltanix.Kernel;
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Registers the device with the server, or logs it in when already known; the session in
    /// the reply is kept in CoreServerSettings for the calls that follow, and LoginOkEvent tells
    /// the game it is logged in.
    /// </summary>
    public class CallUserRegister : CallBase
    {
        #region Parameters Out
        public string session;
        #endregion

        #region Constructor
        [Inject]
        public CallUserRegister() : base()
        {
            command = "/User/Register";
        }
        #endregion

        public string device { set { AddParameter("device", value); } }

        #region ServerCall Methods
        protected override void OnReply(JObject reply)
        {
            base.OnReply(reply);
            _coreServerSettings.session = session;
            if (_messageBus != null)
            {
                _messageBus.Notify(new LoginOkEvent());
            }
        }
        #endregion

        public class Factory : CallCreator<CallUserRegister>
        {
        }
    }
}
