/*
 * Drives one turret slot icon in the battle HUD. AsEmpty makes both images transparent, Show fades
 * the background in with a small jump, and Fill moves the foreground into place, marks the slot
 * filled and plays particles and a sound. IsFilled reflects only whether AsFilled or AsEmpty ran
 * last.
 */
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Controllers.Battle;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class BattleTurretSlot : MonoBehaviour
    {
        [Header("Parameters")]
        [SerializeField] private float _fadeDuration;
        [SerializeField] private float _moveDuration;
        [SerializeField] private float _jump;

        [Header("References")]
        [SerializeField] private Image _background;
        [SerializeField] private Image _foreground;
        [SerializeField] private ParticleSystem _fillParticles;
        [SerializeField] private string _fillSound;

        public bool IsFilled { get; private set; }

        private Vector3 _originalPosition;

        private AudioSystem _audioSystem;
        private BattleController _battleController;	

        [Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem)
        {
            _audioSystem = audioSystem;
            _battleController = battleController;
        }

        public void AsEmpty()
        {
            IsFilled = false;
            // Keeps each image's colour and zeroes only alpha, so later fades bring back the same
            // colour.
            _foreground.color = new Color(_foreground.color.r, _foreground.color.g, _foreground.color.b, 0);
            _background.color = new Color(_background.color.r, _background.color.g, _background.color.b, 0);
        }

        public void Show(float delay)
        {
            _background.DOFade(1, _fadeDuration).SetEase(Ease.OutCirc).SetDelay(delay);
            // Two jumps of power 20 back to the local origin over 0.5 s, with the same delay as
            // the fade.
            _background.transform.DOLocalJump(Vector3.zero, 20, 2, 0.5f).SetDelay(delay);
        }

        public void AsFilled()
        {
            // Set at once, while the fade-in is still running.
            IsFilled = true;
            _foreground.DOFade(1, _fadeDuration).SetEase(Ease.OutCirc);
        }

        public void Fill(Vector2 originPoint)
        {
            var sequence = DOTween.Sequence();
            sequence.Append(_foreground.transform.DOLocalMoveY(-_jump, 0.1f));
            sequence.AppendCallback(AsFilled);
            sequence.Append(_foreground.rectTransform.DOLocalMove(Vector3.zero, _moveDuration).SetEase(Ease.OutBack));
            // Insert times count from the start of the sequence, not from the previous step, e.g.
            // with _moveDuration 0.5 the effects fire at 0.45 s while the move ends at 0.6 s.
            sequence.InsertCallback(_moveDuration * 0.9f, () => {
                if (_fillParticles != null)
                {
                    _fillParticles.Play();
                }
                _audioSystem.Play(_fillSound);
            });
            sequence.Play();
        }

        private void ChangeForegroundParent(Transform parent)
        {
            Debug.Log("Changing parent to " + parent.name);
            // Setting Transform.parent keeps the world position.
            _foreground.transform.parent = parent;
        }
    }
}
