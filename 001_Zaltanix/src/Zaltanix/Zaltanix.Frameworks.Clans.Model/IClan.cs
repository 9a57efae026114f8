/*
 * Read access to a clan's server data, with its shield part values looked up by id and the raw
 * data also exposed.
 */
using System.Collections.Generic;

namespace Zaltanix.Frameworks.Clans.Model
{
    public interface IClan
    {
        ClanDynamicModel Data { get; }
        string Name { get; }
        string Description { get; }
        int Score { get; }
        IEnumerable<string> Members { get; }
        int MaxMembers { get; }
        string CountryCode { get; }
        string GetVisualValue(string id);
    }
}
