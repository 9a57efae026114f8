/*
 * Sends all of the player's squads in one server call, with the session taken from the settings;
 * each inner array is one squad.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.ZombiesWar.Server
{
    /// <summary>
    /// Saves all the player's squads at once.
    /// </summary>
    public class CallUpdateSquads : CallBase
    {
        [Inject]
        public CallUpdateSquads(CoreServerSettings settings) : base()
        {
            command = "/User/UpdateSquads";

            AddParameter("session", settings.session);
        }

        /// <summary>
        /// Write-only: setting the property adds the parameter to the call.
        /// </summary>
        public string[][] squads { set { AddParameter("squads", value); } }

        public class Factory : CallCreator<CallUpdateSquads>
        {
        }
    }
}
