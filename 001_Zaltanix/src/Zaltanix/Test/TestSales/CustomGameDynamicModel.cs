/*
 * Concrete dynamic game model for the sales tests. It fills the generic GameDynamicModel base with
 * concrete model types, using CustomSaleDynamicModel for the sale type parameter so stored sales
 * carry newField. DiTestSalesInstaller binds it as the "localplayer" model, and the sale tests
 * read its Sales keys to build CustomSale objects.
 */
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.coreserver.friends;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Game;
using Newtonsoft.Json;

namespace Zaltanix.Test.TestSales
{
    public class CustomGameDynamicModel:GameDynamicModel
        <PlayerDynamicModel, 
        CharacterDynamicModel,
            ItemDynamicModel,
            BuildingDynamicModel, 
            InventoryDynamicModel,
            ProgressDynamicModel,
            QuestDynamicModel,
            QuestGroupDynamicModel,
            StatisticsDynamicModel,
            InBoxModel,
            CustomSaleDynamicModel,
            IncrementalSaleDynamicModel,
            FriendModel,
            SuggestedFriendsModel
        >
    {
    }
}
