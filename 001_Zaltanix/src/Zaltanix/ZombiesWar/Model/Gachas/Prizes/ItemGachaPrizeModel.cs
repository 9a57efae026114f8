using zaltanix.corebase;
using Zaltanix.Core.Analytics;
using Zaltanix.ZombiesWar.Model.Items;
using Zenject;
using ItemStaticModel = Zaltanix.ZombiesWar.Model.Items.ItemStaticModel;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
    /// <summary>
    /// Prize for a whole item; rarity comes from the item static model.
    /// </summary>
    public class ItemGachaPrizeModel : GachaPrizeModel
    {
        [Inject] IGameStaticModel _gameStaticModel;
        [Inject] IAnalyticsProvider _analyticsProvider;
        public ItemGachaPrizeModel(string id, string dataId, string templateId, int totalAmount, int amountDelta, bool isNew)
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
            get { return EType.Item; }
        }

        public override ERarity Rarity
        {
            get
            {
                // Falls back to Common when the template is missing or not a ZombiesWar item
                // static.
                var staticModel = _gameStaticModel.GetItem(TemplateId) as ItemStaticModel;
                return staticModel != null ? staticModel.Rarity : ERarity.Common;
            }
        }
        
        /// <summary>
        /// Template ID of the item prize.
        /// </summary>
        public string TemplateId { get; private set; }
        
        /// <summary>
        /// Data ID of the item prize.
        /// </summary>
        public string DataId { get; private set; }
        
        /// <summary>
        /// How many of this item does the player have.
        /// </summary>
        public int Amount { get; private set; }
        
        /// <summary>
        /// How many of this item did the player win in this instance of Gacha.
        /// </summary>
        public int AmountDelta { get; private set; }
        
        /// <summary>
        /// Is this the first time that the player obtains this item? 
        /// </summary>
        public bool IsNew { get; private set; }
    }
}
