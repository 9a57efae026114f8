/*
 * Extends the base user model with a win streak, two gold counters, a battle token, free trucks
 * and three saved squads. CurrentSquadIndex selects the squad that CurrentSquad returns.
 */
using zaltanix.corebase.user;
using Zaltanix.ZombiesWar.Base;
using Newtonsoft.Json;
using NotificationsCenter.Data;
using UniRx;

namespace Zaltanix.ZombiesWar.User
{
    public class ZombiesWarUserModel : UserModel
    {
        internal int CurrentSquadIndex;

        /// <summary>
        /// A null JSON value leaves the current value unchanged.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public int streak;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public int last_sched_gold;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public int last_extra_gold;

        public string lastBattleToken;

        [JsonProperty]
        internal string[][] squads = new string[3][];

        public ReactiveProperty<int> FreeTrucks = new ReactiveProperty<int>();

        /// <summary>
        /// An index at or past the end gives null here and "" from getSquadMember, and setSquad
        /// ignores it.
        /// </summary>
        public string[] getSquad(int squad)
        {
            if(squad < squads.Length)return squads[squad];
            return null;
        }

        public string getSquadMember(int squad, int member)
        {
            var members = getSquad(squad);
            if (members != null)
            {
                if (member < members.Length)
                {
                    return members[member];
                }

                return "";
            }

            return "";
        }

        internal void setSquad(int squad, string[] members)
        {
            if(squad < squads.Length)squads[squad] = members;
        }

        /// <summary>
        /// Replaces the whole array, so the number of squads may change.
        /// </summary>
        internal void setAllSquads(string[][] allSquads)
        {
            squads = allSquads;
        }

        /// <summary>
        /// Indexes directly, so both indices must be valid and the squad must already be assigned.
        /// </summary>
        internal void setSquadMember(int squad, int position, string member)
        {
            squads[squad][position] = member;
        }

        public string[] CurrentSquad
        {
            get
            {
                if (CurrentSquadIndex < squads.Length)
                {
                    return squads[CurrentSquadIndex];
                }
                return null;
            }
        }

        public int gameplayLevel { get; set; }
    }
}
