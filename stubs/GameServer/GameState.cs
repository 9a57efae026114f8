// Stand-in for the game's own server: the users it keeps in memory and the work each call asks.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using zaltanix.coreserver.calls;

namespace GameServer
{
    public partial class GameState
    {
        private readonly Settings _settings;
        private readonly JObject _static;
        private readonly Dictionary<string, User> _usersById = new Dictionary<string, User>();
        private readonly Dictionary<string, User> _usersByDevice = new Dictionary<string, User>();
        private readonly Dictionary<string, User> _usersBySession = new Dictionary<string, User>();
        private readonly Dictionary<string, string> _links = new Dictionary<string, string>();
        private readonly Dictionary<string, Func<User, JObject, JObject, int>> _commands;
        private long _clockOffset;

        /// <summary>The server's clock: the machine's, moved on by /Clock/Advance.</summary>
        private DateTimeOffset Now => DateTimeOffset.UtcNow.AddSeconds(_clockOffset);

        /// <param name="staticData">The game's own definitions (GameStaticModel.json): config, arenas, chapters, characters, items,
        /// resources, buildings, chests, gachas, quests and quest groups, in-app and in-game offers.</param>
        public GameState(Settings settings, JObject staticData)
        {
            _settings = settings;
            _static = staticData;
            _commands = new Dictionary<string, Func<User, JObject, JObject, int>>
            {
                { "/Battle/Start", (u, p, d) => StartBattle(u, p, d, "ranked") },
                { "/Battle/StartSolo", (u, p, d) => StartBattle(u, p, d, "solo") },
                { "/Battle/StartCampaign", (u, p, d) => StartBattle(u, p, d, "campaign") },
                { "/Battle/End", (u, p, d) => EndBattle(u, p, d, "ranked") },
                { "/Battle/EndSolo", (u, p, d) => EndBattle(u, p, d, "solo") },
                { "/Battle/EndCampaign", (u, p, d) => EndBattle(u, p, d, "campaign") },
                { "/Battle/Cancel", CancelBattle },
                { "/User/CheckLink", CheckLink },
                { "/User/UpdateLink", UpdateLink },
                { "/User/UpdateSquads", UpdateSquads },
                { "/User/ConvertResourceWithoutLimit", ConvertResource },
                { "/Progress/Set", SetProgress },
                { "/Character/LevelUp", LevelUpCharacter },
                { "/Quests/Claim", ClaimQuest },
                { "/Quests/Refresh", RefreshQuests },
                { "/Clock/Advance", (u, p, d) => { _clockOffset += (long?)p["seconds"] ?? 0; return ErrorCodes.None; } },
            };
            AddEconomyCommands();
            AddFriendCommands();
        }

        /// <summary>Answers one call: {errorCode, time, data, user}.</summary>
        public JObject Handle(string command, JObject parameters)
        {
            var data = new JObject();
            User user = null;
            int error;
            if (command == "/User/Register")
            {
                error = Register(parameters, data, out user);
                ProduceLives(user);
            }
            else if (!_commands.ContainsKey(command))
            {
                error = ErrorCodes.UnknownCommand;
            }
            else if (!_usersBySession.TryGetValue((string)parameters["session"] ?? "", out user))
            {
                error = ErrorCodes.UserDoesNotExist;
            }
            else
            {
                ProduceLives(user);
                error = _commands[command](user, parameters, data);
            }

            var reply = new JObject
            {
                ["errorCode"] = error,
                ["time"] = Now.ToUnixTimeSeconds(),
                ["data"] = data
            };
            if (error == ErrorCodes.None && user != null)
            {
                reply["user"] = JObject.FromObject(user);
                reply["dynamic"] = new JObject
                {
                    ["main_player"] = JObject.FromObject(user.main_player),
                    ["characters"] = JObject.FromObject(user.characters),
                    ["progress"] = JObject.FromObject(user.progress),
                    ["quests"] = JObject.FromObject(user.quests),
                    ["buildings"] = JObject.FromObject(user.buildings)
                };
                AddEconomyDynamic(user, (JObject)reply["dynamic"]);
                AddFriendsDynamic(user, (JObject)reply["dynamic"]);
            }
            return reply;
        }

