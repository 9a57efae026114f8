using System;
using System.Collections;
using UnityEngine;

namespace zaltanix.input
{
    /// <summary>
    /// The touch filter the tutorial sets: which object may be touched (and calls back) and which
    /// others may be touched without a callback.
    /// </summary>
    public class FilteredInputModule : MonoBehaviour
    {
        public string clickableObject;
        public string[] clickableWithoutCallbackObjects;
        public Action onTouchHandled;
        public Action onTouchUnhandled;

        public float timeout = 5f;

        /// <summary>
        /// Calls onTimeout once the timeout passes without the wait being stopped.
        /// </summary>
        public IEnumerator WaitAndTimeout(Action onTimeout)
        {
            yield return new WaitForSeconds(timeout);
            onTimeout();
        }
    }
}
