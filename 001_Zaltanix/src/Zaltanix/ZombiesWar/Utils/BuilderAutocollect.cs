/*
 * A coroutine started in Start repeatedly collects resources from the local player's "LIFE_MINE"
 * building on its production schedule. The first wait covers what remains of the current cycle,
 * measured from the building's last production time on the server clock. After that the coroutine
 * collects and waits a full cycle, with no end, while the object stays active. If the building is
 * missing, the coroutine ends at once.
 */
using UnityEngine;
using Zenject;
using zaltanix.corebase;
using zaltanix.buildings;
using zaltanix.coreserver.controllers;
using zaltanix.requests;
using System.Collections;

namespace Zaltanix.ZombiesWar.Utils
{
    public class BuilderAutocollect : MonoBehaviour
    {
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _gameDynamicModel;

        [Inject]
        private IGameStaticModel _gameStaticModel;

        [Inject]
        ServerTimeController _serverTimeController;

        [Inject]
        BuildingSystem _buildingSystem;

        // Use this for initialization
        void Start()
        {
            this.gameObject.SetActive(true);
            // activeInHierarchy stays false while a parent is inactive, and StartCoroutine needs
            // an active object.
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(ProduceResources("LIFE_MINE"));
            }
        }

        IEnumerator ProduceResources(string buildingId)
        {
            BuildingDynamicModel dynamicModel = _gameDynamicModel.GetBuilding(buildingId);
            if (dynamicModel != null)
            {
                BuildingStaticModel staticModel = _gameStaticModel.GetBuilding(dynamicModel.templateId);
                // The cycle length in seconds is 3600 divided by the production rate for the
                // building's level. Example: a rate of 12 gives 300 s.
                float productionTime = 3600.0f / staticModel.resource_production[dynamicModel.level];
                int cur_time = _serverTimeController.GetServerTimestamp();
                float lastProductionSeconds = (cur_time - dynamicModel.lastProductionTime);
                yield return new WaitForSeconds(0.5f);
                // Example: with a 300 s cycle and 120 s since the last production, the wait is 180
                // s after the 0.5 s delay. If a full cycle or more has passed, the clamp makes
                // this wait zero and the first collection happens at once.
                yield return new WaitForSeconds(Mathf.Clamp(((float)productionTime) - lastProductionSeconds, 0.0f, float.MaxValue));
                while (true)
                {
                    int errorCode = _buildingSystem.CollectResources(buildingId);
                    // Only the first loop wait uses the elapsed remainder past the first cycle; after
                    // that the offset is zeroed and waits are full cycles.
                    yield return new WaitForSeconds((float)(productionTime - (Mathf.Max(0f, lastProductionSeconds - productionTime) % productionTime)));
                    lastProductionSeconds = 0.0f;
                }
            }
        }
    }
}
