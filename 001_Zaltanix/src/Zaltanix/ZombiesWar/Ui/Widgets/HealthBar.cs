/*
 * Keeps a screen-space health bar in step with a character model and pinned above its entity.
 * RefreshValues stores the model, sets the fill and decides whether the bar shows. After that,
 * LateUpdate runs it again, animated, whenever the model's Hp differs from the last value shown.
 * LateUpdate also moves the bar to the camera's screen point for the entity's body plus an offset,
 * once BindTo and RaycastCamera have been set.
 */
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombieWar.Model.Characters;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>
    /// A screen-space bar over its entity. It keeps the model of the last RefreshValues and
    /// follows its health from then on: shown once hurt, hidden when dead.
    /// </summary>
    public class HealthBar : MonoBehaviour, IHealthBar
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private GameObject _content;
        [SerializeField] private Vector3 _offset = new Vector3(0, 2, 0);
        [SerializeField] private float _animationDuration = 0.2f;

        private IEntity _entity;
        private CharacterGameplayModel _model;
        /// <summary>
        /// The Hp value the bar last drew, compared every frame to spot changes.
        /// </summary>
        private float _shownHp;

        public Camera RaycastCamera { get; set; }

        public void Show()
        {
            _content.SetActive(true);
        }

        public void Hide()
        {
            _content.SetActive(false);
        }

        public void BindTo(IEntity entity)
        {
            _entity = entity;
        }

        public void RefreshValues(CharacterGameplayModel model, bool animated)
        {
            _model = model;
            _shownHp = model.Hp;
            // The fill is Hp over MaxHp, so 30 of 120 gives 0.25. A MaxHp of zero or less gives 0
            // instead of dividing.
            float value = model.MaxHp > 0 ? model.Hp / model.MaxHp : 0;
            // Stops any running fill tween so the new value does not compete with the old one.
            _slider.DOKill();
            if (animated)
            {
                _slider.DOValue(value, _animationDuration);
            }
            else
            {
                _slider.value = value;
            }

            // At full health, the bar keeps whatever visibility it already had.
            if (model.IsDead)
            {
                Hide();
            }
            else if (model.Hp < model.MaxHp)
            {
                Show();
            }
        }

        private void LateUpdate()
        {
            // Because the check compares against the last drawn Hp, any change to the model shows
            // up on the next frame.
            if (_model != null && _model.Hp != _shownHp)
            {
                RefreshValues(_model, true);
            }

            if (_entity != null && _entity.Body != null && RaycastCamera != null)
            {
                // With the default offset, the bar sits 2 world units above the body's position.
                transform.position = RaycastCamera.WorldToScreenPoint(_entity.Body.position + _offset);
            }
        }
    }
}
