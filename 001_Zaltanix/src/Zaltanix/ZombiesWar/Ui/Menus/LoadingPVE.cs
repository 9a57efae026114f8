using zaltanix.corebase;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// The loading screen shown on the way into a battle against the game rather than a player.
    /// </summary>
    public class LoadingPVE : LoadingScreen
    {
    }
}
