/*
 * Wires the quest test scene. It binds a single message bus, factories that build Quest and
 * QuestGroup from a static and a dynamic model, and the game static and dynamic models. It also
 * binds the scene's quest controllers and menu as serialized instances, plus the quest warehouses
 * and QuestsSystem, all as single instances.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Game;
using Zaltanix.Messaging;
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Quests
{
    public class DIQuestsTestInstaller : MonoInstaller
    {
        [SerializeField] private QuestsGroupController _questsGroupController;
        [SerializeField] private QuestController _questController;
        [SerializeField] private QuestsMenu _questsMenu;

        public override void InstallBindings()
        {
            Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();

            Container.BindFactory<QuestStaticModel, QuestDynamicModel, Quest, Quest.Factory>();
            Container.BindFactory<QuestGroupStaticModel, QuestGroupDynamicModel, QuestGroup, QuestGroup.Factory>();

            Container.Bind<zaltanix.corebase.IGameStaticModel>().To<GameStaticModel>().AsSingle();
            // Bound with the id "localplayer", so consumers must inject it with that same id, as
            // TestLoadQuests does.
            Container.Bind<zaltanix.corebase.IGameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsSingle();

            // These come from the inspector-assigned scene objects rather than being created by
            // the container.
            Container.Bind<QuestsGroupController>().FromInstance(_questsGroupController).AsSingle();
            Container.Bind<QuestController>().FromInstance(_questController).AsSingle();
            Container.Bind<QuestsMenu>().FromInstance(_questsMenu).AsSingle();

            
            Container.Bind<IWarehouse<Quest>>().To<QuestsWarehouse>().AsSingle();
            Container.Bind<IWarehouse<QuestGroup>>().To<QuestsGroupsWarehouse>().AsSingle();


            Container.Bind<QuestsSystem>().AsSingle();
            Container.Bind<GameStaticModel>().AsSingle();
            Container.Bind<GameDynamicModel>().AsSingle();
        }
    }
}
