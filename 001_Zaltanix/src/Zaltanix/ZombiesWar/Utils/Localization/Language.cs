/*
 * On the first lookup, loads a table of sheet, then key, then text from the Resources/Localization
 * text asset with Json.NET, and keeps it for every later lookup. Get and Has both go through
 * TryGet.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Localization
{
    /// <summary>
    /// The texts of the game's one language, by sheet and key, loaded once from Resources/Localization.
    /// A missing key reads as the key itself.
    /// </summary>
    public static class Language
    {
        private const string ResourcePath = "Localization";

        private static Dictionary<string, Dictionary<string, string>> _sheets;

        public static string Get(string key, string sheet = "UI")
        {
            string text;
            return TryGet(key, sheet, out text) ? text : key;
        }

        public static bool Has(string key, string sheet)
        {
            string text;
            return TryGet(key, sheet, out text);
        }

        private static bool TryGet(string key, string sheet, out string text)
        {
            text = null;
            if (_sheets == null)
            {
                var asset = Resources.Load<TextAsset>(ResourcePath);
                // When deserializing yields null, an empty table is kept, so every lookup then
                // reports missing instead of failing.
                _sheets = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text ?? "")
                    ?? new Dictionary<string, Dictionary<string, string>>();
            }

            Dictionary<string, string> texts;
            // A null key or an unknown sheet reads as missing; Get then returns the key itself,
            // null included.
            return key != null && _sheets.TryGetValue(sheet, out texts) && texts.TryGetValue(key, out text);
        }
    }
}
