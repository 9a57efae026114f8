using System;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public enum FlyingParticlesType
    {
        XP,
        COINS,
        GEMS
    }

    /// <summary>
    /// Flies a reward's particles from where it was won to its counter, then reports the landing.
    /// </summary>
    public class FlyingParticles : MonoBehaviour
    {
        [SerializeField] private Transform _xpParticles, _coinsParticles, _gemsParticles;

        /// <summary>
        /// A negative duration waits as long before the flight, so it lands after a flight of the
        /// same positive duration started at the same time.
        /// </summary>
        public void DoFlyParticles(FlyingParticlesType type, Vector3 from, Vector3 to, float duration, Action onComplete)
        {
            Transform particles = type == FlyingParticlesType.XP ? _xpParticles
                : type == FlyingParticlesType.COINS ? _coinsParticles
                : _gemsParticles;

            particles.position = from;
            particles.gameObject.SetActive(true);
            particles.DOMove(to, Mathf.Abs(duration))
                .SetDelay(duration < 0 ? -duration : 0)
                .OnComplete(() =>
                {
                    particles.gameObject.SetActive(false);
                    onComplete();
                });
        }
    }
}
