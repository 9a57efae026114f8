using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// The battle scene's binding: its BattleController, which the units, spells, areas and
    /// PlayMaker actions inject and which the scene context initializes.
    /// </summary>
    public class DIBattleInstaller : MonoInstaller
    {
        [SerializeField] private BattleController _battleController;

        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<BattleController>().FromInstance(_battleController);
        }
    }
}
