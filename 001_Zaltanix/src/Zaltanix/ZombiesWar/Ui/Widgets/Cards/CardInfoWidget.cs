/*
 * Shows one character slot in a collection list, either as an owned character or as a locked
 * template. An owned character gets its level, fragment progress, colored card art and a pulsing
 * glow when it can level up; a locked template gets grey art and the arena where it unlocks.
 * UpdateCharacter and UpdateTemplate each fill one of CharacterUnlocked or CharacterLocked and
 * null the other, so at most one is set. Clicking the button toggles a selection frame and raises
 * OnSelected or OnDeselected only on a real state change. _userController must be assigned before
 * UpdateTemplate runs, because that method reads the current arena.
 */
using Zaltanix.Core.Game.Utils;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Ui.Views;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Localization;
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Cards
{
    public class CardInfoWidget : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        [SerializeField] private CardView _cardView;
        [SerializeField] private TextMeshProUGUI _nameLabel;
        [SerializeField] private TextMeshProUGUI _levelLabel;
        [SerializeField] private FragmentsWidget _fragmentsWidget;

        [SerializeField] private GameObject _unlockedInfo;
        [SerializeField] private GameObject _lockedInfo;
        [SerializeField] private TextMeshProUGUI _lockedArena;

        [SerializeField] private GameObject _selectedFrame;
        [SerializeField] private Button _button;

        [SerializeField] private Material _colorMaterial;
        [SerializeField] private Material _greyMaterial;

        [SerializeField] private ColorLibrary _colorLibrary;
        [SerializeField] private Image _backgroundName;
        [SerializeField] private Image _backgroundCard;

        [SerializeField] private GameObject _newLabel;

        /// <summary>
        /// Written by both update methods but left untouched by Clean, so it still holds the last
        /// shown id after the models are cleared.
        /// </summary>
        public String CharacterTemplateID;
        public ZombiesWarCharacterModel CharacterUnlocked { get; private set; }
        public ZombiesWarCharacterStaticModel CharacterLocked { get; private set; }

        public System.Action OnSelected;
        public System.Action OnDeselected;

        private bool _isSelected;
        private GameObject _cachedGameObject;
        private bool _isInitialized;

        public ZombiesWarUserController _userController { get; set; }

        /// <summary>
        /// Fetches gameObject on first access and reuses it afterwards; Initialize also fills it
        /// eagerly.
        /// </summary>
        public GameObject CachedGameObject
        {
            get
            {
                if (_cachedGameObject == null)
                {
                    _cachedGameObject = gameObject;
                }
                return _cachedGameObject;
            }
        }

        public bool IsInitialized => _isInitialized;

        /// <summary>
        /// Runs once. Existing click listeners are removed before OnClick is added, so the button
        /// never ends up with two registrations. The closing Deselect has callbacks enabled, but
        /// _isSelected starts false, so no OnDeselected fires; it only hides the selection frame.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }
            _isInitialized = true;
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(OnClick);

            _cachedGameObject = gameObject;

            Deselect(true);
        }

        public void Clean()
        {
            CharacterUnlocked = null;
            CharacterLocked = null;
        }

        public void UpdateCharacter(ZombiesWarCharacterModel model)
        {
            CharacterTemplateID = model.TemplateId;
            CharacterUnlocked = model;
            CharacterLocked = null;

            _cardView.UpdateView(model.FullTemplate);
            _nameLabel.text = LocalizationSystem.Localize($"CH_{model.TemplateId}", LocalizationSystem.ECategory.Characters);
            _levelLabel.text = model.VisualLevel.ToString();

            _backgroundCard.color = Color.white;
            _backgroundCard.DOKill();
            // The EvolutionQuantity entry at Level + 1 is the fragment count needed for the next
            // level. When the owned fragments reach it, the background blends to green and back
            // forever (loops -1, yoyo, 0.6 s each way). The DOKill and white reset above first
            // stop any pulse left over from a previously shown character.
            if (model.Fragments >= model.Template.EvolutionQuantity[model.Level + 1])
            {
                _backgroundCard.DOBlendableColor(Color.white, 0f);
                _backgroundCard.DOBlendableColor(new Color32(94, 242, 148, 255), 0.6f).SetLoops(-1, LoopType.Yoyo);
            }

            _fragmentsWidget.SetFragments(model.Fragments, model.Template.EvolutionQuantity[model.Level + 1]);

            _unlockedInfo.SetActive(true);
            _cardView.SetCardMaterial(_colorMaterial);
            _backgroundName.color = _colorLibrary.GetAssociatedColor(model.FullTemplate.Rarity.ToString());

            _lockedInfo.SetActive(false);

            _newLabel.SetActive(model.ShowIsNew);
        }

        public void UpdateTemplate(ZombiesWarCharacterStaticModel template)
        {
            CharacterTemplateID = template.id;
            CharacterUnlocked = null;
            CharacterLocked = template;

            _cardView.UpdateView(template);
            _nameLabel.text = LocalizationSystem.Localize($"CH_{template.id}", LocalizationSystem.ECategory.Characters);
            _levelLabel.text = "-";

            // A locked card shows 0/1, an empty bar in the normal colors.
            _fragmentsWidget.SetFragments(0, 1);

            _unlockedInfo.SetActive(false);
            _cardView.SetCardMaterial(_greyMaterial);
            _backgroundName.color = new Color(0.16f, 0.16f, 0.16f);

            _lockedInfo.SetActive(true);

            _newLabel.SetActive(false);

            // The current arena variant plus one is compared with UnlockInArena. For example,
            // variant 2 gives 3, so a template with UnlockInArena 5 shows the "unlocks in" text,
            // while one with 3 or lower shows the not-found label.
            if ((_userController.GetCurrentArenaVariant() + 1) < template.UnlockInArena)
            {
                // string.Format throws a FormatException when the localized pattern has a
                // malformed placeholder. In that case the catch block shows the same text without
                // inserting the arena number.
                try
                {
                    _lockedArena.text = Language.Get("UI_UNLOCKS_IN", "UI") + "\n<color=" + _colorLibrary.GetAssociatedColorHexFormat("ARENA") + ">" + string.Format(Language.Get("UI_UNLOCKS_IN2", "UI"), (template.UnlockInArena)) + "</color>";
                }
                catch
                {
                    _lockedArena.text = Language.Get("UI_UNLOCKS_IN", "UI") + "\n<color=" + _colorLibrary.GetAssociatedColorHexFormat("ARENA") + ">" + Language.Get("UI_UNLOCKS_IN2", "UI") + "</color>";
                }
            }
            else
            {
                _lockedArena.text = Language.Get("UI_UNLOCKED_NOT_FOUND", "UI");
            }
        }

        /// <summary>
        /// Toggles selection; both branches run with callbacks enabled.
        /// </summary>
        public void OnClick()
        {
            if (_isSelected)
            {
                Deselect();
            }
            else
            {
                Select();
            }
        }

        /// <summary>
        /// The callback fires only on a transition from unselected. The frame and the flag are set
        /// either way, so a repeated call is harmless. Passing false lets outside code sync the
        /// visual state without triggering handlers.
        /// </summary>
        public void Select(bool useCallback = true)
        {
            if (!_isSelected)
            {
                if (useCallback && OnSelected != null)
                {
                    OnSelected();
                }
            }
            _selectedFrame.SetActive(true);
            _isSelected = true;
        }

        /// <summary>
        /// Mirror of Select: OnDeselected fires only when the widget was selected.
        /// </summary>
        public void Deselect(bool useCallback = true)
        {
            if (_isSelected)
            {
                if (useCallback && OnDeselected != null)
                {
                    OnDeselected();
                }
            }
            _selectedFrame.SetActive(false);
            _isSelected = false;
        }
    }
}
