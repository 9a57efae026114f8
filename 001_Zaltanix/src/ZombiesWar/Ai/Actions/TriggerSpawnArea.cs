/*
 * Behavior tree task that makes the shared spawn area spawn for the battle's player or enemy
 * faction, chosen by the Faction field, and then succeeds.
 */
using Zaltanix.ZombiesWar.Ai.Variables;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Zaltanix.ZombiesWar.PlayMaker.Actions;

namespace ZombiesWar.Ai.Actions {

    public class TriggerSpawnArea : Action {
        public EFaction Faction;
        public SharedSpawnArea SpawnArea;
        public SharedBattleController BattleController;

        public override TaskStatus OnUpdate() {

            // Any value other than Player selects the enemy faction.
            var faction = (Faction == EFaction.Player) ? BattleController.Value.PlayerFaction : BattleController.Value.EnemyFaction;
            SpawnArea.Value.Spawn(faction);
            return TaskStatus.Success;
        }
    }
}
