// Stands in for Behavior Designer's built-in Wait action (BehaviorDesigner.Runtime.Tasks): runs for waitTime seconds,
// or for a time drawn between randomWaitMin and randomWaitMax, then succeeds.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class Wait : Action
    {
        public SharedFloat waitTime = new SharedFloat { Value = 1 };
        public SharedBool randomWait = new SharedBool();
        public SharedFloat randomWaitMin = new SharedFloat { Value = 1 };
        public SharedFloat randomWaitMax = new SharedFloat { Value = 1 };

        private float _startTime;
        private float _waitDuration;

        public override void OnStart()
        {
            _startTime = Time.time;
            _waitDuration = randomWait.Value ? Random.Range(randomWaitMin.Value, randomWaitMax.Value) : waitTime.Value;
        }

        public override TaskStatus OnUpdate()
        {
            return _startTime + _waitDuration < Time.time ? TaskStatus.Success : TaskStatus.Running;
        }
    }
}
