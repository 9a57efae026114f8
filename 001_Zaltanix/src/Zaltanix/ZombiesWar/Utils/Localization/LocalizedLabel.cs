/*
 * Writes the text for key from category's sheet into the TextMeshProUGUI on the same object, in
 * Start and again on each Localize call.
 */
using TMPro;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Localization
{
    /// <summary>
    /// Shows the text of its key on the label beside it.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalizedLabel : MonoBehaviour
    {
        public string key;
        public LocalizationSystem.ECategory category = LocalizationSystem.ECategory.UI;

        protected TextMeshProUGUI Label
        {
            // Looked up on every access, not cached; RequireComponent keeps one present.
            get { return GetComponent<TextMeshProUGUI>(); }
        }

        protected virtual void Start()
        {
            Localize();
        }

        public void Localize()
        {
            Label.text = LocalizationSystem.Localize(key, category);
        }

        public void SetKeyAndLocalize(string newKey)
        {
            key = newKey;
            Localize();
        }
    }
}
