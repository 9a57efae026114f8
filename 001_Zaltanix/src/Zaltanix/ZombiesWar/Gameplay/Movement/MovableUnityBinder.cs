/*
 * Runs a Movable in Unity's loop: initializes it in Awake, then ticks it every FixedUpdate with
 * the Photon network time and the fixed timestep, so movement happens in the physics step.
 */
using UnityEngine;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Movement
{
    [RequireComponent(typeof(Movable))]
    public class MovableUnityBinder : MonoBehaviour
    {
        private Movable _movable = null;

        private void Awake()
        {
            _movable = GetComponent<Movable>();
            // Movable.Initialize returns early once done, so calling it from elsewhere as well is
            // harmless.
            _movable.Initialize();
        }
        
        private void FixedUpdate()
        {
            _movable.Tick(PhotonNetwork.time, Time.fixedDeltaTime);
        }
        
    }
}
