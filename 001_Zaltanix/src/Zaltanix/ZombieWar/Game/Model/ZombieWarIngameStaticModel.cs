/*
 * Reads chest card ranges from in-game static data, with one underscore-separated string for each
 * arena variant.
 */
using zaltanix.corebase;
using UnityEngine;

namespace Zaltanix.ZombieWar.Game.Model
{
	public class ZombieWarIngameStaticModel : InGameStaticModel
	{

		public string[] shop_chest_cards;
		public string[] gold_amounts;

		/// <summary>
		/// An arena variant past the end uses the last entry. For "1-2_3-5", rarity 1 returns
		/// "3-5"; a missing rarity or an empty list returns "0-0".
		/// </summary>
		public string GetChestCardsByRarity(int arenaVariant, int rarity)
		{
			if (shop_chest_cards.Length <= 0)
				return "0-0";

			if (arenaVariant >= shop_chest_cards.Length)
				arenaVariant = shop_chest_cards.Length - 1;

			var rarityData = shop_chest_cards[arenaVariant].Split('_');

			if (rarity >= rarityData.Length)
				return "0-0";
			
			return rarityData[rarity];
		}
	}
}
