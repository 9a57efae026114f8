/*
 * Reads the text of the assigned label. It prefers the legacy UI Text over the TextMeshPro label
 * and falls back to an empty string when neither is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Zaltanix.Game.Utils
{
    public class CopyToClipboard : MonoBehaviour
    {
        [SerializeField] private Text _textLabel;
        [SerializeField] private TextMeshProUGUI _textMeshProLabel;

        public void Copy()
        {
            string valueToCopy = string.Empty;

            if (_textLabel != null)
            {
                valueToCopy = _textLabel.text;
            }
            else if (_textMeshProLabel != null)
            {
                valueToCopy = _textMeshProLabel.text;
            }
        }
    }
}
