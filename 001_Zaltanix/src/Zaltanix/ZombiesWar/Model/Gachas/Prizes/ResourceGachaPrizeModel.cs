using zaltanix.corebase;
using Zaltanix.ZombiesWar.Model.Items;
using Zenject;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
    /// <summary>
    /// Prize for a resource amount; rarity is derived from the resource static.
    /// </summary>
    public class ResourceGachaPrizeModel : GachaPrizeModel
    {
        [Inject] IGameStaticModel _gameStaticModel;
        public ResourceGachaPrizeModel(string id, string resourceId, int totalAmount, int amountDelta)
            : base(id)
        {
            ResourceId = resourceId;
            Amount = totalAmount;
            AmountDelta = amountDelta;
        }
        
        public override EType Type
        {
            get { return EType.Resource; }
        }

        public override ERarity Rarity
        {
            get
            {
                // A missing resource static makes the checks below throw a null reference.
                var resourceStaticModel = _gameStaticModel.GetResource(ResourceId);
                
                // Premium is checked first, so a premium resource stays Premium whatever its id.
                if (resourceStaticModel.premium)
                    return ERarity.Premium;
                
                // This one resource id is shown as Rare; all other non premium resources are
                // Common.
                if (resourceStaticModel.id == "characters_currency")
                    return ERarity.Rare;
                
                return ERarity.Common;
            }
        }
        
        /// <summary>
        /// Template ID of the resource reward.
        /// </summary>
        public string ResourceId { get; private set; }

        
        /// <summary>
        /// How many resources does the player have.
        /// </summary>
        public int Amount { get; private set; }
        
        
        /// <summary>
        /// How many resources did the player win in this instance of Gacha.
        /// </summary>
        public int AmountDelta { get; private set; }
        
    }
}
