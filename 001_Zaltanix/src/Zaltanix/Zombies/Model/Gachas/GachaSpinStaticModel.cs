/*
 * Extends the corebase gacha spin static model with plain public fields: a character count,
 * guaranteed resource and character arrays with their amounts, a texture string and a store
 * visibility flag.
 */
using zaltanix.corebase;

namespace Zaltanix.Zombies.Model.Gachas
{
    public class GachaSpinStaticModel : zaltanix.corebase.GachaSpinStaticModel
    {
        public int characters_amount;
        public string[] guaranteed_resource;
        public int[] guaranteed_resource_amount;
        public string[] guaranteed_characters_rarity;
        public int[] guaranteed_characters_amount;
        public string texture;
        public bool show_in_store;
    }
}
