namespace Zaltanix.ZombiesWar.Utils.Localization
{
    /// <summary>
    /// Texts by key, read from the sheet named after the category.
    /// </summary>
    public static class LocalizationSystem
    {
        public enum ECategory
        {
            UI,
            CHESTS,
            Characters,
            SinglePlayer,
            Tutorial,
            Attributes
        }

        public static string Localize(string key, ECategory category = ECategory.UI)
        {
            return Language.Get(key, category.ToString());
        }

        public static bool HasKey(string key, ECategory category)
        {
            return Language.Has(key, category.ToString());
        }
    }
}
