/*
 * Behavior tree task that spawns a character of a card type and level for the owner's faction by
 * sending RPCSpawnCharacter to all Photon targets. It looks up the card's definition, makes a new
 * id, derives a facing direction and a destination from both factions' main vehicles, then
 * notifies the optional spawn house.
 */
using Zaltanix.ZombiesWar.Ai.Variables;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace ZombiesWar.Ai.Actions {

    public class SpawnCharacter : Action {

        public SharedCharacterController Owner;
        public SharedVector3 SpawnPoint;
        public SharedString CardType;
        public SharedInt CardLevel;
        public SharedBattleController BattleController;
        [Header("Optional")]
        public SharedSpawnHouseView SpawnHouseView;

        public override TaskStatus OnUpdate() {
            var definition = BattleController.Value.Characters.FindDefinition(CardType.Value);
            // The cast to object makes this a plain reference check that skips any == overload on
            // the definition's type.
            if ((object)definition == null) {
                return TaskStatus.Failure;
            }

            var enemyFaction = BattleController.Value.Factions.FindEnemyFactionOf(Owner.Value.Model.Faction.Id);
            var ownFaction = Owner.Value.Model.Faction;
            int characterId = BattleController.Value.Characters.GenerateGUID(ownFaction);
            Vector3 spawnPoint = SpawnPoint.Value;
            // Unit vector from the own main vehicle to the enemy one; the destination is the enemy
            // vehicle's position.
            Vector3 direction = (enemyFaction.MainVehicle.View.Body.position - ownFaction.MainVehicle.View.Body.position).normalized;
            Vector3 destination = enemyFaction.MainVehicle.View.Body.position;
            int level = CardLevel.Value;
            var safeTime = BattleController.Value.Network.NextSafeTime;
            BattleController.Value.Network.photonView.RPC("RPCSpawnCharacter", PhotonTargets.All, characterId, ownFaction.Id, CardType.Value, level, spawnPoint, direction, destination, safeTime, false, false);

            // Both checks are needed: the shared variable may be unset, and its Value may be null.
            if (SpawnHouseView != null && SpawnHouseView.Value != null) {
                SpawnHouseView.Value.OnSpawnUnits();
            }
            return TaskStatus.Success;
        }
    }
}
