using System.Collections;
using UnityEngine;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Keeps the server calls' replies on the frame loop: each call waits for its reply in a
    /// coroutine of this object.
    /// </summary>
    public class CallRunner : MonoBehaviour
    {
        private static CallRunner _instance;

        public static void Run(IEnumerator routine)
        {
            if (_instance == null)
            {
                _instance = new GameObject("CoreServerCalls").AddComponent<CallRunner>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            _instance.StartCoroutine(routine);
        }
    }
}
