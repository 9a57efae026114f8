/*
 * Flies an object from a start to an end position on a DOTween jump arc, then plays landing
 * effects and cleans up after an idle wait. StartFlight records the endpoints, arrival callback
 * and idle time, then starts the flight. On landing, the flying objects are hidden, the trail
 * stops, explosion and idle particles play, and the callback runs. After `duration` seconds, or at
 * once if the object is inactive, the trail and explosion objects are deactivated and the idle
 * particles stop.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Util
{
    public class ProjectileMovement : MonoBehaviour
    { 
        [SerializeField]
        bool startFlightFlag = false;
        [SerializeField]
        private Ease easeCurve = Ease.InQuad;
        [SerializeField]
        private GameObject startPositionGo;
        [SerializeField]
        private GameObject endPositionGo;
        [SerializeField]
        private float height;
        [SerializeField]
        private float flightDuration;
        /// <summary>
        /// Idle time after landing before cleanup; StartFlight overwrites it, while flightDuration
        /// sets the length of the flight.
        /// </summary>
        [SerializeField]
        private float duration;
        [SerializeField]
        private ParticleSystem trailParticles;
        [SerializeField]
        private ParticleSystem explosionParticles;
        [SerializeField]
        private ParticleSystem idleParticles;
        [SerializeField]
        private List<GameObject> objectsThatFly = new List<GameObject>();

        private Vector3 startPosition;
        private Vector3 endPosition;
        private System.Action arriveCallback;

        /// <summary>
        /// Stores the flight, places the object at the start and runs the arc through DoFlight.
        /// </summary>
        public void StartFlight(Vector3 startPosition, Vector3 endPosition, System.Action arriveCallback, float duration)
        {
            this.startPosition = startPosition;
            transform.position = startPosition;
            this.endPosition = endPosition;
            this.arriveCallback = arriveCallback;
            this.duration = duration;
            DoFlight();
        }

        private void DoFlight()
        {
            // Cancels cleanup left over from an earlier flight so it cannot turn off this flight's
            // effects; the string name matches the one StartCoroutine uses.
            StopCoroutine("WaitOnIdle");
            gameObject.SetActive(true);
            // 通常得に表示するパーティクル出す
            if (trailParticles != null)
            {
                trailParticles.gameObject.SetActive(true);
                trailParticles.Play();
            }

            // 飛ぶオブジェクトを表示する
            for (var i = 0; i < objectsThatFly.Count; i++)
            {
                objectsThatFly[i].SetActive(true);
            }

            // ジャンプする
            transform.DOJump(endPosition, height, 1, flightDuration).OnComplete(OnFlightComplete)
                .SetEase(easeCurve);
        }

        private void OnFlightComplete()
        {
            // 飛ぶオブジェクトを非表示にする
            for (var i = 0; i < objectsThatFly.Count; i++)
            {
                objectsThatFly[i].SetActive(false);
            }

            // トレイルパーティクル隠します
            if (trailParticles != null)
            {
                // Stopping halts emission only, so existing trail particles stay visible until
                // DoAfterIdle deactivates the trail.
                trailParticles.Stop();
            }

            // 着弾時のパーティクル出す
            if (explosionParticles != null)
            {
                explosionParticles.gameObject.SetActive(true);
                explosionParticles.Play();
            }

            if (idleParticles != null)
            {
                idleParticles.gameObject.SetActive(true);
                idleParticles.Play();
            }

            // The callback runs before the activeInHierarchy check, so a callback that deactivates
            // the object still gets immediate cleanup.
            arriveCallback?.Invoke();

            // Unity cannot start a coroutine on an inactive object, so in that case cleanup runs
            // directly.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("WaitOnIdle");
            }
            else
            {
                DoAfterIdle();
            }
        }

        private IEnumerator WaitOnIdle()
        {
            yield return new WaitForSeconds(duration);
            DoAfterIdle();
        }

        private void DoAfterIdle()
        {
            if (trailParticles != null)
            {
                trailParticles.gameObject.SetActive(false);
            }

            if (explosionParticles != null)
            {
                explosionParticles.gameObject.SetActive(false);
            }

            if (idleParticles != null)
            {
                // Idle particles are only stopped, so their object stays active.
                idleParticles.Stop();
            }
        }
    }
}
