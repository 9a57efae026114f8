/*
 * Registers quests with Zenject: factories that build a Quest or QuestGroup from its static and
 * dynamic model, and a single-scoped warehouse for each, reachable by interface and by concrete
 * type. QuestsSystem is also bound single and created at startup; everything else here is built
 * lazily, on first request.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zenject;

namespace Zaltanix.Game.Installers
{
	public class DIQuestsSystemInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container
				.BindFactory<QuestStaticModel, QuestDynamicModel, Quest, Quest.Factory>();

			Container
				.BindFactory<QuestGroupStaticModel, QuestGroupDynamicModel, QuestGroup, QuestGroup.Factory>();

			Container
				.Bind<IWarehouse<Quest>>()
				.To<QuestsWarehouse>()
				.AsSingle();

			Container
				.Bind<QuestsWarehouse>()
				.AsSingle();

			Container
				.Bind<IWarehouse<QuestGroup>>()
				.To<QuestsGroupsWarehouse>()
				.AsSingle();

			Container
				.Bind<QuestsGroupsWarehouse>()
				.AsSingle();

			Container
				.Bind<QuestsSystem>()
				.AsSingle()
				.NonLazy();
		}
	}
}
