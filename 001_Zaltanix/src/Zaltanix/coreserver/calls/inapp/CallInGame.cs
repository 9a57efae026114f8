using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.inapp
{
    /// <summary>
    /// Buys an in-game offer with the player's resources; the reply lists the prizes granted.
    /// </summary>
    public class CallInGame : CallBase
    {
        #region Parameters Out
        public GachaPrizesModel[] prizes;
        #endregion

        [Inject]
        public CallInGame(CoreServerSettings settings) : base()
        {
            command = "/InGame/Purchase";

            AddParameter("session", settings.session);
        }

        public class Factory : CallCreator<CallInGame>
        {
        }
    }
}
