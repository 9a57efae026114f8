/*
 * Spins its transform every frame, in the editor too, by rotationVector degrees per second in the
 * chosen Space.
 */
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils {
    [ExecuteInEditMode]
    public class ObjectRotate : MonoBehaviour {

        [SerializeField] Vector3 rotationVector;
        [SerializeField] Space scope;

        void Update () {
            transform.Rotate ((rotationVector * Time.deltaTime), scope);
        }
    }
}
