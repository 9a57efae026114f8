/*
 * Splits the battlefield between the player side and the enemy side. Each tick it averages the x
 * positions of qualifying living characters on each side, turns the gap between the averages into
 * a share held inside the domination limits, and resizes the player plane to that share and the
 * enemy plane to the rest, while the optional slider shows the share. Zenject must inject the
 * BattleController before Initialize runs, and Initialize must run before Tick, because it sets
 * each plane's full width, direction and pivot, the vehicle x range, and the static caches that
 * the score calculation fills.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using Zaltanix.ZombiesWar.Utils.Input;
using Zaltanix.ZombiesWar.Model.Factions;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Plane = Zaltanix.ZombiesWar.Utils.Input.Plane;
using ITickable = Zaltanix.ZombiesWar.Utils.Behaviours.ITickable;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
	public class AreasController : MonoBehaviour
	{
		#region AreaReferenceData struct

		/// <summary>
		/// Full-size layout of one area: PivotPoint is the plane's centre at full Width, and
		/// Direction points away from the owning vehicle, so ResizeArea can keep the vehicle-side
		/// edge fixed.
		/// </summary>
		private struct AreaReferenceData
		{
			public Vector3 PivotPoint;
			public float   Width;
			public Vector3 Direction;
		}

		#endregion

		//This field contains the domination Limit
		//This controls how much each field can grow
		//If it's set to zero then any area can take the other to 0
		//When it's set to 0.5 then any area has to stay at 50%
		[Header("Parameters")]
		[SerializeField] private float  _dominationLimit;

		[Header("References")]
		[SerializeField] private Slider _dominationSlider;

		private BattleController     _battleController;

		private AreaReferenceData    _playerAreaReferenceData;
		private AreaReferenceData    _enemyAreaReferenceData;
		private AreaReferenceData    _globalAreaRefenceData;

		private float                _minX;
		private float                _maxX;

		/// <summary>
		/// Shared by every instance and created by the first Initialize with room for 12 entries;
		/// CalculatePlayerValue clears and refills them on each call.
		/// </summary>
		private static FixedArray<CharacterGameplayController> _alliesCharactersCache;
		private static FixedArray<CharacterGameplayController> _enemyCharactersCache;

		#region Properties

		public IMouseOnPlane PlayerArea { get; private set; }

		public IMouseOnPlane EnemyArea { get; private set; }

		public IMouseOnPlane GlobalArea { get; private set; }

		#endregion

		#region Public interface

		[Inject]
		public void InjectDependencies(BattleController battleController)
		{
			this._battleController = battleController;
		}

		public void Initialize(IMouseOnPlane playerArea, IMouseOnPlane enemyArea, IMouseOnPlane globalArea)
		{
			playerArea.Initialize();
			enemyArea.Initialize();
			globalArea.Initialize();

			this.PlayerArea = playerArea;
			this._playerAreaReferenceData.Width = this.PlayerArea.Plane.Width;
			// Casting both sides to object compares references, so this area extends rightward
			// only when it is PlayerA's own spawn area.
			this._playerAreaReferenceData.Direction = (object)this._battleController.SceneSettings.PlayerA.SpawnArea == (object)this.PlayerArea ? Vector3.right : Vector3.left;
			// Start at the vehicle body and step to its collider edge, then go half the area width
			// further, giving the centre of a full-width area that touches the vehicle.
			var playerPivotPoint = this._battleController.PlayerFaction.MainVehicle.View.Body.position + this._playerAreaReferenceData.Direction * this._battleController.PlayerFaction.MainVehicle.Model.ColliderWidth / 2.0f;
			playerPivotPoint += _playerAreaReferenceData.Direction * (this._playerAreaReferenceData.Width / 2.0f);
			this._playerAreaReferenceData.PivotPoint = playerPivotPoint;
			
			this.EnemyArea = enemyArea;
			this._enemyAreaReferenceData.Width = this.EnemyArea.Plane.Width;
			this._enemyAreaReferenceData.Direction = (object)this._battleController.SceneSettings.PlayerB.SpawnArea == (object)this.EnemyArea ? Vector3.left : Vector3.right;
			var enemyPivotPoint = this._battleController.EnemyFaction.MainVehicle.View.Body.position + this._enemyAreaReferenceData.Direction * this._battleController.EnemyFaction.MainVehicle.Model.ColliderWidth / 2.0f;
			enemyPivotPoint += _enemyAreaReferenceData.Direction * (this._enemyAreaReferenceData.Width / 2.0f);
			this._enemyAreaReferenceData.PivotPoint = enemyPivotPoint;
			
			this.GlobalArea = globalArea;
			this._globalAreaRefenceData.Width = this.GlobalArea.Plane.Width;
			// A zero direction would keep the global area centred if it were resized, but only the
			// player and enemy areas are resized here.
			this._globalAreaRefenceData.Direction = Vector3.zero;
			this._globalAreaRefenceData.PivotPoint = this.GlobalArea.Plane.transform.position;

			// The two vehicle x positions set the midline and the scale used in
			// CalculatePlayerValue.
			this._minX = this._battleController.PlayerFaction.MainVehicle.View.Body.position.x;
			this._maxX = this._battleController.EnemyFaction.MainVehicle.View.Body.position.x;

			if (_alliesCharactersCache == null)
			{
				_alliesCharactersCache = new FixedArray<CharacterGameplayController>(12, false);
			}
			if (_enemyCharactersCache == null)
			{
				_enemyCharactersCache = new FixedArray<CharacterGameplayController>(12, false);
			}

			ResizeArea(PlayerArea.Plane, this._playerAreaReferenceData, 0.5f);
			ResizeArea(EnemyArea.Plane, this._enemyAreaReferenceData, 0.5f);

			if (this._dominationSlider != null)
			{
				this._dominationSlider.value = 0.5f;
			}


			((ITickable)playerArea).Tick(0.0, 0.0f);
			((ITickable)enemyArea).Tick(0.0, 0.0f);
			((ITickable)globalArea).Tick(0.0, 0.0f);
		}

		public void Tick(double time, float deltaTime)
		{
			// Ticking the planes before this call is left to their own owners; only their size and
			// position change here.
			float playerValue = CalculatePlayerValue(this._minX, this._maxX, this._dominationLimit, this._battleController.Characters, this._battleController.PlayerFaction, this._battleController.Factions);
			ResizeArea(this.PlayerArea.Plane, this._playerAreaReferenceData, playerValue);
			// The enemy gets the complement of the player's share.
			ResizeArea(this.EnemyArea.Plane, this._enemyAreaReferenceData, 1.0f - playerValue);
			if (this._dominationSlider != null)
			{
				this._dominationSlider.value = playerValue;
			}
		}

		#endregion

		private static float CalculatePlayerValue(float minX, float maxX, float dominationLimit, IEnumerable<CharacterGameplayController> characters, IFaction playerFaction, FactionsController factionsController)
		{
			_alliesCharactersCache.Clear();
			_enemyCharactersCache.Clear();

			var halfX = (minX + maxX) / 2.0f;
			var alliesSum = 0.0f;
			foreach (var character in characters)
			{
				if (character.Model.IsDead)
				{
					continue;
				}

				// Allies count only when they are past the midpoint between the two vehicles.
				if (character.View.Body.position.x <= halfX)
				{
					continue;
				}

				if (factionsController.AreEnemies(character.Model.Faction, playerFaction))
				{
					continue;
				}
				_alliesCharactersCache.Add(character);
				alliesSum += Mathf.Abs(character.View.Body.position.x);
			}

			if (_alliesCharactersCache.Count > 0)
			{
				alliesSum /= _alliesCharactersCache.Count;
			}

			var enemiesSum = 0.0f;
			foreach (var character in characters)
			{
				if (character.Model.IsDead)
				{
					continue;
				}

				// Enemies count only when they are left of the allies' average x, which stays 0
				// when no ally qualified.
				if (character.View.Body.position.x >= alliesSum)
				{
					continue;
				}

				if (factionsController.AreFriends(character.Model.Faction, playerFaction))
				{
					continue;
				}
				_enemyCharactersCache.Add(character);
				enemiesSum += Mathf.Abs(character.View.Body.position.x);
			}

			if (_enemyCharactersCache.Count > 0)
			{
				enemiesSum /= _enemyCharactersCache.Count;
			}

			var mid = alliesSum - enemiesSum;
			// With minX -10 and maxX 10, allies at 4 and 6 average 5, and an enemy at 2 averages
			// 2, so mid is 3 and the value is (3 + 10) / 20 = 0.65. With no characters counted on
			// either side, mid is 0 and the value is 0.5.
			var playerValue = (mid + Mathf.Abs(minX)) / (Mathf.Abs(maxX) + Mathf.Abs(minX));
			// Mathf.Lerp clamps its third argument to 0..1, so the result stays between
			// dominationLimit and 1 - dominationLimit. With a limit of 0.2, 0.65 becomes 0.2 + 0.6
			// * 0.65 = 0.59.
			playerValue = Mathf.Lerp(dominationLimit, 1.0f - dominationLimit, playerValue);

			return playerValue;
		}

		private static void ResizeArea(Plane plane, AreaReferenceData referenceData, float sizeFactor)
		{
			var width = referenceData.Width * sizeFactor;
			// Moving the centre by diff along Direction keeps the vehicle-side edge at PivotPoint
			// - Direction * Width / 2. For example, a full width of 10 at factor 0.5 gives a width
			// of 5 and a diff of -2.5, so the centre moves 2.5 back toward the vehicle.
			var diff = width / 2.0f - referenceData.Width / 2.0f;
			plane.Width = width;
			plane.transform.position = referenceData.PivotPoint + referenceData.Direction * diff;
			plane.RefreshDimensions();
		}
	}
}
