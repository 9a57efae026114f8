/*
 * Shows an amount as a whole number at a world position, turned to match the camera's rotation
 * when Initialize supplied a camera, then rises by _height over _duration and calls onFinish once
 * the rise ends.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zaltanix.ZombiesWar.Model.Battle;

namespace Zaltanix.ZombiesWar.Gameplay.VisualEffects
{
    /// <summary>
    /// A damage or heal number that rises over a unit, facing the camera, and then hands itself
    /// back through the finish callback.
    /// </summary>
    public class NumberVisualEffect : MonoBehaviour
    {
        [SerializeField] private TextMeshPro _label;
        [SerializeField] private float _duration = 1f;
        [SerializeField] private float _height = 1.5f;

        private Camera _camera;

        public void Initialize(Camera camera)
        {
            _camera = camera;
        }

        public void Play(Vector3 position, float amount, EDamageType damageType, string description, Action onFinish)
        {
            transform.position = position;
            if (_camera != null)
            {
                transform.rotation = _camera.transform.rotation;
            }
            // 12.6 shows as 13; halves go to the even neighbour, so 2.5 shows as 2.
            _label.text = Mathf.RoundToInt(amount).ToString();

            var sequence = DOTween.Sequence();
            // The rise starts from the position set above, so a reused effect climbs from its new
            // point.
            sequence.Append(transform.DOMove(position + Vector3.up * _height, _duration));
            sequence.AppendCallback(() =>
            {
                if (onFinish != null) onFinish();
            });
            sequence.Play();
        }
    }
}
