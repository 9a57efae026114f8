/*
 * Polls the buildings warehouse on a timer and turns changes into message-bus events.
 * BuildingCreatedEvent is sent for an id not seen before. BuildingFinishedEvent is sent when a
 * building stops building, or when its remaining time runs out and the dispatcher finishes it.
 * Initialize snapshots every building's IsBuilding flag, keyed by id. Tick does work only after
 * both Initialize and Enable have been called. Each CheckForEvents compares the current buildings
 * with the snapshot and then refreshes it. Snapshot entries are never removed.
 */
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.buildings;
using Zenject;
using Zaltanix.Messaging;

namespace Zaltanix.Core.Game.Base.Events
{
	public class BuildingsEventsDispatcher : ITickable, IInitializable
	{
		[Inject]
		private IWarehouse<Building> _buildingsWarehouse;

		[Inject]
		private IMessageBus _messageBus;

		[Inject]
		private BuildingSystem _buildingSystem;

		private bool _isInitialized = false;

		private float _timeElapsed;

		private bool _isEnabled = false;
		public float checkCycle = 1.0f;

		private IDictionary<string, BuildingStateNode> _buildingsStateHistory;

		public void Enable()
		{
			_isEnabled = true;
			_timeElapsed = 0.0f;
		}

		public void Disable()
		{
			_isEnabled = false;
		}

		public void Tick()
		{
			if (_isEnabled == false)
			{
				return;
			}

			if (_isInitialized == false)
			{
				return;
			}

            // Frame time accumulates until it reaches checkCycle, and the checking frame adds no
            // time. With checkCycle 1.0 at 60 fps, a check runs about once every 61 frames.
            if (_timeElapsed >= checkCycle)
            {
                _timeElapsed = 0.0f;
                CheckForEvents();
            }
            else
            {
                _timeElapsed += Time.deltaTime;
            }
        }

		public void Initialize()
		{
			if (_isInitialized == true)
			{
				return;
			}

			_isInitialized = true;

			_timeElapsed = 0.0f;

			_buildingsStateHistory = new Dictionary<string, BuildingStateNode>();

			// Seeding the snapshot here means buildings already present at startup never raise a
			// created event.
			UpdateHistory();
		}

		public void CheckForEvents()
		{
			foreach (var building in _buildingsWarehouse)
			{
				// Check new building
				CheckIsNew(building);

				// Check building finished
				CheckFinishedBuilding(building);
			}

			// This must run after the loop, because refreshing the snapshot first would hide both
			// new buildings and finished builds.
			UpdateHistory();
		}

		private void UpdateHistory()
		{
			foreach (var building in _buildingsWarehouse)
			{
				BuildingStateNode node;

				if (_buildingsStateHistory.TryGetValue(building.Id, out node) == false)
				{
					node = new BuildingStateNode {  };
					_buildingsStateHistory.Add(building.Id, node);
				}

				node.isBuilding = building.IsBuilding;
			}
		}

		private void CheckIsNew(Building building)
		{
			if (_buildingsStateHistory.ContainsKey(building.Id) == false)
			{
				_messageBus.Notify(new BuildingCreatedEvent {
					building = building
				});
			}
		}

		/// <summary>
		/// A building with no snapshot entry is new and is skipped until the next check. A building
		/// that was building and now is not raises an event. A building still building with
		/// remaining time of 0 or less is finished through BuildingSystem and also raises an event.
		/// </summary>
		private void CheckFinishedBuilding(Building building)
		{
			BuildingStateNode node;
			
			if (_buildingsStateHistory.TryGetValue(building.Id, out node) == true)
			{
				var wasBuildingLastInterval = node.isBuilding;

				if (wasBuildingLastInterval == true && building.IsBuilding == false)
				{
					_messageBus.Notify(new BuildingFinishedEvent {
						building = building
					});
				}
				else if (building.IsBuilding == true)
				{
					var remainingTime = _buildingSystem.CalculateBuildRemainingTime(building.Id, building.Level);
					if (remainingTime <= 0)
					{
						_buildingSystem.FinishBuild(building.Id, true);

						_messageBus.Notify(new BuildingFinishedEvent {
							building = building
						});
					}
				}
			}
		}

		/// <summary>
		/// Holds a building's state from the previous check; only isBuilding is read.
		/// </summary>
		private class BuildingStateNode
		{
			public string id;
			public bool isBuilding;
		}
	}
}
