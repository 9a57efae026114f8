using TMPro;
using UnityEngine;

namespace zaltanix.ui
{
    /// <summary>
    /// The popup kept up while the game waits, with a line saying what for.
    /// </summary>
    public class LoadingPopup : PopupMenu
    {
        [SerializeField] private TextMeshProUGUI _descriptionLabel;

        public void SetDescription(string description)
        {
            _descriptionLabel.text = description;
        }
    }
}
