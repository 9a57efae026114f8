using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Systems.Gacha;
using ZombiesWar.Systems.Tutorial;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using UnityEngine;
using Zenject;

namespace ZombiesWar.Systems
{
    /// <summary>
    /// The game's systems, shared by the menus and the battle scene. BattleData is the one battle
    /// setup they all read and write.
    /// </summary>
    public class DISystemsInstaller : MonoInstaller
    {
        [SerializeField] private TutorialSystem.Settings _tutorialSettings;

        public override void InstallBindings()
        {
            Container.Bind<BattleData>().AsSingle();
            Container.Bind<BotGenerator>().AsSingle();
            Container.Bind<BattleSystem>().AsSingle();
            Container.Bind<ChaptersSystem>().AsSingle();
            // The settings come from the inspector field as they are.
            Container.Bind<TutorialSystem.Settings>().FromInstance(_tutorialSettings);
            Container.Bind<TutorialSystem>().AsSingle();
            Container.Bind<GachaSystem>().AsSingle();
            // AsSingle shares one instance per concrete type, so this binding and the one above
            // give the same GachaSystem, and Zenject initializes it.
            Container.Bind<IInitializable>().To<GachaSystem>().AsSingle();
            // All three factory signatures go through GachaPrizeFactory, so it must handle each of
            // these parameter lists.
            Container.BindFactory<GachaPrizesModel, GachaPrizeModel, GachaPrizeModel.Factory>().FromFactory<GachaPrizeFactory>();
            Container.BindFactory<GachaPrizeModel, GachaPrizeModel, GachaPrizeModel.CopyFactory>().FromFactory<GachaPrizeFactory>();
            Container.BindFactory<GachaPrizeModel, int, GachaPrizeModel, GachaPrizeModel.OverrideFactory>().FromFactory<GachaPrizeFactory>();
            Container.Bind<ZombiesWarCharacterSystem>().AsSingle();
        }
    }
}
