using UnityEngine;
using Zenject;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;

namespace Zaltanix.ZombiesWar.Gameplay.Turrets
{
    /// <summary>
    /// A place on a vehicle or in the scene where a faction's turret is spawned, at the owner's
    /// level, through the same spawn RPC as every other unit.
    /// </summary>
    public class TurretMount : MonoBehaviour, IFactionRelated
    {
        private BattleController _battleController;

        public IFaction Faction { get; set; }

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        public void Mount(ZombiesWarCharacterStaticModel turret, ZombiesWarCharacterDynamicModel owner, Vector3 direction)
        {
            int guid = _battleController.Characters.GenerateGUID(Faction);
            Vector3 position = transform.position;

            _battleController.Network.photonView.RPC("RPCSpawnCharacter",
                PhotonTargets.All,
                guid,
                Faction.Id,
                turret.id,
                owner.level,
                position,
                direction,
                position,
                _battleController.Network.NextSafeTime,
                false,
                false);
        }
    }
}
