using System;
using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay.Spawn;
using Zaltanix.ZombiesWar.Gameplay.Turrets;
using Zaltanix.ZombiesWar.Utils.Input;

namespace Zaltanix.ZombiesWar.Settings.Battle
{
    /// <summary>
    /// What a battle scene holds for each side (A on the left, B on the right) and for the whole
    /// field. BattleController finds it in the loaded scene.
    /// </summary>
    public class SceneSettings : MonoBehaviour
    {
        [Serializable]
        public struct PlayerSettings
        {
            public MouseOnPlane SpawnArea;
            public Camera Camera;
            public Transform VehicleSpawnPoint;
            public Transform VehicleFinalPoint;
            public TurretMount[] TurretMounts;
            public SpawnPoint[] FixedSpawnPoints;
            public Vector3 LightRotation;
        }

        public PlayerSettings PlayerA;
        public PlayerSettings PlayerB;
        public MouseOnPlane ScenePlane;
        public Transform LightContainer;
    }
}
