// Stand-in for the game's own server: in-app purchases and sales, chests and gacha offers and their prizes; the
// player's dynamic data carries the sales and playerChests.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using zaltanix.coreserver.calls;

namespace GameServer
{
    public partial class GameState
    {
        private class Chest
        {
            public string id;
            public string templateId;
            public string arena;
            public bool isOpening;
            public DateTime startOpenTime;
            public DateTime finishOpenTime;
        }

        private readonly Dictionary<string, Dictionary<string, Chest>> _chests = new Dictionary<string, Dictionary<string, Chest>>();

        private void AddEconomyCommands()
        {
            _commands["/InApp/PurchaseSale"] = (u, p, d) => PurchaseInApp(u, _settings.sales.GetValueOrDefault((string)p["id"] ?? ""), p, d);
            _commands["/InApp/Purchase"] = (u, p, d) => PurchaseInApp(u, (string)p["id"], p, d);
            _commands["/Chest/StartOpen"] = StartOpenChest;
            _commands["/Chest/Open"] = OpenChest;
            _commands["/InGame/Purchase"] = PurchaseGachaInGame;
            _commands["/Chest/Remove"] = (u, p, d) => ChestsOf(u).Remove((string)p["id"] ?? "") ? ErrorCodes.None : ErrorCodes.ChestDoesNotExist;
        }

        private void AddEconomyDynamic(User user, JObject dynamic)
        {
            var sales = new JObject();
            foreach (var sale in _settings.sales)
            {
                sales[sale.Key] = new JObject { ["id"] = sale.Key, ["inapp_id"] = sale.Value };
            }
            dynamic["sales"] = sales;
            dynamic["playerChests"] = JObject.FromObject(ChestsOf(user));
            AddQuestsDynamic(user, dynamic);
        }

        private Dictionary<string, Chest> ChestsOf(User user)
        {
            Dictionary<string, Chest> chests;
            if (!_chests.TryGetValue(user.id_user, out chests))
            {
                chests = new Dictionary<string, Chest>();
                foreach (var template in _settings.startingChests)
                {
                    var chest = new Chest { id = Guid.NewGuid().ToString("N"), templateId = template, arena = user.arena_rank };
                    chests[chest.id] = chest;
                }
                _chests[user.id_user] = chests;
            }
            return chests;
        }

        /// <summary>
        /// An in-app entry, bought as itself or as the sale that names it, is granted only with a receipt
        /// the store gave for it; it gives amount1 of the resource the entry's id starts with (gems_1 gives gems).
        /// </summary>
        private int PurchaseInApp(User user, string inAppId, JObject p, JObject data)
        {
            var inApp = _static["inapps"]?[inAppId ?? ""];
            if (inApp == null)
                return ErrorCodes.BadParameters;
            if (!((string)p["receipt"] ?? "").StartsWith((string)inApp["sku"] + ":"))
                return ErrorCodes.PurchaseNotPaid;
            var resource = inAppId.Split('_')[0];
            Grant(user, resource, (int)inApp["amount1"]);
            data["prizes"] = new JArray(ResourcePrize(resource, (int)inApp["amount1"]));
            return ErrorCodes.None;
        }

        /// <summary>
        /// Unlocking takes one of the player's trucks not already unlocking a chest.
        /// </summary>
        private int StartOpenChest(User user, JObject p, JObject data)
        {
            Chest chest;
            if (!ChestsOf(user).TryGetValue((string)p["id"] ?? "", out chest))
                return ErrorCodes.ChestDoesNotExist;
            int unlocking = 0;
            foreach (var other in ChestsOf(user).Values)
            {
                if (other.isOpening && other.finishOpenTime > Now.UtcDateTime) unlocking++;
            }
            int trucks;
            user.resources.TryGetValue("trucks", out trucks);
            if (chest.isOpening || unlocking >= trucks)
                return ErrorCodes.NotEnoughResources;
            chest.isOpening = true;
            chest.startOpenTime = Now.UtcDateTime;
            chest.finishOpenTime = chest.startOpenTime.AddSeconds((int)_static["chests"][chest.templateId]["time_to_open"]);
            return ErrorCodes.None;
        }

        /// <summary>
        /// An unlocked chest opens for free, as does one opened with a video; otherwise it costs a
        /// gem per seconds_per_gem of unlock time left. Its gacha's guaranteed resources are given.
        /// </summary>
        private int OpenChest(User user, JObject p, JObject data)
        {
            Chest chest;
            if (!ChestsOf(user).TryGetValue((string)p["id"] ?? "", out chest))
                return ErrorCodes.ChestDoesNotExist;
            var template = _static["chests"][chest.templateId];
            double left = chest.isOpening ? (chest.finishOpenTime - Now.UtcDateTime).TotalSeconds : (int)template["time_to_open"];
            var mode = (string)p["mode"];
            if (mode != "finish" && mode != "instant" && mode != "finishInstant" && mode != "video")
                return ErrorCodes.BadParameters;
            if (mode == "finish" && (!chest.isOpening || left > 0))
                return ErrorCodes.ChestNotReady;
            if ((mode == "instant" || mode == "finishInstant") && left > 0
                && !Spend(user, _settings.premiumResource, (int)Math.Ceiling(left / Math.Max(1, (int)template["seconds_per_gem"]))))
                return ErrorCodes.NotEnoughResources;

            ChestsOf(user).Remove(chest.id);
            data["prizes"] = GrantGacha(user, (string)template["gacha"]);
            return ErrorCodes.None;
        }

        /// <summary>
        /// An in-game offer that names a gacha gives the gacha's prizes for its amount of the
        /// premium resource; any other offer is sold as the core sells it.
        /// </summary>
        private int PurchaseGachaInGame(User user, JObject p, JObject data)
        {
            var offer = _static["ingames"]?[(string)p["id"] ?? ""];
            if (offer?["gacha"] == null)
                return PurchaseInGame(user, p, data);
            if (!Spend(user, _settings.premiumResource, (int)offer["amount"]))
                return ErrorCodes.NotEnoughResources;
            data["prizes"] = GrantGacha(user, (string)offer["gacha"]);
            return ErrorCodes.None;
        }

        /// <summary>
        /// Gives the gacha's guaranteed resources and characters and answers them as prizes.
        /// </summary>
        private JArray GrantGacha(User user, string gachaId)
        {
            var gacha = _static["gachas"][gachaId];
            var prizes = new JArray();
            var resources = gacha["guaranteed_resource"] as JArray ?? new JArray();
            for (int i = 0; i < resources.Count; i++)
            {
                int amount = (int)gacha["guaranteed_resource_amount"][i];
                Grant(user, (string)resources[i], amount);
                var prize = ResourcePrize((string)resources[i], amount);
                prize["characters_created"] = new JArray();
                prize["items_created"] = new JArray();
                prizes.Add(prize);
            }
            GrantCharacterPrizes(user, gacha, prizes);
            return prizes;
        }
    }
}
