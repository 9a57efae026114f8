/*
 * Fixes the generic GameDynamicModel to the game's concrete player, character, item, building,
 * inventory, progress, quest, statistics, inbox, sale and friend model types. The rest of the game
 * can then name one non-generic type instead of fourteen type arguments. It adds no members of its
 * own.
 */
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using zaltanix.coreserver.friends;

namespace Zaltanix.Game
{
	public class GameDynamicModel : GameDynamicModel<PlayerDynamicModel, CharacterDynamicModel, ItemDynamicModel, BuildingDynamicModel, InventoryDynamicModel, ProgressDynamicModel, QuestDynamicModel, QuestGroupDynamicModel, StatisticsDynamicModel, InBoxModel, SaleDynamicModel, IncrementalSaleDynamicModel, FriendModel, SuggestedFriendsModel>
	{
	}
}