        private int Register(JObject p, JObject data, out User user)
        {
            var device = (string)p["device"] ?? Guid.NewGuid().ToString();
            if (!_usersByDevice.TryGetValue(device, out user))
            {
                user = new User
                {
                    id_user = Guid.NewGuid().ToString("N"),
                    device = device,
                    elo = _settings.startingElo,
                    resources = new Dictionary<string, int>(_settings.startingResources),
                };
                user.nick = "Player" + user.id_user.Substring(0, 6);
                user.arena_rank = ((JObject)_static["arenas"]).Properties().First().Name;
                user.main_player = new Character { id = Guid.NewGuid().ToString("N"), templateId = _settings.mainPlayerTemplate };
                // A player holds one character of each template, under the template's id: squads and decks name them by it.
                foreach (var template in _settings.startingCharacters)
                {
                    var character = new Character { id = template, templateId = template };
                    user.characters[character.id] = character;
                }
                // Every preset the game offers holds the first starting characters, as many as a squad takes.
                var config = _static["config"]["config"];
                var squad = user.characters.Keys.Take((int)config["squad_size"]).ToArray();
                user.squads = Enumerable.Range(0, (int)config["squad_presets"]).Select(i => (string[])squad.Clone()).ToArray();
                user.buildings[LifeMine] = new Building { id = LifeMine, templateId = LifeMine, level = 1, lastProductionTime = (int)Now.ToUnixTimeSeconds() };
                _usersById[user.id_user] = user;
                _usersByDevice[device] = user;
            }
            var session = Guid.NewGuid().ToString("N");
            _usersBySession[session] = user;
            data["session"] = session;
            data["id_user"] = user.id_user;
            return ErrorCodes.None;
        }

        private int StartBattle(User user, JObject p, JObject data, string kind)
        {
            var battle = new Battle { token = Guid.NewGuid().ToString("N"), kind = kind, enemyElo = _settings.startingElo, arena = (string)p["arena"] };
            if (kind == "ranked")
            {
                User enemy;
                battle.enemyId = (string)p["enemyId"];
                if (battle.enemyId == null || !_usersById.TryGetValue(battle.enemyId, out enemy))
                    return ErrorCodes.UserDoesNotExist;
                battle.enemyElo = enemy.elo;
            }
            else if (kind == "solo")
            {
                battle.enemyElo = (int?)p["elo"] ?? _settings.startingElo;
            }
            else
            {
                battle.chapter = (string)p["chapter"];
                battle.level = (int?)p["level"] ?? 0;
                var chapter = _static["chapters"]?[battle.chapter ?? ""];
                if (chapter == null || battle.level < 0 || battle.level >= ((JArray)chapter["fuel_cost"]).Count)
                    return ErrorCodes.BadParameters;
                if (!Spend(user, "lives", (int)chapter["fuel_cost"][battle.level]))
                    return ErrorCodes.NotEnoughResources;
            }
            user.battle = battle;
            data["lastBattleToken"] = battle.token;
            return ErrorCodes.None;
        }

