using zaltanix.corebase;
using Zaltanix.Core.Analytics;
using Zaltanix.ZombiesWar.Characters;
using Zenject;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
    /// <summary>
    /// Character prize built from a character fragment item; Amount and AmountDelta count
    /// fragments.
    /// </summary>
    public class CharacterGachaPrizeModel : GachaPrizeModel
    {
        [Inject] IGameStaticModel _gameStaticModel;
        [Inject] IAnalyticsProvider _analyticsProvider;
        public CharacterGachaPrizeModel(string id, string dataId, string templateId, string fragmentItemDataId, int totalAmount, int amountDelta, bool isNew)
            : base(id)
        {
            DataId = dataId;
            TemplateId = templateId;
            Amount = totalAmount;
            AmountDelta = amountDelta;
            IsNew = isNew;
            FragmentItemDataId = fragmentItemDataId;
        }

        public override EType Type
        {
            get { return EType.Character; }
        }

        public override ERarity Rarity
        {
            get
            {
                // Falls back to Common when the template is not a ZombiesWar character, so an
                // unknown id never throws here.
                var staticModel = _gameStaticModel.GetCharacter(TemplateId) as ZombiesWarCharacterStaticModel;
                return staticModel != null ? staticModel.Rarity : ERarity.Common;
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
        
        /// <summary>
        /// DataId of the fragment item this is unlocked by
        /// </summary>
        public string FragmentItemDataId { get; private set; }
    }
}
