// Stands in for Zenject's IInitializable and ITickable: a context runs the bound ones after install and every frame.
namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }
}
