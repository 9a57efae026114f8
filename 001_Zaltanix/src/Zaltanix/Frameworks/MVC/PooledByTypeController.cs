using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// Shows each model with the pooled controller set for a type name.
    /// </summary>
    public class PooledByTypeController : MonoBehaviour
    {
        [Serializable]
        public class ControllerByType
        {
            public string type;
            public GenericPooledController controller;
        }

        public ControllerByType[] controllers;

        private Dictionary<string, GenericPooledController> _controllersByType;

        public void Initialize()
        {
            if (_controllersByType != null) return;

            _controllersByType = new Dictionary<string, GenericPooledController>();

            foreach (ControllerByType entry in controllers)
            {
                entry.controller.Initialize();
                _controllersByType[entry.type] = entry.controller;
            }
        }

        /// <summary>
        /// Returns null for a type with no controller. A controller not initialized yet initializes first.
        /// </summary>
        public IView Show(string type, IModel model)
        {
            GenericPooledController controller;

            Initialize();
            if (!_controllersByType.TryGetValue(type, out controller)) return null;

            return controller.Show(model);
        }

        public void FreeAll()
        {
            Initialize();
            foreach (GenericPooledController controller in _controllersByType.Values)
            {
                controller.FreeAll();
            }
        }
    }
}