        private int EndBattle(User user, JObject p, JObject data, string kind)
        {
            var battle = user.battle;
            if (battle == null || battle.kind != kind || battle.token != (string)p["battleToken"])
                return ErrorCodes.BattleTokenInvalid;
            if (kind == "ranked" && (string)p["enemyId"] != battle.enemyId)
                return ErrorCodes.BattleTokenInvalid;
            user.battle = null;

            var victory = (string)p["victory"];
            double score = victory == "true" ? 1 : victory == "draw" ? 0.5 : 0;
            int gold = victory == "true" ? _settings.winGold : victory == "draw" ? _settings.drawGold : 0;
            int eloDelta = 0;
            var prizes = new JArray();
            CountBattle(user, battle, score);
            if (kind == "campaign")
            {
                var chapter = _static["chapters"][battle.chapter];
                gold = score == 1 ? (int)chapter["gold_reward"][battle.level] : 0;
                if (score == 1 && ProgressOf(user, battle.chapter).currentLevel < battle.level + 1)
                {
                    ProgressOf(user, battle.chapter).currentLevel = battle.level + 1;
                    var resource = (string)chapter["first_time_reward_resource"][battle.level];
                    var amount = (int)chapter["first_time_reward_amount"][battle.level];
                    Grant(user, resource, amount);
                }
            }
            else
            {
                double expected = 1 / (1 + Math.Pow(10, (battle.enemyElo - user.elo) / 400.0));
                eloDelta = (int)Math.Round(_settings.eloK * (score - expected));
                user.elo += eloDelta;
            }

            if (gold > 0)
            {
                Grant(user, "gold", gold);
                prizes.Insert(0, ResourcePrize("gold", gold));
            }
            data["eloDelta"] = eloDelta;
            // A campaign level's end menu shows the level's own rewards from the static data: its reply holds no prizes.
            if (kind != "campaign")
                data["battleEndGacha"] = prizes;
            return ErrorCodes.None;
        }

        private static JObject ResourcePrize(string resource, int amount)
        {
            return new JObject { ["Type"] = "resource", ["json"] = resource, ["value"] = amount, ["is_new"] = false };
        }

        /// <summary>
        /// An in-game offer costs its amount of the premium resource and gives amount_result of the
        /// resource its id starts with (gold_1 gives gold).
        /// </summary>
        private int PurchaseInGame(User user, JObject p, JObject data)
        {
            var offer = _static["ingames"]?[(string)p["id"] ?? ""];
            if (offer == null)
                return ErrorCodes.BadParameters;
            var resource = ((string)offer["id"]).Split('_')[0];
            if (!Spend(user, _settings.premiumResource, (int)offer["amount"]))
                return ErrorCodes.NotEnoughResources;
            int amount = (int?)offer["amount_result"] ?? 1;
            Grant(user, resource, amount);
            data["prizes"] = new JArray(ResourcePrize(resource, amount));
            return ErrorCodes.None;
        }

        /// <summary>
        /// A completed, unclaimed quest of the player gives its rewards once.
        /// </summary>
        private int ClaimQuest(User user, JObject p, JObject data)
        {
            Quest quest;
            if (!user.quests.TryGetValue((string)p["quest"] ?? "", out quest) || !quest.completed || quest.claimed)
                return ErrorCodes.BadParameters;
            quest.claimed = true;
            var gacha = new JArray();
            for (int i = 0; i < quest.reward_resource.Length; i++)
            {
                Grant(user, quest.reward_resource[i], quest.reward_amount[i]);
                gacha.Add(ResourcePrize(quest.reward_resource[i], quest.reward_amount[i]));
            }
            data["questGachaReward"] = new JObject { ["gacha"] = gacha };
            return ErrorCodes.None;
        }

        private int CancelBattle(User user, JObject p, JObject data)
        {
            user.battle = null;
            return ErrorCodes.None;
        }

        private int CheckLink(User user, JObject p, JObject data)
        {
            string idUser;
            if (!_links.TryGetValue((string)p["id"] ?? "", out idUser))
                return ErrorCodes.SocialNetworkLinkDoesNotExist;
            data["id_user"] = idUser;
            return ErrorCodes.None;
        }

        private int UpdateLink(User user, JObject p, JObject data)
        {
            if ((string)p["idUser"] != user.id_user || p["id"] == null)
                return ErrorCodes.BadParameters;
            _links[(string)p["id"]] = user.id_user;
            return ErrorCodes.None;
        }

        private int UpdateSquads(User user, JObject p, JObject data)
        {
            var squads = p["squads"] as JArray;
            if (squads == null)
                return ErrorCodes.BadParameters;
            user.squads = squads.ToObject<string[][]>();
            return ErrorCodes.None;
        }

