/*
 * Hands the injected SceneContext to InjectionSystem.UpdateContext and completes the task in the
 * same call.
 */
using UnityEngine;
using zaltanix.taskmanager;
using zaltanix.injection;
using Zenject;

namespace Zaltanix.ZombiesWar.Tasks
{
    public class TaskUpdateInjection : zaltanix.taskmanager.Task
    {
        [Inject]
        private SceneContext _context;

        protected override void DoStart()
        {           
			InjectionSystem.UpdateContext(_context);
            Complete();
        }
    }
}
