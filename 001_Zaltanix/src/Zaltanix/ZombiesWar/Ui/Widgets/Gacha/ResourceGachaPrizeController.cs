using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
    /// <summary>
    /// The gacha menu's pool of resource prize widgets.
    /// </summary>
    public class ResourceGachaPrizeController : PooledController<GachaPrizeModel, ResourceGachaPrizeWidget>
    {
    }
}
