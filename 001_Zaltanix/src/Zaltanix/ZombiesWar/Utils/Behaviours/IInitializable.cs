/*
 * Extends Zenject's IInitializable with a flag that reports initialization.
 */
namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    public interface IInitializable : Zenject.IInitializable
    {
        bool IsInitialized { get; }
    }
}
