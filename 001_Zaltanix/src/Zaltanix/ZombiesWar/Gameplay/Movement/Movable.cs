/*
 * Moves a Rigidbody along a list of waypoints or, in look mode, turns it in place toward a point,
 * one step per Tick call. Move and Stop set up the path state: current index, current target and
 * final point. Tick uses that state, moving to the next point once the body is within one step of
 * the current one. On the last point Tick snaps the body there, zeroes the reported speeds and
 * raises OnMovementFinished. Each step's speed follows a warm-up curve on the first segment, a
 * deceleration curve near the final point, and full speed otherwise. Initialize must run first,
 * because Move, Stop and Tick use the Rigidbody, FinalPathPoint and the one-element path array it
 * creates.
 */
using System;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;

using BehaviorDesigner.Runtime;

using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Movement
{
    [RequireComponent(typeof(Rigidbody))]
    public class Movable : MonoBehaviour, IPathMovable, ITickable, IMovable, IInitializable, Zenject.IInitializable
    {
        #region Fields

        /// <summary>
        /// Distance in world units from the target inside which rotation-based movement blends
        /// toward a straight step, because near the point a step along the current facing can miss
        /// it.
        /// </summary>
        private const float _rotationSpeedFix = 0.5f;
        /// <summary>
        /// Tolerance in degrees on the flattened angle; below it the body counts as facing the
        /// point.
        /// </summary>
        private const float _rotationSpeedAngleFix = 1f;

        /// <summary>
        /// Seconds of warm-up on the first segment. With 0, warm-up never applies, because Tick
        /// adds deltaTime to the elapsed time before it checks.
        /// </summary>
        [Header("WarmpUp")]
        [SerializeField]
        private float _warmpUpTime = 0;
        /// <summary>
        /// Sampled at elapsed/_warmpUpTime and multiplied by the full speed, so the curve's values
        /// are fractions of MovementSpeed and RotationSpeed.
        /// </summary>
        [SerializeField]
        private AnimationCurve _warmUpAcceleration = null;

        [Header("Movement")]
        [SerializeField]
        private float _movementSpeed = 0;

        /// <summary>
        /// A per-second factor for Quaternion.Slerp rather than degrees: times deltaTime, it is the
        /// fraction of the remaining angle turned in one step.
        /// </summary>
        [SerializeField]
        public float RotationSpeed = 0;

        /// <summary>
        /// When set, the body moves along its current facing and reaches the target by turning
        /// toward it, instead of stepping straight at it.
        /// </summary>
        [SerializeField]
        private bool _rotationBasedMovement = false;

        [Header("Cooldown")]
        [SerializeField]
        private float _arrivalDecelerationDistance = 0;
        [SerializeField]
        private AnimationCurve
            _arrivalDeceleration = null;

        private Rigidbody _body;
        /// <summary>
        /// Stored by reference, so changes the caller makes to the array after Move change the path
        /// being followed.
        /// </summary>
        private Vector3[] _currentPath;
        /// <summary>
        /// Only Tick advances this index, and only after HasPoint confirms the next index exists.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// In move mode this is the path point at _currentIndex; in look mode it is the look
        /// target, kept at the body's height from the LookAt call.
        /// </summary>
        private Vector3 _currentTargetPoint;

        /// <summary>
        /// Seconds since the current segment began, read by the warm-up check. Tick zeroes it when
        /// a point is reached or the path ends; Move leaves it as it is.
        /// </summary>
        private float _elapsedTime;

        /// <summary>
        /// One-element array reused by Move(Vector3) so single targets need no new array; each
        /// single-point Move overwrites the point in it.
        /// </summary>
        private Vector3[] _singleMoveCachePath;

        /// <summary>
        /// Selects the branch Tick runs: Move and Stop set Move, LookAt sets Look.
        /// </summary>
        private EMode _currentMode;

        #endregion Fields

        #region Properties

        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Units per second chosen on the latest tick after warm-up or deceleration; it is 0 once a
        /// path finishes.
        /// </summary>
        public float CurrentMovementSpeed { get; private set; }
        public float CurrentRotationSpeed { get; private set; }
        public bool HasFinishedPath { get; private set; }
        /// <summary>
        /// LookAt sets it false; Tick sets it true once the body faces the target within one
        /// degree.
        /// </summary>
        public bool HasFinishedLooking { get; private set; }
        /// <summary>
        /// Created once in Initialize. Move only rewrites its Value, so anything holding this
        /// shared variable sees each new endpoint.
        /// </summary>
        public SharedVector3 FinalPathPoint { get; private set; }
        /// <summary>
        /// Tick invokes it each time the last point of a path is reached, after HasFinishedPath is
        /// set, so the callback can start a new Move.
        /// </summary>
        public Action OnMovementFinished { private get; set; }

        #endregion Properties

        #region Initialize Methods

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _body = GetComponent<Rigidbody>();
            FinalPathPoint = new SharedVector3();
            _singleMoveCachePath = new Vector3[1];

            // The path targets the current position, so the first Tick finds the body already
            // arrived and finishes at once.
            Move(_body.position);
            _elapsedTime = 0;

            IsInitialized = true;
        }

        #endregion

        #region Public Methods

        public float MovementSpeed
        {
            get
            {
                return _movementSpeed;
            }
            set
            {
                _movementSpeed = value;
            }
        }

        /// <summary>
        /// 移動
        /// </summary>
        /// <param name="position"></param>
        public void Move(Vector3 position)
        {
            // Reuses the cached array so a single point goes through the same path logic as a full
            // path.
            _singleMoveCachePath[0] = position;
            Move(_singleMoveCachePath);
        }

        /// <summary>
        /// 移動
        /// </summary>
        /// <param name="path"></param>
        public void Move(Vector3[] path)
        {
            // Starts again from the first point and clears HasFinishedPath so that Tick resumes
            // moving.
            _currentPath = path;
            _currentIndex = 0;
            // An empty array throws IndexOutOfRangeException here, because GetPointOnPath does no
            // bounds check.
            _currentTargetPoint = GetPointOnPath(_currentPath, _currentIndex);
            FinalPathPoint.Value = GetPointOnPath(_currentPath, _currentPath.Length - 1);
            // Also leaves look mode, so a Move cancels a LookAt in progress.
            _currentMode = EMode.Move;
            HasFinishedPath = false;
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // Retargets a point ahead on the facing instead of halting. Example: a body at (0,0,0)
            // facing +Z with a distance of 2 targets (0,0,2). That single point is also the last
            // one, so Tick slows the body with the deceleration curve unless the warm-up check
            // still holds.
            Vector3 position = _body.position + _body.transform.forward * _arrivalDecelerationDistance;
            Move(position);
        }

        /// <summary>
        /// 向めがけて移動
        /// </summary>
        /// <param name="body"> 移動主体 </param>
        /// <param name="targetPosition"> 移動先 </param>
        /// <param name="speed"> 移動速度 </param>
        /// <param name="rotationSpeed"> 回転速度 </param>
        /// <param name="useRotationBasedMovement"> ローテーションベースで移動 </param>
         public static void MoveTowards(Rigidbody body, Vector3 targetPosition, float speed, float rotationSpeed, bool useRotationBasedMovement)
        {
            // speed here is the distance of this one step, not a rate per second.
            var direction = (targetPosition - body.position).normalized;
            
            Vector3 nextPosition = Vector3.zero;
            if (useRotationBasedMovement)
            {
                // Steps along the current facing but takes the vertical part from the direction to
                // the target, so height tracks the target while heading changes only by rotation.
                var forward = body.transform.forward;
                forward.y = direction.y;
                nextPosition = body.position + forward * speed;

                var distance = Vector3.Distance(body.position, targetPosition);
                var nextDistance = Vector3.Distance(targetPosition, nextPosition);

                // Under 0.5 units from the target, a forward step that gets no closer is blended
                // toward the straight step. Example: at distance 0.25 the progress is 1 - 0.25/0.5
                // = 0.5, halfway between the two positions.
                bool passingOverPoint = distance < _rotationSpeedFix && nextDistance >= distance;
                if (passingOverPoint)
                {
                    var desiredPosition = body.position + direction * speed;
                    var absoluteProgress = 1f - (distance / _rotationSpeedFix);
                    nextPosition = Vector3.Lerp(nextPosition, desiredPosition, absoluteProgress);
                }
            }
            else
            {
                nextPosition = body.position + direction * speed;
            }

            // Flattened after the move so that the rotation below turns only about the vertical
            // axis.
            direction.y = 0;

            /* 移動 */
            body.MovePosition(nextPosition);

            /* 回転 */
            RotateTowards(body, direction, rotationSpeed);
        }

        /// <summary>
        /// 向めがけて移動
        /// </summary>
        /// <param name="targetPosition"> 移動先 </param>
        public void MoveTowards(Vector3 targetPosition)
        {
            // Per-frame helper using Time.deltaTime and the full speeds, with no warm-up or
            // deceleration.
            MoveTowards(_body, targetPosition, MovementSpeed * Time.deltaTime, RotationSpeed * Time.deltaTime, _rotationBasedMovement);
        }

        /// <summary>
        /// Stop resets the path state, then look mode takes over, so Tick only rotates and does not
        /// follow the point that Stop set.
        /// </summary>
        public void LookAt(Vector3 point)
        {
            Stop();

            // Uses the body's current height so the target has no vertical offset from the body at
            // the time of the call.
            _currentTargetPoint = new Vector3(point.x, transform.position.y, point.z);
            _currentMode = EMode.Look;
            HasFinishedLooking = false;
        }

        /// <summary>
        /// Slerp with t = rotationSpeed turns that fraction of the remaining angle. Example:
        /// RotationSpeed 5 with deltaTime 0.02 gives t = 0.1, so each step covers 10% of what is
        /// left. Steps get smaller as the body closes in, and t of 1 or more snaps to the target.
        /// </summary>
        public static void RotateTowards(Rigidbody body, Vector3 direction, float rotationSpeed)
        {
            var rotation = Quaternion.LookRotation(direction, Vector3.up);
            var desiredRotation = Quaternion.Slerp(body.rotation, rotation, rotationSpeed);
            body.MoveRotation(desiredRotation);
        }

        public void RotateTowards(Vector3 direction)
        {
            RotateTowards(_body, direction, RotationSpeed * Time.deltaTime);
        }

        /// <summary>
        /// 充分注视为止
        /// </summary>
        /// <param name="point"> 注目する方向 </param>
        /// <returns></returns>
        public bool IsLookingAtPoint(Vector3 point)
        {
            // Height is ignored, because IsLookingInDirection flattens both vectors.
            var direction = point - _body.position;
            return IsLookingInDirection(direction);
        }

        /// <summary>
        /// ある方向を見ていること
        /// </summary>
        /// <param name="direction"> 推移する方向 </param>
        public bool IsLookingInDirection(Vector3 direction)
        {
            var forward = _body.transform.forward;

            // Both vectors are flattened, so only heading is compared and pitch does not count.
            direction.y = 0;
            forward.y = 0;

            direction = direction.normalized;
            forward = forward.normalized;

            var angle = Vector3.Angle(direction, forward);
            angle = Mathf.Abs(angle);

            bool result = angle < _rotationSpeedAngleFix;
            return result;
        }

        #endregion PublicMethods

        #region Private Methods

        /// <summary>
        /// Example: _warmpUpTime 0.5 and elapsed 0.25 sample the curve at 0.5. A curve value of 0.6
        /// with MovementSpeed 4 gives 2.4 units per second.
        /// </summary>
        private float CalculateWarmUpSpeed(float maxSpeed, float warmUpTime, AnimationCurve warmUpAcceleration, float timeElapsed)
        {
            float delta = timeElapsed / warmUpTime;
            float accelerationMultiplier = warmUpAcceleration.Evaluate(delta);
            float speed = maxSpeed * accelerationMultiplier;
            return speed;
        }

        /// <summary>
        /// delta is 0 at the edge of the zone and 1 at the target. Example: arrivalDistance 2 and
        /// distance 0.5 give 0.75. A curve that falls as delta rises slows the body near arrival.
        /// </summary>
        private float CalculateCooldownSpeed(float maxSpeed, float arrivalDistance, AnimationCurve arrivalAceleration, float distance)
        {
            float delta = 1 - distance / arrivalDistance;
            float deceleration = arrivalAceleration.Evaluate(delta);
            float speed = maxSpeed * deceleration;
            return speed;
        }

        /// <summary>
        /// True only on the first segment, while elapsed time is within the warm-up. Tick checks
        /// this before the cooldown, so warm-up wins when both hold, as on a single-point path.
        /// </summary>
        private bool IsWarmUpState(int currentPointIndex, float timeElapsed, float warmUpTime)
        {
            var result = currentPointIndex <= 0 && timeElapsed <= warmUpTime;
            return result;
        }

        /// <summary>
        /// True only on the last segment, once the body is within the deceleration radius.
        /// </summary>
        private bool IsCooldownState(Vector3[] path, int currentPointIndex, float currentDistance, float arrivalDistance)
        {
            var result = currentPointIndex >= path.Length - 1 && currentDistance <= arrivalDistance;
            return result;
        }

        /// <summary>
        /// Tick passes one full step's length as the threshold, so the body counts as arrived when
        /// the next step would reach or pass the point.
        /// </summary>
        private bool HasArrived(Rigidbody body, Vector3 targetPosition, float arrivalThreshold)
        {
            float currentDistance = Vector3.Distance(targetPosition, body.position);

            /* 捕獲するための距離 */
            var hasArrived = currentDistance <= arrivalThreshold;
            return hasArrived;
        }

        /// <summary>
        /// Tick runs this bounds check before advancing, because GetPointOnPath has none.
        /// </summary>
        private bool HasPoint(Vector3[] path, int currentIndex)
        {
            var result = currentIndex >= 0 && currentIndex < path.Length;
            return result;
        }

        private Vector3 GetPointOnPath(Vector3[] path, int currentIndex)
        {
            return path[currentIndex];
        }

        private float StartCountingTime()
        {
            return 0;
        }

        private float RefreshElapsedTime(float elapsedTime, float deltaTime)
        {
            return elapsedTime + deltaTime;
        }

        #endregion Private Methods

        #region ITickable Methods

        public void Tick(double networkTime, float deltaTime)
        {
            if (_currentMode == EMode.Move)
            {
                // A finished path does nothing more until Move or Stop clears HasFinishedPath.
                if (HasFinishedPath)
                {
                    return;
                }

                /* アクセラレーションのカーブの設定のための経過時間 */
                _elapsedTime = RefreshElapsedTime(_elapsedTime, deltaTime);

                // Full-speed step, used only as the arrival threshold; the actual step below uses
                // CurrentMovementSpeed.
                float fixedSpeed = MovementSpeed * deltaTime;
                /* 到達した場合 */
                if (HasArrived(_body, _currentTargetPoint, fixedSpeed))
                {
                    /* 移動するポイントがある場合 */
                    if (HasPoint(_currentPath, _currentIndex + 1))
                    {
                        /* 次のポイント */
                        _currentIndex++;
                        _currentTargetPoint = GetPointOnPath(_currentPath, _currentIndex);
                        /* 経過時間を始めからやり直す */
                        _elapsedTime = StartCountingTime();
                    }
                    /* 移動するポイントがない場合 */
                    else
                    {
                        // Closes the remaining gap so the body ends exactly on the final point.
                        _body.MovePosition(_currentTargetPoint);

                        CurrentMovementSpeed = 0;
                        CurrentRotationSpeed = 0;

                        _elapsedTime = 0;
                        HasFinishedPath = true;

                        // Raised after all finish state is set, so a handler may call Move at
                        // once.
                        OnMovementFinished?.Invoke();
                    }
                }
                else
                {
                    /* 現在の距離. このまま進んだらどのくらいで目的地に着くのかをカーブの設定のために使う. */
                    float currentDistance = Vector3.Distance(_currentTargetPoint, _body.position);
                    /* ウォームアップ状態 */
                    if (IsWarmUpState(_currentIndex, _elapsedTime, _warmpUpTime))
                    {
                        CurrentMovementSpeed = CalculateWarmUpSpeed(MovementSpeed, _warmpUpTime, _warmUpAcceleration, _elapsedTime);
                        CurrentRotationSpeed = CalculateWarmUpSpeed(RotationSpeed, _warmpUpTime, _warmUpAcceleration, _elapsedTime);
                    }
                    /* クールダウンの状態 */
                    else if (IsCooldownState(_currentPath, _currentIndex, currentDistance, _arrivalDecelerationDistance))
                    {
                        CurrentMovementSpeed = CalculateCooldownSpeed(MovementSpeed, _arrivalDecelerationDistance, _arrivalDeceleration, currentDistance);
                        CurrentRotationSpeed = CalculateCooldownSpeed(RotationSpeed, _arrivalDecelerationDistance, _arrivalDeceleration, currentDistance);
                    }
                    /* 定常状態 */
                    else
                    {
                        CurrentMovementSpeed = MovementSpeed;
                        CurrentRotationSpeed = RotationSpeed;
                    }

                    // The chosen per-second speeds are scaled by deltaTime into a step distance
                    // and a Slerp fraction.
                    MoveTowards(_body, _currentTargetPoint, CurrentMovementSpeed * deltaTime, CurrentRotationSpeed * deltaTime, _rotationBasedMovement);
                }
            }
            else if (_currentMode == EMode.Look)
            {
                if (HasFinishedLooking)
                {
                    return;
                }

                // Elapsed time advances here, but look mode does not read it.
                _elapsedTime = RefreshElapsedTime(_elapsedTime, deltaTime);

                // Rotation ends only when the body is within one degree; there is no timeout.
                if (IsLookingAtPoint(_currentTargetPoint))
                {
                    HasFinishedLooking = true;
                }
                else
                {
                    var direction = (_currentTargetPoint - _body.position).normalized;
                    RotateTowards(_body, direction, RotationSpeed * deltaTime);
                }
            }
        }

        #endregion ITickable Methods

        /// <summary>
        /// Move follows _currentPath, while Look only rotates toward _currentTargetPoint.
        /// </summary>
        private enum EMode
        {
            Move = 0,
            Look = 1,
        }
    }
}
