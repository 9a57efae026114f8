/*
 * Closes the generic static model over this game's fourteen model types, from in-app purchases to
 * quest groups; it adds no members and only fixes the type arguments.
 */
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.resources;

namespace Zaltanix.Game
{
	public class GameStaticModel : GameStaticModel<InAppStaticModel, InGameStaticModel, ResourceStaticModel, CharacterStaticModel, LevelingStaticModel, ItemStaticModel, BuildingStaticModel, InventoryStaticModel, ConfigurationStaticModel, GachaSpinStaticModel, BundleModel, ArenaStaticModel, QuestStaticModel, QuestGroupStaticModel>
	{
	}
}
