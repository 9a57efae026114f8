using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>
    /// A bar filled from 0 to 1, at once or over a short tween.
    /// </summary>
    public class GenericProgressBar : MonoBehaviour
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private float _animationDuration = 0.5f;

        public void SetProgress(float progress, bool animated)
        {
            progress = Mathf.Clamp01(progress);
            _slider.DOKill();
            if (animated)
            {
                _slider.DOValue(progress, _animationDuration);
            }
            else
            {
                _slider.value = progress;
            }
        }
    }
}
