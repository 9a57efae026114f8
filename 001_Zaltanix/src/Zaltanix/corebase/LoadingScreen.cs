using UnityEngine;

namespace zaltanix.corebase
{
    /// <summary>
    /// A screen that covers a scene change. Its in and out animations call these hooks through
    /// animation events: when it fully covers the screen and when it starts to uncover it.
    /// </summary>
    public class LoadingScreen : MonoBehaviour
    {
        public virtual void OnInAnimationFinish()
        {
        }

        public virtual void OnOutAnimationStart()
        {
        }
    }
}
