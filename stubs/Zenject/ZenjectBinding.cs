// Stands in for Zenject's ZenjectBinding: a scene component that binds the scene objects it lists, each under its own
// type, in its scene's context.
using UnityEngine;

namespace Zenject
{
    public class ZenjectBinding : MonoBehaviour
    {
        [SerializeField] private Component[] _components = new Component[0];

        public Component[] Components
        {
            get { return _components; }
            set { _components = value; }
        }
    }
}
