/*
 * A UI widget measures how far it has moved from a recorded pivot position and reacts in two
 * stages. While inside a threshold radius, it fades and scales its initial object along a curve.
 * Once the distance reaches the threshold, it swaps to the final object and fires a callback;
 * moving back inside swaps back and fires another. Initialize must run first, because Update only
 * drives Tick while IsInitialized is set. Dispose stops the ticking.
 */
using System;
using UnityEngine;
using Zenject;

using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Behaviours.Color;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class TransformWidgetByDistance : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.ITickable, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, IDisposable, Zenject.IInitializable
    {
        /// <summary>
        /// The curve input is distance divided by this value, so it is 0 at the pivot and 1 at the
        /// threshold.
        /// </summary>
        [Tooltip("Distance at which the element will transform")]
        [SerializeField] private float _threshold;

        /// <summary>
        /// Maps that normalized distance to the lerp factor shared by alpha and scale.
        /// </summary>
        [Tooltip("Speed at which the object transitions from the original values to the transformed ones")]
        [SerializeField] private AnimationCurve _changeSpeedCurve;

        [SerializeField] private Vector3 _initialScale;
        [SerializeField] private Vector3 _finalScale;

        [SerializeField] private float _initialAlpha;
        [SerializeField] private float _finalAlpha;

        [Tooltip("Object shown when the element is inside the threshold.")]
        [SerializeField] private GameObject _initialObject;

        [Tooltip("Object in which it will transform when the threshold is transpassed")]
        [SerializeField] private GameObject _finalObject;


        public bool IsInitialized { get; private set; }

        public bool IsTransformed { get; private set; }

        /// <summary>
        /// When false, Tick treats the widget as inside the threshold and forces alpha 1 and unit
        /// scale. If the widget was transformed, it swaps back on the next tick.
        /// </summary>
        public bool IsTransformable { get; set; }


        /// <summary>
        /// World position captured by UpdatePivotPosition; every distance in Tick is measured from
        /// here.
        /// </summary>
        public Vector3 PivotPosition { get; private set; }

        public RectTransform RectTransform { get; private set; }

        public RectTransform InitialObjectRectTransform { get; private set; }

        public RectTransform FinalObjectRectTransform { get; private set; }


        /// <summary>
        /// Invoked once per outward crossing, after Transform has swapped the objects.
        /// </summary>
        public System.Action OnPassessThreshold { private get; set; }

        public System.Action OnBackInsideThreshold { private get; set; }

        
        /// <summary>
        /// Collected from under the initial object at Initialize; children added later are not
        /// included.
        /// </summary>
        private IAlphaBlendable[] _alphaBlendables;

        /// <summary>
        /// Saved together with the pivot so ResetPosition can restore both objects.
        /// </summary>
        private Vector3 _initialObjectInitialPosition;
        private Vector3 _finalObjectInitialPosition;


        /// <summary>
        /// Runs only once. It caches the transforms and blendables, records the pivot from the
        /// current position and starts with the initial object shown.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            RectTransform = GetComponent<RectTransform>();
            InitialObjectRectTransform = _initialObject.GetComponent<RectTransform>();
            FinalObjectRectTransform = _finalObject.GetComponent<RectTransform>();
            _alphaBlendables = _initialObject.GetComponentsInChildren<IAlphaBlendable>();

            UpdatePivotPosition();

            _initialObject.SetActive(true);
            _finalObject.SetActive(false);

            IsInitialized = true;
        }


        /// <summary>
        /// The flag checks below let each crossing fire its callback only once, because
        /// IsTransformed records which side the widget was on last frame.
        /// </summary>
        public void Tick(double networkTime, float deltaTime)
        {
            bool threshold = IsBeyondThreshold(transform.position, PivotPosition, _threshold);

            if (!IsTransformable)
            {
                threshold = false;
            }

            if (threshold && IsTransformed)
            {
                return;
            }

            if (threshold && !IsTransformed)
            {
                Transform();

                if (OnPassessThreshold != null) OnPassessThreshold();
            }

            if (!threshold && IsTransformed)
            {
                TransformBack();

                if (OnBackInsideThreshold != null) OnBackInsideThreshold();
            }

            // This also runs on the frame the widget swaps back. Example: with a threshold of 100
            // and a distance of 50, the curve is sampled at 0.5.
            if (!threshold)
            {
                float alpha = CalculateAlpha(transform.position, PivotPosition, _threshold, _changeSpeedCurve, _initialAlpha, _finalAlpha);

                Vector3 scale = CalculateScale(transform.position, PivotPosition, _threshold, _changeSpeedCurve, _initialScale, _finalScale);

                if(!IsTransformable)
                {
                    alpha = 1f;
                    scale = Vector3.one;
                }

                foreach (IAlphaBlendable alphaBlendable in _alphaBlendables)
                {
                    alphaBlendable.SetTransparency(alpha);
                }

                // Scale is applied only to the initial object; the final object keeps its own.
                _initialObject.transform.localScale = scale;
            }
        }


        /// <summary>
        /// If this is called while the widget is inside the threshold, the next Tick swaps back and
        /// fires OnBackInsideThreshold.
        /// </summary>
        public void Transform()
        {
            IsTransformed = true;

            _initialObject.SetActive(false);
            _finalObject.SetActive(true);

            Debug.Log("Transformed");
        }

        public void TransformBack()
        {
            IsTransformed = false;

            _initialObject.SetActive(true);
            _finalObject.SetActive(false);

            Debug.Log("Transformed Back");
        }

        /// <summary>
        /// The widget returns to the pivot, where the distance is zero. The next Tick therefore
        /// swaps back if the widget is transformed.
        /// </summary>
        public void ResetPosition()
        {
            _initialObject.transform.position = _initialObjectInitialPosition;
            _finalObject.transform.position = _finalObjectInitialPosition;
            transform.position = PivotPosition;
        }

        /// <summary>
        /// Call this after moving the widget's rest position; the current position then counts as
        /// distance zero.
        /// </summary>
        public void UpdatePivotPosition()
        {
            PivotPosition = transform.position;
            _initialObjectInitialPosition = _initialObject.transform.position;
            _finalObjectInitialPosition = _finalObject.transform.position;
        }


        /// <summary>
        /// Uses the full 3D distance. Example: initial scale 1, final scale 0.5 and a curve value
        /// of 0.4 give 0.8; Vector3.Lerp clamps the factor.
        /// </summary>
        public static Vector3 CalculateScale(Vector3 currentPosition, Vector3 pivotPosition, float threshold, AnimationCurve speedCurve, Vector3 initialScale, Vector3 finalScale)
        {
            float distance = Vector3.Distance(currentPosition, pivotPosition);

            float lerp = distance / threshold;
            lerp = speedCurve.Evaluate(lerp);

            return Vector3.Lerp(initialScale, finalScale, lerp);
        }

        public static float CalculateAlpha(Vector3 currentPosition, Vector3 pivotPosition, float threshold, AnimationCurve speedCurve, float initialAlpha, float finalAlpha)
        {
            float distance = Vector3.Distance(currentPosition, pivotPosition);

            float lerp = distance / threshold;
            lerp = speedCurve.Evaluate(lerp);

            return Mathf.Lerp(initialAlpha, finalAlpha, lerp);
        }

        /// <summary>
        /// The Vector3 arguments convert to Vector2, dropping z, so depth never counts toward the
        /// threshold. A distance equal to the threshold counts as beyond.
        /// </summary>
        public static bool IsBeyondThreshold(Vector3 currentPosition, Vector3 pivotPosition, float threshold)
        {
            float distance = Vector2.Distance(currentPosition, pivotPosition);

            return distance >= threshold;
        }


        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawCube(transform.position, Vector3.one * 1f);

            Vector3 pivot;
            
            // Outside play mode no pivot has been recorded, so the current position stands in and
            // the sphere is drawn around the widget itself.
            if(Application.isPlaying)
            {
                pivot = PivotPosition;
            }
            else
            {
                pivot = transform.position;
            }

            if (IsBeyondThreshold(transform.position, pivot, _threshold))
            {
                Gizmos.color = Color.green;
            }
            else
            {
                Gizmos.color = Color.cyan;
            }

            Gizmos.DrawWireSphere(pivot, _threshold);
        }


        /// <summary>
        /// Ticks every frame from Initialize until Dispose clears the flag.
        /// </summary>
        private void Update()
        {
            if (IsInitialized)
            {
                Tick(PhotonNetwork.time, Time.deltaTime);
            }
        }

        /// <summary>
        /// Only clears the flag. A later Initialize runs again in full and re-records the pivot.
        /// </summary>
        public void Dispose()
        {
            if (!IsInitialized)
            {
                return;
            }

            IsInitialized = false;
        }
    }
}
