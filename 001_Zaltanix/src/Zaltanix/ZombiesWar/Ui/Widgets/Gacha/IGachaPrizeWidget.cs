/*
 * View updated from a gacha prize model; it has a rarity, can be hidden and revealed, and reports
 * whether it is revealed.
 */
using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.ZombiesWar.Utils.Behaviours;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
    public interface IGachaPrizeWidget : IUpdatableView<GachaPrizeModel>, IRarityRelated
    {
        void Hide();

        void Reveal();

        bool IsRevealed { get; }
    }
}
