/*
 * Supplies the fixed purr text that CatView shows for cats.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.Test.MVC {
    public class PurrController
    {
        public string GeneratePurr()
        {
            return "Purr";
        }
    }
}
