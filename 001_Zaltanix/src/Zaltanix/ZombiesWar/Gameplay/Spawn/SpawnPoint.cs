/*
 * Spawns a character from a fixed point. Inspector fields give the type and level, and the same
 * spawn RPC used by spawn areas carries this transform's position and facing to all clients. The
 * move target is _targetPoint's position, or the point's own position when none is set.
 */
using zaltanix.core.model.character;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Spawn
{
    public class SpawnPoint : MonoBehaviour
    {
        [SerializeField]
        private string _characterType;
        [SerializeField]
        private int _level;
        [SerializeField]
        private Transform _targetPoint;

        private BattleController _battleController;
        
        public SpawnPoint Self => this;
        
        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }
        
        public void Spawn(IFaction faction)
        {
            Spawn(_characterType, _level, faction);
        }
        
        public void Spawn(string characterType, int level, IFaction faction)
        {

            int guid = _battleController.Characters.GenerateGUID(faction);
            double time = _battleController.Network.NextSafeTime;
            Vector3 position = transform.position;
            Vector3 forward = transform.forward;
            // Without a target point, the character is aimed at its own spawn position.
            Vector3 target = _targetPoint != null ? _targetPoint.position : transform.position;

            _battleController.Network.photonView.RPC("RPCSpawnCharacter", 
                PhotonTargets.All, 
                guid,
                faction.Id,
                characterType, 
                level, 
                position, 
                forward,
                target,
                time,
                false,
                false);
        }
    }
}
