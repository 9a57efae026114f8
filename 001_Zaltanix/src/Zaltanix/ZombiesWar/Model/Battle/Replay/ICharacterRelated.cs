/*
 * Replay data tied to a character gameplay model.
 */
using Zaltanix.ZombieWar.Model.Characters;

namespace Zaltanix.ZombiesWar.Model.Battle.Replay
{
    public interface ICharacterRelated
    {
        CharacterGameplayModel Character { get; }
    }

}
