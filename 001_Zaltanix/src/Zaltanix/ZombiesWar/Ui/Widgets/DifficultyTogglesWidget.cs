/*
 * Drives a row of difficulty toggles. Initialize hooks each toggle so that selecting it records
 * its index in DifficultySelected and scales it to 1.4, and deselecting it shrinks it back.
 * ShowDifficultyToggles moves the container under a given parent, then drops the toggles from the
 * raised spot set by HideDifficultyToggles into place in a staggered sequence.
 * RefreshDifficultyToggles sets each toggle's percent label and lock look, and SelectDifficulty
 * picks one from code. Initialize must run first, because toggle clicks have no effect until it
 * has added its listeners.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class DifficultyTogglesWidget : MonoBehaviour
    {
        private static readonly float TOGGLE_ANIMATION_TIME = 0.1f;
        private static readonly float TOGGLE_POS_UNSELECTED = 60f;

        [SerializeField]
        private Toggle[] _difficultyToggles;
        [SerializeField]
        private TextMeshProUGUI[] _difficultyToggleLabels;
        [SerializeField]
        private RectTransform _toggleTransform;
        [SerializeField]
        private ToggleGroup _toggleGroup;

        private Sequence _difficultySequence;

        public int DifficultySelected { get; private set; }

        public void Initialize()
        {
            var count = 0;
            foreach (var toggle in _difficultyToggles)
            {
                // count lives outside the loop, so each lambda captures this per-iteration copy;
                // capturing count would give every toggle the final count.
                var index = count;
                // Clearing first lets Initialize run again without stacking duplicate listeners.
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener(isSelected => OnValueChanged(isSelected, index));
                count++;
            }
        }

        #region TOGGLES

        private void OnValueChanged(bool isSelected, int index)
        {
            if (isSelected)
            {
                DifficultySelected = index;
                _difficultyToggles[index].rectTransform().DOScale(Vector3.one * 1.4f, TOGGLE_ANIMATION_TIME);
            }
            else
            {
                _difficultyToggles[index].rectTransform().DOScale(Vector3.one, TOGGLE_ANIMATION_TIME);
            }
        }

        public void ShowDifficultyToggles(Transform parentTransform)
        {
            if (_difficultySequence != null)
            {
                // Completing the old sequence jumps its tweens to their end, so they can't keep
                // moving toggles after the reset below.
                _difficultySequence.Complete();
            }

            HideDifficultyToggles();
            _toggleTransform.gameObject.SetActive(true);
            _toggleTransform.SetParent(parentTransform);
            _toggleTransform.localPosition = new Vector2(88f, -20f);
            _toggleTransform.localScale = Vector3.one;
            // Being the first child makes the container draw behind its new siblings.
            _toggleTransform.SetAsFirstSibling();
            _difficultySequence = DOTween.Sequence();
            var count = 0;
            foreach (var toggle in _difficultyToggles)
            {
                toggle.DOKill();
                // Starts are staggered by 0.05 s per toggle, e.g. the third toggle (count 2)
                // starts at 0.1 s, and each takes 0.1 s to reach y = 60 with an OutBack overshoot
                // of 1.8.
                _difficultySequence.Insert(TOGGLE_ANIMATION_TIME * 0.5f * count,
                    toggle.rectTransform().DOLocalMoveY(TOGGLE_POS_UNSELECTED, TOGGLE_ANIMATION_TIME).SetEase(Ease.OutBack, 1.8f));
                count++;
            }

            _difficultySequence.Play();
        }

        public void HideDifficultyToggles()
        {
            foreach (var toggle in _difficultyToggles)
            {
                Vector2 pos = toggle.rectTransform().localPosition;
                // Puts each toggle at y = 210, 150 units above its resting height, which is where
                // the show animation starts.
                pos.y = TOGGLE_POS_UNSELECTED + 150;
                toggle.rectTransform().localPosition = pos;
            }
        }

        public void RefreshDifficultyToggles(int difficultyIndex, int percent, bool isUnlocked)
        {
            // An index beyond either array is ignored, so the labels and toggles can differ in
            // length.
            if (_difficultyToggleLabels.Length <= difficultyIndex ||
                _difficultyToggles.Length <= difficultyIndex)
            {
                return;
            }
            _difficultyToggleLabels[difficultyIndex].text = percent + "%";
            // Locked levels get a grey label and can't be clicked.
            _difficultyToggleLabels[difficultyIndex].color = isUnlocked ? Color.white : new Color(0.55f, 0.55f, 0.55f);
            _difficultyToggles[difficultyIndex].interactable = isUnlocked;
        }

        public void SelectDifficulty(int difficultyIndex)
        {
            if (_difficultyToggles.Length <= difficultyIndex)
            {
                return;
            }

            DifficultySelected = difficultyIndex;
            foreach (var toggle in _difficultyToggles)
            {
                // Every scale is reset at once so a toggle chosen earlier doesn't stay enlarged.
                toggle.rectTransform().localScale = Vector3.one;
            }

            _difficultyToggles[difficultyIndex].isOn = true;
            // Setting isOn raises onValueChanged only when the value changes, so this direct call
            // makes sure the scale-up runs even if the toggle was already on.
            OnValueChanged(true, difficultyIndex);
        }
        #endregion
    }
}
