using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.game.ui
{
    /// <summary>
    /// The screen shown while the game boots, with a bar for how far it got.
    /// </summary>
    public class SplashScreen : MonoBehaviour
    {
        [SerializeField] protected Slider progressBar;

        private float _progress;

        public virtual void SetProgress(float newProgress)
        {
            _progress = newProgress;
            RefreshProgressUI();
        }

        protected virtual void RefreshProgressUI()
        {
            progressBar.value = _progress;
        }
    }
}
