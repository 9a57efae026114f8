/*
 * Reads a clan's fields from its server data. AssociateWith must run first, since every property
 * dereferences Data.
 */
using System.Collections.Generic;

namespace Zaltanix.Frameworks.Clans.Model
{
    public class Clan : IClan
    {
        public ClanDynamicModel Data { get; private set; }

        public string Name { get { return Data.name; } }
        public string Description { get { return Data.description; } }
        public int Score { get { return Data.score; } }
        /// <summary>
        /// Exposes the data's own array rather than a copy.
        /// </summary>
        public IEnumerable<string> Members { get { return Data.members; } }
        public int MaxMembers { get { return Data.max_members; } }
        public string CountryCode { get { return Data.country_code; } }

        public void AssociateWith(ClanDynamicModel data)
        {
            Data = data;
        }

        /// <summary>
        /// The value of one shield part, or an empty text when the clan has none.
        /// </summary>
        public string GetVisualValue(string id)
        {
            string value;
            // A null visuals table and a missing key both give an empty string. A present key
            // whose value is null returns null.
            return Data.visuals != null && Data.visuals.TryGetValue(id, out value) ? value : string.Empty;
        }
    }
}
