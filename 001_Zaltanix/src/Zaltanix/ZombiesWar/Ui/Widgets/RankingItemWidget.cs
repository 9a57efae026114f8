/*
 * Fills one leaderboard row with the position followed by a dot, the name and the elo value. Both
 * background images take the highlight color when own is true and the normal color otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class RankingItemWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI positionLabel;
        [SerializeField] private TextMeshProUGUI nameLabel;
        [SerializeField] private TextMeshProUGUI eloLabel;
        [SerializeField] private Color ownColor;
        [SerializeField] private Color normalColor;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image background2Image;

        public void SetData(int position, string name, int elo, bool own = false)
        {
            positionLabel.text = position + ".";
            nameLabel.text = name;
            // Both branches set both images, so a reused row never keeps a highlight from its
            // previous data.
            if (own)
            {
                backgroundImage.color = ownColor;
                background2Image.color = ownColor;
            }
            else
            {
                backgroundImage.color = normalColor;
                background2Image.color = normalColor;
            }
            eloLabel.text = elo.ToString();
        }
    }
}
