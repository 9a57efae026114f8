/*
 * Hides the battle menu's top and bottom areas on Awake by pushing them off screen, then slides
 * each one back to its editor position on request. The caller gets the tweens and decides the
 * order in which they run.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// Brings the battle menu's top and bottom areas in from off screen at the start of a battle.
    /// </summary>
    public class BattleMenuAnimator : MonoBehaviour
    {
        [SerializeField] private RectTransform _topArea, _bottomArea;
        [SerializeField] private float _hiddenOffset = 400f;
        [SerializeField] private float _duration = 0.5f;
        [SerializeField] private Ease _ease = Ease.OutBack;

        private Vector2 _topPosition, _bottomPosition;

        private void Awake()
        {
            // The home positions are stored before the shift. With the defaults, the top area
            // starts 400 units above its home and the bottom area 400 units below.
            _topPosition = _topArea.anchoredPosition;
            _bottomPosition = _bottomArea.anchoredPosition;
            _topArea.anchoredPosition = _topPosition + Vector2.up * _hiddenOffset;
            _bottomArea.anchoredPosition = _bottomPosition + Vector2.down * _hiddenOffset;
        }

        /// <summary>
        /// Returns the tween so the caller can sequence it or wait on it. With the defaults it runs
        /// for 0.5 s with an OutBack ease.
        /// </summary>
        public Tween ShowTopArea()
        {
            return _topArea.DOAnchorPos(_topPosition, _duration).SetEase(_ease);
        }

        public Tween ShowBottomArea()
        {
            return _bottomArea.DOAnchorPos(_bottomPosition, _duration).SetEase(_ease);
        }
    }
}
