namespace Zaltanix.ZombiesWar.Utils.Localization
{
    /// <summary>
    /// A label whose text is a format string: the values given fill its placeholders.
    /// </summary>
    public class FormattedLocalizedLabel : LocalizedLabel
    {
        public void Localize(params object[] values)
        {
            Label.text = string.Format(LocalizationSystem.Localize(key, category), values);
        }
    }
}
