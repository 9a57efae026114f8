/*
 * Shared variable passing a CharacterGameplayController, such as the owner, between tasks.
 */
using BehaviorDesigner.Runtime;
using Zaltanix.ZombiesWar.Gameplay;

namespace Zaltanix.ZombiesWar.Ai.Variables
{
    public class SharedCharacterController : SharedVariable<CharacterGameplayController>
    {
    }
}
