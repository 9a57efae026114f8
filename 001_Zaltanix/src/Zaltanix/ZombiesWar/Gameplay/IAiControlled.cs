/*
 * Lets an AI-driven object start and stop its thinking.
 */
namespace Zaltanix.ZombiesWar.Gameplay
{
    public interface IAiControlled
    {
        void StartThinking();

        void StopThinking();
    }

}
