/*
 * Finds characters that lie within a sphere and a view cone around a transform and are not hidden
 * by blocker colliders, storing up to MaxTargets of them in Entities. Tick adds up time and calls
 * RefreshTargets every RefreshDelay seconds. RefreshTargets runs the non-allocating query with a
 * collider buffer the same size as Entities. Initialize must run before Tick or RefreshTargets,
 * since it creates both arrays; Dispose releases them so a later Initialize can rebuild them.
 */
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Sight
{
    public class FieldOfView : MonoBehaviour, IInitializable, System.IDisposable, ITickable, Zenject.IInitializable
    {
        [Header("Parameters")]
        [Range(0, 20)]
        [SerializeField]
        private float _radius = 1;
        [Range(0, 360)]
        [SerializeField]
        public float Angle = 0;
        [SerializeField]
        private LayerMask _targetsMask = default;
        [SerializeField]
        private LayerMask _blockersMask = default;
        /// <summary>
        /// Capacity of both Entities and the collider buffer, read once in Initialize.
        /// </summary>
        [Range(1, 256)]
        public int MaxTargets = default;
        /// <summary>
        /// Seconds between refreshes; 0 refreshes on every tick.
        /// </summary>
        [Range(0f, 1f)]
        public float RefreshDelay = 0;
        
        private float _timeSinceLastRefresh;
        public FixedArray<CharacterGameplayController> Entities { get; private set; }
        public float Radius { get { return _radius; } set { _radius = value; } }
        public bool IsInitialized { get; private set; }
        private Collider[] _collidersCache;

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            // Later changes to MaxTargets take effect only after Dispose and a new Initialize.
            Entities = new FixedArray<CharacterGameplayController>(MaxTargets, false);
            _collidersCache = new Collider[MaxTargets];
            _timeSinceLastRefresh = 0;

            IsInitialized = true;
        }

        /// <summary>
        /// Allocating form: OverlapSphere returns every collider in range. Visible characters are
        /// stored in collider order until arrayToStore reports full.
        /// </summary>
        public static void FindTargets(
            Transform source,
            float range,
            float angle,
            LayerMask targetsMask,
            LayerMask blockersMask,
            FixedArray<CharacterGameplayController> arrayToStore)
        {
            arrayToStore.Clear();

            /* 影響を受けるコライダーを取得 */
            var colliders = Physics.OverlapSphere(source.position, range, targetsMask);

            var arrayIndex = 0;

            foreach (var collider in colliders)
            {
                if (arrayToStore.IsFull)
                {
                    break;
                }
                
                // A collider without a CharacterGameplayController on the same GameObject is
                // skipped.
                var entity = collider.GetComponent<CharacterGameplayController>();
                if (entity == null)
                {
                    continue;
                }

                var isVisible = IsVisible(entity, source, angle, blockersMask);
                if (!isVisible)
                {
                    continue;
                }

                // arrayIndex counts only stored entities, so skipped colliders leave no gaps.
                arrayToStore[arrayIndex] = entity;
                arrayIndex++;
            }
        }
        
        public static void FindTargets(
            Transform source,
            float range,
            float angle,
            LayerMask targetsMask,
            LayerMask blockersMask,
            FixedArray<CharacterGameplayController> arrayToStore,
            Collider[] collidersCache)
        {
            arrayToStore.Clear();

            /* 影響を受けるコライダーを取得 */
            var size = Physics.OverlapSphereNonAlloc(source.position, range, collidersCache, targetsMask);
            // OverlapSphereNonAlloc stores at most the buffer length, so a full buffer may mean
            // colliders were cut off. In that case the search is redone with the allocating
            // overload. Example: with MaxTargets 8, a result of 8 triggers the allocating search.
            if (size >= collidersCache.Length)
            {
                FindTargets(source, range, angle, targetsMask, blockersMask, arrayToStore);
                return;
            }

            var arrayIndex = 0;

            for (int i = 0; i < size; i++)
            {
                if (arrayToStore.IsFull)
                {
                    break;
                }

                var collider = collidersCache[i];
                if (collider == null)
                {
                    continue;
                }
                var entity = collider.GetComponent<CharacterGameplayController>();
                if (entity == null)
                {
                    continue;
                }

                var isVisible = IsVisible(entity, source, angle, blockersMask);
                if (!isVisible)
                {
                    continue;
                }

                arrayToStore[arrayIndex] = entity;
                arrayIndex++;
            }
        }

        /// <summary>
        /// The cheap angle test runs before the raycast.
        /// </summary>
        public static bool IsVisible(CharacterGameplayController entity, Transform source, float angle, LayerMask blockersMask)
        {
            if (!IsInsideAngle(entity, source, angle))
            {
                return false;
            }
            if (IsBlocked(entity, source, blockersMask))
            {
                return false;
            }
            return true;
        }

        public static bool IsInsideAngle(CharacterGameplayController entity, Transform source, float angle)
        {
            // Vector3.Angle works in 3D, so a target far above or below can fall outside the cone.
            // Example: Angle 90 accepts targets up to 45 degrees from forward.
            var direction = entity.transform.position - source.position;
            var orientationAngle = Vector3.Angle(source.forward, direction);
            if (orientationAngle > angle / 2)
            {
                return false;
            }

            return true;
        }

        public static bool IsBlocked(CharacterGameplayController entity, Transform source, LayerMask blockersMask)
        {
            var direction = entity.transform.position - source.position;
            var distance = Vector3.Distance(source.position, entity.transform.position);
            // The ray ends at the target's position, so only blockers between the two count, and
            // any hit on blockersMask hides the target.
            var result = Physics.Raycast(source.position, direction, distance, blockersMask);

            if (!result)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the origin's yaw, so degrees are taken relative to its facing.
        /// </summary>
        public Vector3 AngleToDirection(Transform origin, float degrees)
        {
            degrees += origin.transform.eulerAngles.y;
            return AngleToDirection(degrees);
        }

        public Vector3 AngleToDirection(float degrees)
        {
            // 0 degrees gives (0,0,1) and 90 gives (1,0,0), so angles turn clockwise from +Z when
            // seen from above.
            return new Vector3(Mathf.Sin(degrees * Mathf.Deg2Rad), 0f, Mathf.Cos(degrees * Mathf.Deg2Rad));
        }

        private CharacterGameplayController[] CleanTargets(CharacterGameplayController[] entities)
        {
            for (int i = 0; i < entities.Length; i++)
            {
                entities[i] = default;
            }
            return entities;
        }

        public void RefreshTargets()
        {
            FindTargets(transform, Radius, Angle, _targetsMask, _blockersMask, Entities, _collidersCache);
        }

        public void Tick(double networkTime, float deltaTime)
        {
            _timeSinceLastRefresh += deltaTime;

            if (_timeSinceLastRefresh >= RefreshDelay)
            {
                RefreshTargets();
                // Resets to 0 rather than subtracting RefreshDelay, so any time past the delay is
                // dropped.
                _timeSinceLastRefresh = 0;
            }
        }

        /// <summary>
        /// Does nothing before Initialize. Afterward it clears the arrays and the flag so
        /// Initialize can run again.
        /// </summary>
        public void Dispose()
        {
            if (!IsInitialized)
            {
                return;
            }
            Entities = null;
            _collidersCache = null;
            IsInitialized = false;
        }
    }
}
