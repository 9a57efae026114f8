using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// The user's account as the server sends it: identity, rating, clan and resources. The
    /// reactive values let views follow changes.
    /// </summary>
    public class UserModel
    {
        public string id_user;
        [JsonConverter(typeof(ReactivePropertyConverter<string>))]
        public ReactiveProperty<string> nick = new ReactiveProperty<string>();
        [JsonConverter(typeof(ReactivePropertyConverter<int>))]
        public ReactiveProperty<int> elo = new ReactiveProperty<int>();
        public string arena_rank;
        public string clanId;
        public string clanName;
        public IDictionary<string, string> clanVisuals;
        [JsonConverter(typeof(ReactiveValuesConverter<int>))]
        public Dictionary<string, ReactiveProperty<int>> resources = new Dictionary<string, ReactiveProperty<int>>();

        /// <summary>
        /// True once the account is linked to the device's social network account.
        /// </summary>
        public bool linked;

        [JsonIgnore]
        public string Id
        {
            get { return id_user; }
            set { id_user = value; }
        }

        [JsonIgnore]
        public bool IsUserModelLinked
        {
            get { return linked; }
        }
    }
}
