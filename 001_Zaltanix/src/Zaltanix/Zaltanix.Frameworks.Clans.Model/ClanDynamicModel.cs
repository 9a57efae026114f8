using System.Collections.Generic;

namespace Zaltanix.Frameworks.Clans.Model
{
    /// <summary>
    /// A clan as the server sends it; visuals names the parts of its shield (ShieldBase,
    /// ColorShield...).
    /// </summary>
    public class ClanDynamicModel
    {
        public string name;
        public string description;
        public int score;
        public string[] members = new string[0];
        public int max_members;
        public string country_code;
        public Dictionary<string, string> visuals;
    }
}
