/*
 * Pooled controller that hands out AnimalView instances for Animal models.
 */
using UnityEngine;
using Zaltanix.Frameworks.MVC;

namespace Zaltanix.Test.MVC {
    public class AnimalsController : PooledController<Animal, AnimalView> { }
}
