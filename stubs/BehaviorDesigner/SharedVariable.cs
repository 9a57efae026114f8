// Stands in for Behavior Designer's shared variables (BehaviorDesigner.Runtime): a value the tasks of a tree share.
// A variable with a property mapping ("Component/Property") reads and writes that property of the tree's own object.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string PropertyMapping;
        public GameObject PropertyMappingOwner;

        /// <summary>This variable as a tree of its own holds it: a copy, mapped onto the tree's object.</summary>
        internal SharedVariable CopyFor(GameObject owner)
        {
            var copy = (SharedVariable)MemberwiseClone();
            copy.PropertyMappingOwner = owner;
            return copy;
        }

        protected bool IsMapped => !string.IsNullOrEmpty(PropertyMapping) && PropertyMappingOwner != null;

        protected PropertyInfo MappedProperty(out Component component)
        {
            var names = PropertyMapping.Split('/');
            component = PropertyMappingOwner.GetComponents<Component>().First(c => c.GetType().Name == names[0] || c.GetType().FullName == names[0]);
            return component.GetType().GetProperty(names[1]);
        }
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        private T _value;

        public T Value
        {
            get
            {
                if (!IsMapped) return _value;
                var property = MappedProperty(out var component);
                return (T)property.GetValue(component);
            }
            set
            {
                if (!IsMapped) { _value = value; return; }
                var property = MappedProperty(out var component);
                property.SetValue(component, value);
            }
        }
    }

    public class SharedBool : SharedVariable<bool> { }

    public class SharedFloat : SharedVariable<float> { }

    public class SharedInt : SharedVariable<int> { }

    public class SharedString : SharedVariable<string> { }

    public class SharedVector3 : SharedVariable<Vector3> { }
}
