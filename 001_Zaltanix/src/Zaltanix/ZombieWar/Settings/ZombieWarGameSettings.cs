using UnityEngine;
using zaltanix.corebase;

namespace Zaltanix.ZombieWar.Settings
{
    /// <summary>
    /// The game's settings asset: the template's settings plus the multiplayer protocol version,
    /// which only players of one version are matched on.
    /// </summary>
    [CreateAssetMenu(fileName = "GameSettings", menuName = "Zaltanix/ZombieWar Game Settings")]
    public class ZombieWarGameSettings : GameSettings
    {
        public string NETWORK_PROTOCOL_VERSION = "1";
    }
}
