// Stands in for Behavior Designer's shared variables (BehaviorDesigner.Runtime): a value the tasks of a tree share.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable<T>
    {
        public T Value { get; set; }
    }

    public class SharedBool : SharedVariable<bool> { }

    public class SharedFloat : SharedVariable<float> { }

    public class SharedInt : SharedVariable<int> { }

    public class SharedString : SharedVariable<string> { }

    public class SharedVector3 : SharedVariable<Vector3> { }
}
