/*
 * Behavior tree task that kills the shared target on every client by sending RPCCharacterDeath to
 * all Photon targets with its id and the next safe time; an invalid target fails.
 */
using Zaltanix.ZombiesWar.Ai.Variables;
using Zaltanix.ZombiesWar.Controllers;
using BehaviorDesigner.Runtime.Tasks;

namespace ZombiesWar.Ai.Actions {
    public class Kill : Action {

        public SharedBattleController BattleController;
        public SharedCharacterController Target;

        public override TaskStatus OnUpdate() {
            if (!CharactersController.IsValid(Target.Value)) {
                return TaskStatus.Failure;
            }

            var characterId = Target.Value.Model.Id;
            var safeTime = BattleController.Value.Network.NextSafeTime;
            BattleController.Value.Network.photonView.RPC("RPCCharacterDeath", PhotonTargets.All, characterId, characterId, safeTime);
            return TaskStatus.Success;
        }
    }
}
