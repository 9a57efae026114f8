/*
 * Turns legacy gacha prize records into prize models and collapses prizes that grant the same
 * thing into one prize per reward. ConvertFromLegacy builds one model per legacy record with the
 * prize factory, then hands the array to MergeDuplicatePrizes. The merge pass takes the first
 * remaining prize, sums the Amount of every remaining prize of the same kind and id, and emits one
 * copy with that total from the override factory. It then drops those prizes and repeats. Matching
 * is per prize type: characters, items and item fragments by TemplateId, resources by ResourceId.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using zaltanix.core.model.character;
using Zenject;

namespace Zaltanix.ZombiesWar.Systems.Gacha
{
	public class GachaSystem : IInitializable
	{
		/// <summary>
		/// Creates one prize model from one legacy record in ConvertFromLegacy.
		/// </summary>
		private readonly GachaPrizeModel.Factory _prizeFactory;
		private readonly GachaPrizeModel.CopyFactory _prizeCopyFactory;
		/// <summary>
		/// Builds a prize from an existing prize plus a new amount; the merge step uses it so each
		/// merged prize carries the summed total.
		/// </summary>
		private readonly GachaPrizeModel.OverrideFactory _prizeOverrideFactory;
		private readonly IWarehouse<Item> _itemsWarehouse;
		private readonly IWarehouse<Character> _charactersWarehouse;
		private readonly IWarehouse<Inventory> _inventoriesWarehouse;
		private readonly IGameDynamicModel _gameDynamicModel;
		private readonly IGameStaticModel _gameStaticModel;
		private readonly DiContainer _diContainer;
		private readonly zaltanix.corebase.ItemSystem _itemSystem;

		/// <summary>
		/// Resolved by Zenject; the dynamic model parameter is the binding registered under the id
		/// "localplayer".
		/// </summary>
		public GachaSystem(DiContainer diContainer, GachaPrizeModel.Factory prizeFactory,
			GachaPrizeModel.CopyFactory copyFactory, GachaPrizeModel.OverrideFactory overrideFactory,
			IWarehouse<Character> charactersWarehouse, IWarehouse<Item> itemsWarehouse,
			IWarehouse<Inventory> inventoriesWarehouse, IGameStaticModel gameStaticMode,
			[Inject(Id = "localplayer")] IGameDynamicModel gameDynamicModel, zaltanix.corebase.ItemSystem itemSystem)
		{
			_diContainer = diContainer;
			_prizeFactory = prizeFactory;
			_prizeCopyFactory = copyFactory;
			_prizeOverrideFactory = overrideFactory;
			_charactersWarehouse = charactersWarehouse;
			_itemsWarehouse = itemsWarehouse;
			_inventoriesWarehouse = inventoriesWarehouse;
			_gameStaticModel = gameStaticMode;
			_gameDynamicModel = gameDynamicModel;
			_itemSystem = itemSystem;
		}

		public void Initialize()
		{
		}

		/// <summary>
		/// A null array throws on Length; an empty array gives an empty result. The output can be
		/// shorter than the input because duplicates are merged.
		/// </summary>
		public GachaPrizeModel[] ConvertFromLegacy(GachaPrizesModel[] legacyPrizes)
		{
			var convertedPrizes = new GachaPrizeModel[legacyPrizes.Length];
			for (var i = 0; i < legacyPrizes.Length; i++)
			{
				convertedPrizes[i] = _prizeFactory.Create(legacyPrizes[i]);
			}

			return MergeDuplicatePrizes(convertedPrizes);
		}

		/// <summary>
		/// Output order follows first appearance. For example, [resource A x5, character B x1,
		/// resource A x3] gives [resource A x8, character B x1]. The caller's array is copied into
		/// a list and is not changed.
		/// </summary>
		public GachaPrizeModel[] MergeDuplicatePrizes(GachaPrizeModel[] prizes)
		{
			var remainingPrizesList = new List<GachaPrizeModel>(prizes);
			var mergedPrizes = new List<GachaPrizeModel>();
			while (remainingPrizesList.Count > 0)
			{
				// The current prize is still in the list, so its own Amount is part of the total
				// computed next.
				var currentPrize = remainingPrizesList[0];
				var totalAmount = CalculateTotalAmount(currentPrize, remainingPrizesList);

				var mergedPrize = _prizeOverrideFactory.Create(currentPrize, totalAmount);
				mergedPrizes.Add(mergedPrize);

				// Returns a new list without the current prize and every match, so the next loop
				// starts at the next distinct reward.
				remainingPrizesList = RemoveDuplicatesAndSelf(currentPrize, remainingPrizesList);
			}

			return mergedPrizes.ToArray();
		}

		/// <summary>
		/// Sends the prize to the overload for its runtime type, which decides which field counts
		/// as its identity.
		/// </summary>
		private static List<GachaPrizeModel> RemoveDuplicatesAndSelf(GachaPrizeModel source,
			List<GachaPrizeModel> prizes)
		{
			if (source is CharacterGachaPrizeModel character)
			{
				return RemoveDuplicatesAndSelf(character, prizes);
			}

			if (source is ResourceGachaPrizeModel resource)
			{
				return RemoveDuplicatesAndSelf(resource, prizes);
			}

			if (source is ItemGachaPrizeModel item)
			{
				return RemoveDuplicatesAndSelf(item, prizes);
			}

			if (source is ItemFragmentGachaPrizeModel itemFragment)
			{
				return RemoveDuplicatesAndSelf(itemFragment, prizes);
			}

			return prizes;
		}

		private static List<GachaPrizeModel> RemoveDuplicatesAndSelf(CharacterGachaPrizeModel source,
			List<GachaPrizeModel> prizes)
		{
			var filteredPrizes = new List<GachaPrizeModel>(prizes.Count);
			foreach (var other in prizes)
			{
				// Only another character prize can match. An item with the same TemplateId stays
				// in the list and is merged in its own pass.
				if (other is CharacterGachaPrizeModel character && (character.TemplateId == source.TemplateId))
				{
					continue;
				}

				filteredPrizes.Add(other);
			}

			return filteredPrizes;
		}
		
		private static List<GachaPrizeModel> RemoveDuplicatesAndSelf(ResourceGachaPrizeModel source,
			List<GachaPrizeModel> prizes)
		{
			var filteredPrizes = new List<GachaPrizeModel>(prizes.Count);
			foreach (var other in prizes)
			{
				if (other is ResourceGachaPrizeModel resource && (resource.ResourceId == source.ResourceId))
				{
					continue;
				}

				filteredPrizes.Add(other);
			}

			return filteredPrizes;
		}
		
		private static List<GachaPrizeModel> RemoveDuplicatesAndSelf(ItemGachaPrizeModel source,
			List<GachaPrizeModel> prizes)
		{
			var filteredPrizes = new List<GachaPrizeModel>(prizes.Count);
			foreach (var other in prizes)
			{
				if (other is ItemGachaPrizeModel item && (item.TemplateId == source.TemplateId))
				{
					continue;
				}

				filteredPrizes.Add(other);
			}

			return filteredPrizes;
		}
		
		private static List<GachaPrizeModel> RemoveDuplicatesAndSelf(ItemFragmentGachaPrizeModel source,
			List<GachaPrizeModel> prizes)
		{
			var filteredPrizes = new List<GachaPrizeModel>(prizes.Count);
			foreach (var other in prizes)
			{
				if (other is ItemFragmentGachaPrizeModel item && (item.TemplateId == source.TemplateId))
				{
					continue;
				}

				filteredPrizes.Add(other);
			}

			return filteredPrizes;
		}

		/// <summary>
		/// Uses the same type and id rules as RemoveDuplicatesAndSelf, so the prizes summed are
		/// exactly the prizes later removed. Any other prize type yields 0.
		/// </summary>
		private int CalculateTotalAmount(GachaPrizeModel source, IEnumerable<GachaPrizeModel> prizes)
		{
			if (source is CharacterGachaPrizeModel character)
			{
				return CalculateCharacterTotalAmount(character.TemplateId, prizes);
			}

			if (source is ResourceGachaPrizeModel resource)
			{
				return CalculateResourceTotalAmount(resource.ResourceId, prizes);
			}

			if (source is ItemGachaPrizeModel item)
			{
				return CalculateItemTotalAmount(item.TemplateId, prizes);
			}

			if (source is ItemFragmentGachaPrizeModel itemFragment)
			{
				return CalculateItemFragmentTotalAmount(itemFragment.TemplateId, prizes);
			}

			return 0;
		}

		/// <summary>
		/// Sums Amount over the character prizes whose TemplateId equals characterType. Prizes of
		/// other types and other ids are skipped.
		/// </summary>
		private static int CalculateCharacterTotalAmount(string characterType, IEnumerable<GachaPrizeModel> prizes)
		{
			var totalAmount = 0;

			foreach (var prize in prizes)
			{
				if (!(prize is CharacterGachaPrizeModel typedPrize))
				{
					continue;
				}

				if (typedPrize.TemplateId != characterType)
				{
					continue;
				}

				totalAmount += typedPrize.Amount;
			}

			return totalAmount;
		}

		/// <summary>
		/// Same summing pattern as the character version, keyed on ResourceId instead of
		/// TemplateId.
		/// </summary>
		private static int CalculateResourceTotalAmount(string resourceId, IEnumerable<GachaPrizeModel> prizes)
		{
			var totalAmount = 0;

			foreach (var prize in prizes)
			{
				if (!(prize is ResourceGachaPrizeModel typedPrize))
				{
					continue;
				}

				if (typedPrize.ResourceId != resourceId)
				{
					continue;
				}

				totalAmount += typedPrize.Amount;
			}

			return totalAmount;
		}
		
		private static int CalculateItemTotalAmount(string itemType, IEnumerable<GachaPrizeModel> prizes)
		{
			var totalAmount = 0;

			foreach (var prize in prizes)
			{
				if (!(prize is ItemGachaPrizeModel typedPrize))
				{
					continue;
				}

				if (typedPrize.TemplateId != itemType)
				{
					continue;
				}

				totalAmount += typedPrize.Amount;
			}

			return totalAmount;
		}
		
		/// <summary>
		/// Same summing pattern, applied to item fragment prizes and their TemplateId.
		/// </summary>
		private static int CalculateItemFragmentTotalAmount(string itemFragmentType, IEnumerable<GachaPrizeModel> prizes)
		{
			var totalAmount = 0;

			foreach (var prize in prizes)
			{
				if (!(prize is ItemFragmentGachaPrizeModel typedPrize))
				{
					continue;
				}

				if (typedPrize.TemplateId != itemFragmentType)
				{
					continue;
				}

				totalAmount += typedPrize.Amount;
			}

			return totalAmount;
		}
	}
}
