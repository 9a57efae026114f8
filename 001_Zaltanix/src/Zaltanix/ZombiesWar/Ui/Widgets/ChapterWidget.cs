/*
 * A collapsible chapter header inside a toggle group. Initialize sets the title, image and
 * interactivity from the blocked flag and stores two callbacks that take the chapter index.
 * Turning the toggle on tweens the height to 260 with DOTween and calls the start callback first
 * and the end callback when the tween completes. Turning it off shrinks the height to 160 and
 * flips the arrow. The current sizeDelta height is what marks whether the header is already
 * expanded or collapsed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using DG.Tweening;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class ChapterWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _titleLabel = default;
        [SerializeField] private Image _chapterImage = default;
        [SerializeField] private Transform _arrowTransform = default;

        [SerializeField] private RectTransform _widgetTransform = default;
        [SerializeField] private Toggle _toggle = default;
        [Header("Selected colors")]
        [SerializeField] private ColorBlock _selectedColors = default;

        [Header("Unselected colors")]
        [SerializeField] private ColorBlock _unselectedColors = default;

        //Dependency injection
        [Inject]
        private IAssetProvider _assetProvider = default;

        /// <summary>
        /// Duration in seconds of both resize tweens.
        /// </summary>
        private static readonly float ANIMATION_TIME = 0.15f;

        private Action<int> _onToggleChangeValueToTrueStart = default;
        private Action<int> _onToggleChangeValueToTrueEnd = default;
        private int _chapterIndex;

        //Setup
        public void Initialize(int chapterIndex, string chapterID, bool isBlocked, ToggleGroup toggleGroup, Action<int> OnToggleChangeValueToTrueStart, Action<int> OnToggleChangeValueToTrueEnd)
        {
            _chapterIndex = chapterIndex;
            _onToggleChangeValueToTrueStart = OnToggleChangeValueToTrueStart;
            _onToggleChangeValueToTrueEnd = OnToggleChangeValueToTrueEnd;
            _toggle.group = toggleGroup;
            // Initialize resets only the colors. The size stays whatever the RectTransform already
            // has.
            _toggle.colors = _unselectedColors;
            _toggle.onValueChanged.RemoveAllListeners();
            _toggle.onValueChanged.AddListener(OnToggleValueChanged);

            if (isBlocked)
            {
                // A blocked chapter shows the localized "BLOCKED" text and a fixed sprite instead
                // of its own, and cannot be toggled.
                _titleLabel.text = chapterIndex + ". " + LocalizationSystem.Localize("BLOCKED", LocalizationSystem.ECategory.SinglePlayer);
                _chapterImage.sprite = _assetProvider.ProvideResourceByName<Sprite>("BLOCKED_CHAPTER");

                _toggle.interactable = false;
            }
            else
            {
                _titleLabel.text = chapterIndex + ". " + LocalizationSystem.Localize(chapterID, LocalizationSystem.ECategory.SinglePlayer);
                _chapterImage.sprite = _assetProvider.ProvideResourceByName<Sprite>(chapterID);

                _toggle.interactable = true;
            }
        }

        public void Select()
        {
            _toggle.isOn = true;
        }

        private void OnToggleValueChanged(bool selected)
        {
            Vector2 size = _widgetTransform.sizeDelta;

            if (selected)
            {

                // At a height of exactly 260 the header counts as expanded, so the callbacks and a
                // new tween are skipped.
                if (size.y == 260f)
                    return;

                size.y = 260f;
                // The start callback fires before the tween begins.
                if (_onToggleChangeValueToTrueStart != null)
                {
                    _onToggleChangeValueToTrueStart(_chapterIndex);
                }

                // Rebuilding the parent layout on every tween frame lets the sibling widgets
                // follow the growing height. OnComplete then reports the end with the chapter
                // index.
                _widgetTransform.DOSizeDelta(size, ANIMATION_TIME).OnUpdate(delegate { LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform.parent as RectTransform); }).OnComplete(
                    delegate
                    {
                        if (_onToggleChangeValueToTrueEnd != null)
                        {
                            _onToggleChangeValueToTrueEnd(_chapterIndex);
                        }
                    }
                );

                // The arrow has normal scale while expanded. When collapsed, a y scale of -1 flips
                // it vertically.
                _arrowTransform.localScale = Vector3.one;

                _toggle.colors = _selectedColors;
            }
            else
            {
                // At a height of exactly 160 the header is already collapsed, so nothing is done.
                if (size.y == 160f)
                    return;

                size.y = 160f;

                // Collapsing runs a tween with no callbacks and no per-frame layout rebuild.
                _widgetTransform.DOSizeDelta(size, ANIMATION_TIME);

                _arrowTransform.localScale = new Vector3(1.0f, -1.0f, 1.0f);

                _toggle.colors = _unselectedColors;
            }
        }
    }
}
