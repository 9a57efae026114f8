/*
 * Zenject factory whose Create builds ChestModel instances through the container.
 */
using Zenject;

namespace zaltanix.corebase
{
    public class ChestFactory : Factory<ChestModel>
    {
    }
}
