using System.Collections.Generic;

namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// A game design event: its name under a path of groups, with optional parameters and value.
    /// </summary>
    public class DesignEvent : AnalyticsEvent
    {
        public readonly string Name;
        public readonly Dictionary<string, string> Parameters;
        public readonly IEnumerable<string> Groups;
        public readonly float? Value;

        public DesignEvent(string name, Dictionary<string, string> parameters = null, IEnumerable<string> groups = null, float? value = null)
        {
            Name = name;
            Parameters = parameters;
            Groups = groups;
            Value = value;
        }
    }
}
