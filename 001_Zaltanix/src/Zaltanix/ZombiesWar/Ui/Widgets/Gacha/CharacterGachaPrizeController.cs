using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
    /// <summary>
    /// The gacha menu's pool of character prize widgets.
    /// </summary>
    public class CharacterGachaPrizeController : PooledController<GachaPrizeModel, CharacterGachaPrizeWidget>
    {
    }
}
