/*
 * Plays the popup for a newly earned box: the title and base slide in, the chest fades in and
 * shrinks into view, then it flies off by an offset and the popup hides itself. Setup must run
 * before each show, because DoShow reads the stored offset and callback while it builds its tween
 * sequence. DoInitialize and DoShow both snap every element back to its start pose first.
 */
using Zaltanix.Core.Game.Audio;
using Zaltanix.Messaging;
using zaltanix.tutorial;
using zaltanix.ui;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class NewBoxPopup : PopupMenu {
    [Inject] private IMessageBus bus;
    
    [SerializeField] private TextMeshProUGUI newBoxLabel;
    [SerializeField] private CanvasGroup chest;
    [SerializeField] private GameObject chestImg;
    [SerializeField] private GameObject bases;

    [SerializeField] private ParticleSystem appear;
    [SerializeField] private ParticleSystem waiting;
    [SerializeField] private ParticleSystem flying;

    /// <summary>
    /// DoShow treats this as a relative offset (DOBlendableMoveBy), while MoveBoxToSlot treats it
    /// as an absolute world target (DOJump).
    /// </summary>
    private Vector3 flyPosition;
    private System.Action _onComplete;

    private AudioSystem _audioSystem;

    [Inject]
    public void InjectDependencies(AudioSystem audioSystem)
    {
        _audioSystem = audioSystem;
    }

    public void Setup(Vector3 flyPosition, System.Action OnComplete, Sprite sprite) {
        this.flyPosition = flyPosition;
        // Must be non-null before DoShow: the sequence binds _onComplete.Invoke as a method group
        // while it is built, so a null callback throws then, not at 2.2 s.
        _onComplete = OnComplete;
        chestImg.GetComponentInChildren<Image>().sprite = sprite;
    }

    protected override void DoInitialize() {
        base.DoInitialize();

        // Zero-duration tweens set the start pose at once: title at local x -1033, chest
        // transparent, chest image at five times size, bases at world x 500.
        newBoxLabel.transform.DOLocalMoveX(-1033, 0);
        chest.DOFade(0, 0);
        chestImg.transform.localScale = new Vector3(5, 5, 1);
        bases.transform.DOMoveX(500, 0);
    }

    protected override void DoShow() {
        base.DoShow();

        newBoxLabel.transform.DOLocalMoveX(-1033, 0);
        chest.DOFade(0, 0);
        chestImg.transform.localScale = new Vector3(5, 5, 1);
        // Re-centres the chest on every show, which undoes the relative offset added by the
        // previous fly-off.
        chest.transform.DOLocalMove(new Vector3(165, 28, 0), 0);
        bases.transform.DOMoveX(500, 0);

        // Timeline in seconds: at 0 the title and bases slide in; at 0.5 the chest fades in and
        // scales from 5 to 1; at 1.5 it shrinks to half, bobs up 2 units and back (two 0.23 s yoyo
        // loops) and moves by flyPosition over 0.5 s; at 2.2 the callback fires; at 2.4 the popup
        // hides.
        Sequence s = DOTween.Sequence();
        s .AppendCallback(() => {
                _audioSystem.Play("nurse_skill");
            }) //show title
                .Append(newBoxLabel.transform.DOLocalMoveX(-144, 0.25f).SetEase(Ease.OutExpo))
                .Append(newBoxLabel.transform.DOLocalMoveX(-144, 0.25f).SetEase(Ease.OutExpo))
                .Insert(0, bases.transform.DOMoveX(0, 0.25f).SetEase(Ease.OutExpo)) //show bases
                .InsertCallback(0.5f, () => {
                    _audioSystem.Play("treasurebox20_fall");
                }) //show chest
                .Insert(0.5f, chest.DOFade(1, 0.25f).SetEase(Ease.OutQuad))
                .Insert(0.5f, chestImg.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).OnComplete(() => {
                    appear.Play();
                    _audioSystem.Play("Bass-Kick-01");
              }))

                .InsertCallback(0.5f, () => {
                    flying.Play();
                    }) //after the chest appear move it
                .Insert(1.5f, chestImg.transform.DOScale(new Vector3(.5f, .5f, 1), 0.5f).SetEase(Ease.OutQuad))
                .Insert(1.5f, chest.transform.DOBlendableMoveBy(new Vector3(0, 2, 0), 0.23f)
                    .SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo))
                .Insert(1.5f, chest.transform.DOBlendableMoveBy(flyPosition, 0.5f)
                    .SetEase(Ease.OutQuad).OnComplete(() => {
                        // Runs when the fly-off ends at 2.0 s: the trail stops, the appear burst
                        // replays as a landing effect, and the tutorial is asked to start.
                        flying.Stop();
                        appear.Play();
                        _audioSystem.Play("Bass-Kick-01");
                        _audioSystem.Play("nurse_skill");
                        
                        //TUTORIAL ASK.
                        bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.ASK_TUTORIAL_START));
                    }))
                .InsertCallback(2.2f, _onComplete.Invoke)
                .InsertCallback(2.4f, HideNow);

        s.Play();
    }

    /// <summary>
    /// Alternative landing: it shrinks to half while arcing to flyPosition (jump power 1, one jump,
    /// 0.5 s), then fires the same landing effects.
    /// </summary>
    Sequence MoveBoxToSlot() {
        Sequence s = DOTween.Sequence();
        s.Append(chestImg.transform.DOScale(0.5f, .5f).SetEase(Ease.InOutBack));
        s.Insert(0, chest.transform.DOJump(flyPosition, 1, 1, .5f).SetEase(Ease.OutQuad));
        s.AppendCallback(() => {
            flying.Stop();
            appear.Play();
            _audioSystem.Play("Bass-Kick-01");
            _audioSystem.Play("nurse_skill");
        
            //TUTORIAL ASK.
            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.ASK_TUTORIAL_START));
        });
        return s;
    }
}
