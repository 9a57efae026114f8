/*
 * Spins the object about its local up axis at _speed degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    public class TurnTable : MonoBehaviour
    {
        [SerializeField, Range(0, 180)] private float _speed;

        void Update()
        {
            transform.Rotate(Vector3.up * _speed * Time.deltaTime);
        }
    }
}
