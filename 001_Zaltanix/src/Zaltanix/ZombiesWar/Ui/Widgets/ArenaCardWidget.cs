/*
 * Renders one character or spell card in an arena's unlock list. Setup fills the name, icon and
 * rarity frame from the static model, keeps the card id, and pops in an owned badge when the local
 * player's dynamic model has that character. A click opens the character info menu for the kept
 * id, but only after SetInteractive(true).
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Utils.Behaviours.Sprites;
using Zaltanix.ZombiesWar.Utils.Localization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using zaltanix.corebase;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class ArenaCardWidget : MonoBehaviour
    {
        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private ZombiesWarMenuProvider menuProvider;
        [Inject]
        private IColorLibrary colores;

        [SerializeField]
        private TextMeshProUGUI nameLabel;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private SpriteByRarity rarity;
        [SerializeField]
        private Image iconSpell;
        [SerializeField]
        private Image nameBackground;
        [SerializeField]
        private GameObject _cardOwned;

        [Inject(Id = "localplayer")]
        private IGameDynamicModel _dynamicModel;

        /// <summary>
        /// Card id from Setup; used for the ownership lookup and handed to the info menu on click.
        /// </summary>
        private string template;
        /// <summary>
        /// False by default and not reset by Setup, so a pooled card keeps its last value until
        /// SetInteractive is called again.
        /// </summary>
        private bool interactive;

        public void Setup(ZombiesWarCharacterStaticModel model)
        {
            template = model.id;
            nameLabel.text = LocalizationSystem.Localize("CH_" + model.id, LocalizationSystem.ECategory.Characters);

            // Spells show only the spell icon; every other type shows the regular icon in its
            // rarity frame, so the two branches toggle the same three objects in opposite ways.
            if (model.Type == ECardType.Spell)
            {
                iconSpell.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.id);
                iconSpell.gameObject.SetActive(true);
                rarity.gameObject.SetActive(false);
                icon.gameObject.SetActive(false);
            }
            else
            {
                rarity.Set(model.Rarity);
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.id);
                iconSpell.gameObject.SetActive(false);
                rarity.gameObject.SetActive(true);
                icon.gameObject.SetActive(true);
            }

            nameBackground.color = colores.GetAssociatedColor(model.Rarity.ToString());
            gameObject.SetActive(true);

            if (_cardOwned != null)
            {
                // Finishes any pop-in tween left from an earlier Setup, so a reused card never
                // runs two scale tweens on the badge at once.
                _cardOwned.transform.DOComplete();

                if (_dynamicModel.GetCharacter(template) != null)
                {
                    _cardOwned.SetActive(true);
                    _cardOwned.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                    // Grows from 1% to full size over 1 s with an elastic ease; the random 0–0.4 s
                    // delay staggers badges on cards set up in the same frame.
                    _cardOwned.transform.DOScale(1f, 1f).SetEase(Ease.OutElastic).SetDelay(Random.Range(0f, 0.4f));
                }
                else
                {
                    _cardOwned.SetActive(false);
                }
            }
        }

        public void OnButtonClick()
        {
            if (interactive)
            {
                var characterInfoMenu = menuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.CharacterInfoMenu, true, false) as CharacterInfoMenu;
                characterInfoMenu.SetCharacter(template);
                ArenaMenu.SetForzedArenaIndex();
            }
        }

        public void SetInteractive(bool interactive)
        {
            this.interactive = interactive;
        }
    }
}
