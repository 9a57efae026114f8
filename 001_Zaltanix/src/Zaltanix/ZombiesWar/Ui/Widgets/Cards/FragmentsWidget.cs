/*
 * Shows progress toward an upgrade as a "count/needed" label and a slider. Once the count reaches
 * the requirement, the arrow, the bar and the bar background switch to the upgradeable colors.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Cards
{
    public class FragmentsWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _fragmentsLabel;
        [SerializeField] private Slider _fragmentsSlider;
        [SerializeField] private Image _arrowImage;
        [SerializeField] private Image _backgroundSlider;
        [SerializeField] private Image _barSlider;
        [SerializeField] private Color _upgradeableColor;
        [SerializeField] private Color _upgradeableBackgroundColor;
        [SerializeField] private Color _normalColor;
        [SerializeField] private Color _normalBackgroundColor;

        public void SetFragments(int fragmentsCount, int fragmentsNeeded)
        {
            if (fragmentsCount >= fragmentsNeeded)
            {
                _arrowImage.color = _upgradeableColor;
                _barSlider.color = _upgradeableColor;
                _backgroundSlider.color = _upgradeableBackgroundColor;
            }
            else
            {
                _arrowImage.color = _normalColor;
                _barSlider.color = _normalColor;
                _backgroundSlider.color = _normalBackgroundColor;
            }
            _fragmentsLabel.text = fragmentsCount + "/" + fragmentsNeeded;
            // Float division avoids integer truncation: 3 of 10 fills 0.3 of the bar. The clamp
            // means 15 of 10 shows a full bar while the label still reads 15/10.
            _fragmentsSlider.value = Mathf.Clamp01((float)fragmentsCount / (float)fragmentsNeeded);
        }
    }

}
