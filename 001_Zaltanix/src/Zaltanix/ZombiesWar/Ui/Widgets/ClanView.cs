/*
 * Renders a clan's shield emblem, name, description, score, member count and country flag from an
 * IClan model. Show overrides the base view's display step, and RefreshCellView re-runs it on the
 * current Model. Every widget field is optional and is skipped when unassigned. Shield parts are
 * resolved through GetVisualValue with the static keys, then loaded as sprites from the asset
 * provider, which Zenject supplies through InjectDependencies.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Frameworks.Clans.Model;
using Zaltanix.Frameworks.MVC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class ClanView : View<IClan>
    {
        [SerializeField] protected Image _baseImage;

        [SerializeField] protected Image _insideImage;

        [SerializeField] protected Image _iconImage;

        [SerializeField] protected Image _flagImage;

        [SerializeField] protected Text _nameText;

        [SerializeField] protected TextMeshProUGUI _descText;

        [SerializeField] protected TextMeshProUGUI _valueText;

        [SerializeField] protected TextMeshProUGUI _membersCountText;

        [SerializeField] protected TextMeshProUGUI _geographyText;

        /// <summary>
        /// These keys are passed to GetVisualValue. The color key yields a hex string, and the
        /// others yield sprite resource names.
        /// </summary>
        public static readonly string ShieldVisualId = "ShieldBase";
        public static readonly string ShieldInsideVisualId = "ShieldInsideBase";
        public static readonly string ShieldInsigniaVisualid = "ShieldInsignia";
        public static readonly string ShieldColorVisualId = "ColorShield";

        private IAssetProvider _assetProvider;

        [Inject]
        public void InjectDependencies(IAssetProvider assetProvider)
        {
            _assetProvider = assetProvider;
        }

        public void RefreshCellView()
        {
            Show(Model);
        }

        protected override void Show(IClan model)
        {
            // With no model or no visuals, nothing is updated, so the previous content stays on
            // screen.
            if (model == null || model.Data.visuals== null)
            {
                return;
            }

            if (_baseImage != null)
            {
                _baseImage.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.GetVisualValue(ShieldVisualId));
            }

            if (_insideImage != null)
            {
                string color = model.GetVisualValue(ShieldColorVisualId);
											
                // Drops the first character when a '#' is present, so "#FF8800" becomes "FF8800"
                // before HexToRGB.
                if (color.Contains("#"))
                {
                    color = color.Substring(1, color.Length - 1);
                }

                var shieldInsideSprite = _assetProvider.ProvideResourceByName<Sprite>(model.GetVisualValue(ShieldInsideVisualId));
                var colorInside = Tools.HexToRGB(color);

                _insideImage.sprite = shieldInsideSprite;
                _insideImage.color = colorInside;

                // The base and inside images are shown together only when the inside sprite
                // resolved.
                ShowBase(_insideImage.sprite != null);
            }

            if (_iconImage != null)
            {
                _iconImage.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.GetVisualValue(ShieldInsigniaVisualid));
                ShowInsignia(_iconImage.sprite != null);
            }

            if (_nameText != null)
            {
                _nameText.text = model.Name;
            }

            if (_descText != null)
            {
                _descText.text = model.Description;
            }

            if (_valueText != null)
            {
                _valueText.text = model.Score.ToString();
            }

            if (_membersCountText != null)
            {
                int count = 0;
                // Members are counted by enumeration; with 12 members and MaxMembers of 30, the
                // label reads "12/30".
                foreach (var clanMember in model.Members) { count++; }

                _membersCountText.text = count + "/" + model.MaxMembers;
            }

            var countryCode = model.CountryCode;

            if (_flagImage != null)
            {
                var flagSprite = _assetProvider.ProvideResourceByName<Sprite>(countryCode);
                // A country code with no sprite falls back to the "GLOBAL" sprite and shows "WW".
                // The geography text is written only inside this flag block.
                if (flagSprite == null)
                {
                    flagSprite = _assetProvider.ProvideResourceByName<Sprite>("GLOBAL");
                    countryCode = "WW";
                }

                _flagImage.sprite = flagSprite;
                if(_geographyText != null)
                {
                    _geographyText.text = countryCode;
                }

            }
        }

        /// <summary>
        /// Toggles both the base and inside shield images together.
        /// </summary>
        public void ShowBase(bool value)
        {
            _baseImage.gameObject.SetActive(value);
            _insideImage.gameObject.SetActive(value);
        }

        public void ShowInsignia(bool value)
        {
            _iconImage.gameObject.SetActive(value);
        }
    }
}
