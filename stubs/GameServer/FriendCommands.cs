// Stand-in for the game's own server: friends. An invitation names the other player by "id"; accepting it
// makes both friends; the player's dynamic data carries friends and suggestedFriends (the invitations received).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using zaltanix.coreserver.calls;

namespace GameServer
{
    public partial class GameState
    {
        private readonly Dictionary<string, HashSet<string>> _friends = new Dictionary<string, HashSet<string>>();
        private readonly Dictionary<string, HashSet<string>> _invitations = new Dictionary<string, HashSet<string>>();

        private static HashSet<string> Of(Dictionary<string, HashSet<string>> table, string idUser)
        {
            HashSet<string> set;
            if (!table.TryGetValue(idUser, out set))
                table[idUser] = set = new HashSet<string>();
            return set;
        }

        private void AddFriendCommands()
        {
            _commands["/Friends/Refresh"] = (u, p, d) => ErrorCodes.None;
            _commands["/Friends/Invite"] = (u, p, d) => WithOther(u, p, other => Of(_invitations, other).Add(u.id_user));
            _commands["/Friends/Cancel"] = (u, p, d) => WithOther(u, p, other => Of(_invitations, other).Remove(u.id_user));
            _commands["/Friends/Accept"] = (u, p, d) => WithOther(u, p, other =>
                Of(_invitations, u.id_user).Remove(other) && Of(_friends, u.id_user).Add(other) | Of(_friends, other).Add(u.id_user));
            _commands["/Friends/Remove"] = (u, p, d) => WithOther(u, p, other =>
                Of(_friends, u.id_user).Remove(other) & Of(_friends, other).Remove(u.id_user));
        }

        /// <summary>Runs the change on the other player the call names; fails when there is none or nothing changed.</summary>
        private int WithOther(User user, JObject p, System.Func<string, bool> change)
        {
            var other = (string)p["id"];
            if (other == null || other == user.id_user || !_usersById.ContainsKey(other))
                return ErrorCodes.UserDoesNotExist;
            return change(other) ? ErrorCodes.None : ErrorCodes.BadParameters;
        }

        private void AddFriendsDynamic(User user, JObject dynamic)
        {
            var friends = new JObject();
            foreach (var id in Of(_friends, user.id_user))
                friends[id] = new JObject { ["id_user"] = id, ["nick"] = _usersById[id].nick };
            var suggested = new JObject();
            foreach (var id in Of(_invitations, user.id_user))
                suggested[id] = new JObject { ["id_user"] = id, ["nick"] = _usersById[id].nick };
            dynamic["friends"] = friends;
            dynamic["suggestedFriends"] = suggested;
        }
    }
}
