/*
 * Extends the base item model with a rarity plus fragment character and fragment item ids, all
 * read from JSON.
 */
using zaltanix.corebase;
using Newtonsoft.Json;

namespace Zaltanix.ZombiesWar.Model.Items
{
    public class ItemStaticModel : zaltanix.corebase.ItemStaticModel
    {
	    [JsonProperty ("rarity")]
	    public ERarity Rarity;
	    [JsonProperty ("fragment_character")]
	    public string FragmentCharacter;
	    [JsonProperty ("fragment_item")]
	    public string FragmentItem;
    }
}
