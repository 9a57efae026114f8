/*
 * Tick step that takes the network time as a double and a float delta.
 */
namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    public interface ITickable
    {
        void Tick(double networkTime, float deltaTime);
    }
}
