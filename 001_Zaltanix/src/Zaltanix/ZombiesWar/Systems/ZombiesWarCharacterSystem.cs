/*
 * Answers character questions for the local player by combining the per-player dynamic model
 * (owned characters, level, fragments) with static templates (stat tables per level, rarity,
 * usability). It lists owned characters outside the current squad, sorted by level, water cost or
 * rarity. It also lists usable templates the player does not own, sorted by rarity. Stats are read
 * from level-indexed template tables. Level-ups are sent as a server call whose outcome comes back
 * through a callback.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Server;
using Zaltanix.ZombiesWar.User;
using zaltanix.core.model.character;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Analytics;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Base;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Systems
{
	public class ZombiesWarCharacterSystem
	{
		/// <summary>
		/// Members without an explicit value count up from the previous one: NoResources is 601,
		/// NoFragments 602, InvalidDefinition 603, and InvalidTemplateId 611.
		/// </summary>
		public enum EError
		{
			None = 600,
			NoResources,
			NoFragments,
			InvalidDefinition,
			NotAtMaxLevel = 605,
			MaxRarityReached = 607,
			Unknown = 610,
			InvalidTemplateId,
			InvalidInstanceId = 613,
			InvalidTime = 650,
		}
		
		public enum OrderType
		{
			WaterCost,
			Level,
			Rarity
		}

		/// <summary>
		/// Every dependency is injected into fields, so the instance must be created or injected by
		/// the Zenject container before any method is used.
		/// </summary>
		[Inject] private DiContainer _zenject;
		[Inject] private IMessageBusGlobalSubscriber _messageBus;
		[Inject] private ServerTimeController _serverTimeController;
		[Inject] private IWarehouse<Character> _charactersWarehouse;
		[Inject(Id = "localplayer")] private ZombiesWarGameDynamicModel _gameDynamicModel;
		[Inject] private ZombieWarGameStaticModel _gameStaticModel;
		[Inject] private IAnalyticsProvider _analyticsProvider;
		[Inject] private zaltanix.corebase.ItemSystem _itemSystem;
		[Inject] private ZombiesWarUserController _userController;
		[Inject] private CallFactory _callFactory;

		/// <summary>
		/// Returns false when the character is not owned or its template is missing. Otherwise it
		/// compares the owned fragments with the evolution cost of the next level.
		/// </summary>
		public bool CanLevelUp(string characterId)
		{
			var characterModel = _gameDynamicModel.GetCharacter(characterId) as ZombiesWarCharacterDynamicModel;
			if (characterModel == null)
			{
				return false;
			}

			var characterTemplate = _gameStaticModel.GetCharacter(characterModel.templateId) as ZombiesWarCharacterStaticModel;

			if (characterTemplate == null)
			{
				return false;
			}

			var currentFragments = characterModel.fragments;

			// Reads the entry for level + 1; a character at level 2 is checked against
			// EvolutionQuantity[3]. The table must have an entry for that index.
			var requiredFragments = characterTemplate.EvolutionQuantity[characterModel.level + 1];

			return currentFragments >= requiredFragments;
		}

		public bool IsCharacterUnlocked(string characterId)
		{
			var character = _gameDynamicModel.CharacterWarehouse.Find(characterId);

			return character != null;
		}

		public ZombiesWarCharacterStaticModel GetCharacterTemplate(string characterId)
		{
			return _gameStaticModel.GetCharacter(characterId) as ZombiesWarCharacterStaticModel;
		}

		/// <summary>
		/// Returns null when the character is not in the warehouse or is not a
		/// ZombiesWarCharacterModel.
		/// </summary>
		public ZombiesWarCharacterModel GetCharacterModel(string characterId)
		{
			return _gameDynamicModel.CharacterWarehouse.Find(characterId) as  ZombiesWarCharacterModel;
		}

		/// <summary>
		/// Collects owned characters whose template is Usable and whose TemplateId is not in the
		/// current squad, then sorts them by the chosen order.
		/// </summary>
		public List<ZombiesWarCharacterModel> GetOrderedUnlockedCharactersIDs(OrderType order = OrderType.Level)
		{
			var val = new List<ZombiesWarCharacterModel>();
			// The squad ids are copied into a list so the loop below can test membership with
			// Contains.
			var squad = (((ZombiesWarUserModel)_userController.View.Model)).CurrentSquad;
			var squadIds = new List<string>(squad);

			foreach (var key in _gameDynamicModel.Characters)
			{
				var obj = _gameDynamicModel.CharacterWarehouse.Find(key) as ZombiesWarCharacterModel;

				if (obj != null && obj.FullTemplate.Usable && !squadIds.Contains(obj.TemplateId))
				{
					val.Add(obj);
				}
			}

			// An order value outside these three cases leaves the list in warehouse iteration
			// order. List.Sort is not stable, so ties can come back in any order.
			switch (order)
			{
				case OrderType.Level:
					val.Sort(LevelComparer);
					break;
				case OrderType.WaterCost:
					val.Sort(WaterCostComparer);
					break;
				case OrderType.Rarity:
					val.Sort(RarityComparer);
					break;
			}

			return val;
		}

		/// <summary>
		/// Sorts by descending rarity, because y - x puts the higher value first.
		/// </summary>
		private int RarityComparer(ZombiesWarCharacterModel x, ZombiesWarCharacterModel y)
		{
			return (int) y.Rarity - (int) x.Rarity;
		}

		/// <summary>
		/// Higher water cost comes first, and equal costs fall back to descending rarity.
		/// </summary>
		private int WaterCostComparer(ZombiesWarCharacterModel x, ZombiesWarCharacterModel y)
		{
			if (x.FullTemplate.WaterCost != y.FullTemplate.WaterCost)
			{
				return y.FullTemplate.WaterCost - x.FullTemplate.WaterCost;
			}

			return RarityComparer(x, y);
		}

		/// <summary>
		/// Higher level comes first: for levels 3 and 5, 5 - 3 = 2 sorts the level-5 character
		/// ahead. Equal levels fall back to descending rarity.
		/// </summary>
		private int LevelComparer(ZombiesWarCharacterModel x, ZombiesWarCharacterModel y)
		{
			if (x.Level != y.Level)
			{
				return y.Level - x.Level;
			}

			return RarityComparer(x, y);
		}

		/// <summary>
		/// Lists the static templates the player has no warehouse entry for, keeping only Usable
		/// ones.
		/// </summary>
		public List<ZombiesWarCharacterStaticModel> GetOrderedLockedCharactersIDs()
		{
			var val = new List<ZombiesWarCharacterStaticModel>();

			foreach (var key in _gameStaticModel.Characters)
			{
				var obj1 = _gameDynamicModel.CharacterWarehouse.Find(key) as ZombiesWarCharacterModel;

				if (obj1 != null)
				{
					continue;
				}

				var obj = _gameStaticModel.GetCharacter(key) as ZombiesWarCharacterStaticModel;

				if (obj != null && obj.Usable)
				{
					val.Add(obj);
				}
			}

			// Overload resolution picks the static-model comparer here, which sorts by ascending
			// rarity, the opposite direction of the owned list.
			val.Sort(RarityComparer);

			return val;
		}

		private int RarityComparer(ZombiesWarCharacterStaticModel x, ZombiesWarCharacterStaticModel y)
		{
			return (int) x.Rarity - (int) y.Rarity;
		}

		/// <summary>
		/// Returns how much a stat grows from the previous level to currentLevel. AttackType is an
		/// enum, not an amount, so it returns 0.
		/// </summary>
		public float GetStatDelta(string characterId, int currentLevel, EStat stat)
		{
			if (stat == EStat.AttackType)
			{
				return 0;
			}

			// Clamped at 0, so at level 0 both lookups read the same entry and level-indexed stats
			// give 0. For example, Damage [10, 14, 19] at level 2 gives 19 - 14 = 5.
			var nextLevel = Mathf.Max(0, currentLevel - 1);
			return GetStat(characterId, currentLevel, stat) - GetStat(characterId, nextLevel, stat);
		}

		/// <summary>
		/// Level-indexed stats read entry currentLevel of their template table, and the Health case
		/// reads SpellHealAmount. A stat not handled in the switch returns 0.
		/// </summary>
		public float GetStat(string characterId, int currentLevel, EStat stat)
		{
			// A direct cast, so a template of another type throws InvalidCastException instead of
			// returning null.
			var character = (ZombiesWarCharacterStaticModel)_gameStaticModel.GetCharacter(characterId);

			switch (stat)
			{
				case EStat.Health:
					return character.SpellHealAmount[currentLevel];
				case EStat.Damage:
					return character.Damage[currentLevel];
				case EStat.AttackSpeed:
					return character.AttackSpeed[currentLevel];
				case EStat.MeleeResistance:
					return character.MeleeResistance[currentLevel];
				case EStat.RangedResistance:
					return character.RangedResistance[currentLevel];
				case EStat.FireResistance:
					return character.FireResistance[currentLevel];
				case EStat.AttackRange:
					return character.AttackRange[currentLevel];
				case EStat.SightRange:
					return character.SightRange[currentLevel];
				case EStat.AttackType:
					return (int) character.DamageType;
				// MovementSpeed and HordeCount do not vary by level, so GetStatDelta gives 0 for
				// them.
				case EStat.MovementSpeed:
					return character.MovementSpeed;
				case EStat.HordeCount:
					return character.HordeCount;
			}

			return 0;
		}

		/// <summary>
		/// Sends the level-up request for characterId without checking CanLevelUp first; the
		/// server's response decides the outcome.
		/// </summary>
		public void LevelUp(string characterId, Action<CallCharacterLevelUp, bool> OnResult = null)
		{
			var call = _callFactory.Create<CallCharacterLevelUp>();
			call.character_id = characterId;

			// Both handlers pass the captured call, not the handler's own argument, to OnResult.
			// The flag is true on success and false on failure, and a null OnResult leaves both
			// handlers with nothing to do.
			call.Call(
				(req) =>
				{
					if (OnResult != null)
					{
						OnResult(call, true);
					}
				},
				(req) =>
				{
					if (OnResult != null)
					{
						OnResult(call, false);
					}
				});
		}
	}
}
