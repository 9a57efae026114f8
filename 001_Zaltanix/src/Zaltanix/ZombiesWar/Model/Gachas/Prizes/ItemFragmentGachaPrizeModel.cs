using zaltanix.corebase;
using Zaltanix.Core.Analytics;
using Zaltanix.ZombiesWar.Model.Items;
using Zenject;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
    /// <summary>
    /// Prize for item fragments; always reports Common rarity.
    /// </summary>
    public class ItemFragmentGachaPrizeModel : GachaPrizeModel
    {
        [Inject] IAnalyticsProvider _analyticsProvider;
        
        public ItemFragmentGachaPrizeModel(string id, string dataId, string templateId, int totalAmount, int amountDelta, bool isNew)
            : base(id)
        {
            DataId = dataId;
            TemplateId = templateId;
            Amount = totalAmount;
            AmountDelta = amountDelta;
            IsNew = isNew;
        }

        public override EType Type
        {
            get { return EType.ItemFragment; }
        }

        public override ERarity Rarity
        {
            get
            {
                return ERarity.Common;
            }
        }
        
        /// <summary>
        /// Template ID of the prize this fragments unlocks.
        /// </summary>
        public string TemplateId { get; private set; }
        
        /// <summary>
        /// Data ID of the prize this fragments unlocks.
        /// </summary>
        public string DataId { get; private set; }
        
        /// <summary>
        /// How many fragments does the player have towards the item.
        /// </summary>
        public int Amount { get; private set; }
        
        /// <summary>
        /// How many fragments did the player win in this instance of Gacha.
        /// </summary>
        public int AmountDelta { get; private set; }
        
        /// <summary>
        /// Is this the first time that the player obtains this item? 
        /// </summary>
        public bool IsNew { get; private set; }
    }
}
