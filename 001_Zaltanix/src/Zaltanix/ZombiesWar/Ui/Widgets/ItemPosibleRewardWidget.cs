using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>
    /// One line of what a chest may give: an icon, picked by name among the widget's sprites, and
    /// the amount or range.
    /// </summary>
    public class ItemPosibleRewardWidget : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _amountLabel;
        [SerializeField] private Sprite[] _icons;

        public void Set(string icon, string amount)
        {
            _icon.sprite = Array.Find(_icons, sprite => sprite != null && sprite.name == icon);
            _amountLabel.text = amount;
        }
    }
}
