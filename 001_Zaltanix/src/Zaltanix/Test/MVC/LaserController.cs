/*
 * Pooled controller handing out LaserView instances for Laser models.
 */
using UnityEngine;
using Zaltanix.Frameworks.MVC;

namespace Zaltanix.Test.MVC {
    public class LaserController : PooledController<Laser, LaserView> { }
}
