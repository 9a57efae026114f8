// Stand-in for the game's own server: a gacha's character prizes. A character's fragments are an item of the static data
// (GameStaticModel.json items) naming the character in fragment_character.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameState
    {
        private readonly Random _random = new Random();

        /// <summary>
        /// Each of the gacha's guaranteed_characters_rarity gives its guaranteed_characters_amount of fragments of one
        /// character of that rarity that has a fragment item; a character the player lacks joins at level 0.
        /// </summary>
        private void GrantCharacterPrizes(User user, JToken gacha, JArray prizes)
        {
            var rarities = gacha["guaranteed_characters_rarity"] as JArray ?? new JArray();
            for (int i = 0; i < rarities.Count; i++)
            {
                var fragments = ((JObject)_static["items"]).Properties().Select(item => item.Value)
                    .Where(item => (string)_static["characters"][(string)item["fragment_character"] ?? ""]?["rarity"] == (string)rarities[i]).ToList();
                if (fragments.Count == 0)
                    continue;
                var fragment = fragments[_random.Next(fragments.Count)];
                var templateId = (string)fragment["fragment_character"];
                int amount = (int)gacha["guaranteed_characters_amount"][i];
                Character character;
                bool isNew = !user.characters.TryGetValue(templateId, out character);
                if (isNew)
                    user.characters[templateId] = character = new Character { id = templateId, templateId = templateId };
                character.fragments += amount;
                prizes.Add(new JObject
                {
                    ["Type"] = "item", ["json"] = fragment["id"], ["value"] = amount, ["is_new"] = isNew,
                    ["characters_created"] = new JArray(character.id), ["items_created"] = new JArray()
                });
            }
        }
    }
}
