/*
 * Shared variable letting behavior tree tasks reach the BattleController.
 */
using BehaviorDesigner.Runtime;
using Zaltanix.ZombiesWar.Controllers.Battle;

namespace Zaltanix.ZombiesWar.Ai.Variables
{
    public class SharedBattleController : SharedVariable<BattleController>
    {
    }
}
