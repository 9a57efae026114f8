/*
 * Abstract base for gacha prizes: each holds a string id while subclasses supply type and rarity,
 * and nested Zenject factories build prizes from server prize data, from another prize, or from a
 * prize plus an integer.
 */
using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.gachas;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
    public abstract class GachaPrizeModel : IModel, IRarityRelated
    {
        public abstract EType Type { get; }
        public string Id { get; set; }
        public abstract ERarity Rarity { get; }

        public GachaPrizeModel(string id)
        {
            Id = id;
        }

        public GachaPrizeModel(GachaPrizesModel prize)
        {
            // The id is taken from the server record's json field as is.
            Id = prize.json;
        }

        /// <summary>
        /// Any unlisted gacha type falls back to None, like empty, instead of throwing.
        /// </summary>
        public static EType ConvertToType(GachaType gachaType) => gachaType switch
        {
            GachaType.empty => EType.None,
            GachaType.item => EType.Item,
            GachaType.resource => EType.Resource,
            GachaType.character => EType.Character,
            _ => EType.None
        };

        public class Factory : Zenject.Factory<GachaPrizesModel, GachaPrizeModel>
        {
        }

        public class CopyFactory : Zenject.Factory<GachaPrizeModel, GachaPrizeModel>
        {

        }

        public class OverrideFactory : Zenject.Factory<GachaPrizeModel, int, GachaPrizeModel>
        {

        }
    }
}
