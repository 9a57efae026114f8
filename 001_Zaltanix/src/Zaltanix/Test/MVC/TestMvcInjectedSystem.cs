/*
 * Picks a random range once and formats it as bracketed text for views.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.Test.MVC {
    public class TestMvcInjectedSystem : IInitializable
    {
        private int _min;
        private int _max;

        public void Initialize()
        {
            // _min is 0 to 4 because the int overload excludes the top value; a _min of 3 gives a
            // _max of 3, 4 or 5.
            _min = Random.Range(0, 5);
            _max = Random.Range(_min, _min * 2);
        }

        public string GenerateString()
        {
            return string.Format("[{0}...{1}]", _min, _max);
        }
    }
}