        private int ConvertResource(User user, JObject p, JObject data)
        {
            var resource = (string)p["resource"];
            int amount = (int?)p["amount"] ?? 0;
            var rate = _static["resources"]?[resource ?? ""]?["premium_per_unit"];
            if (rate == null || amount <= 0)
                return ErrorCodes.BadParameters;
            int cost = (int)Math.Ceiling(amount * (double)rate);
            if (!Spend(user, _settings.premiumResource, cost))
                return ErrorCodes.NotEnoughResources;
            Grant(user, resource, amount);
            return ErrorCodes.None;
        }

        private int SetProgress(User user, JObject p, JObject data)
        {
            var chapter = (string)p["chapter"];
            if (chapter == null || p["currentLevel"] == null)
                return ErrorCodes.BadParameters;
            ProgressOf(user, chapter).currentLevel = (int)p["currentLevel"];
            return ErrorCodes.None;
        }

        /// <summary>
        /// Levels count from 0 up to the template's max_level; reaching a level takes the fragments its
        /// evolution_quantity names and levelUpGold for each level reached, and gives its xp_reward to the
        /// main player's fragments, its xp, which level it up as they reach its next evolution_quantity.
        /// </summary>
        private int LevelUpCharacter(User user, JObject p, JObject data)
        {
            Character character;
            if (!user.characters.TryGetValue((string)p["character_id"] ?? "", out character))
                return ErrorCodes.CharacterDoesNotExist;
            var template = _static["characters"][character.templateId];
            int next = character.level + 1, gold = _settings.levelUpGold * next;
            if (next > (int)template["max_level"])
                return ErrorCodes.BadParameters;
            int fragments = (int)template["evolution_quantity"][next];
            if (character.fragments < fragments || !Spend(user, "gold", gold))
                return ErrorCodes.NotEnoughResources;
            character.fragments -= fragments;
            character.level = next;
            var player = user.main_player;
            var playerTemplate = _static["characters"][player.templateId];
            player.fragments += (int?)template["xp_reward"]?[next] ?? 0;
            while (player.level < (int)playerTemplate["max_level"] && player.fragments >= (int)playerTemplate["evolution_quantity"][player.level + 1])
                player.level++;
            return ErrorCodes.None;
        }

        private static Progress ProgressOf(User user, string templateId)
        {
            Progress progress;
            if (!user.progress.TryGetValue(templateId ?? "", out progress))
            {
                progress = new Progress { templateId = templateId ?? "" };
                user.progress[progress.templateId] = progress;
            }
            return progress;
        }

        private static void Grant(User user, string resource, int amount)
        {
            int have;
            user.resources.TryGetValue(resource, out have);
            user.resources[resource] = have + amount;
        }

        private const string LifeMine = "LIFE_MINE";

        /// <summary>
        /// The life mine makes lives at its static hourly rate up to its storage; its last production time moves on by
        /// the lives made, or to now while the store is full.
        /// </summary>
        private void ProduceLives(User user)
        {
            var mine = user.buildings[LifeMine];
            var template = _static["buildings"][LifeMine];
            int now = (int)Now.ToUnixTimeSeconds(), storage = (int)template["resource_storage"][0];
            int period = 3600 / (int)template["resource_production"][0];
            user.resources.TryGetValue("lives", out int lives);
            if (lives >= storage)
            {
                mine.lastProductionTime = now;
                return;
            }
            int made = Math.Min((now - mine.lastProductionTime) / period, storage - lives);
            user.resources["lives"] = lives + made;
            mine.lastProductionTime = lives + made >= storage ? now : mine.lastProductionTime + made * period;
        }

        private static bool Spend(User user, string resource, int amount)
        {
            int have;
            user.resources.TryGetValue(resource, out have);
            if (have < amount)
                return false;
            user.resources[resource] = have - amount;
            return true;
        }
    }
}
