/*
 * Runs a gacha opening screen that deals prize cards into fixed slots one after another and then
 * lets the player reveal them. SetupGacha queues one or more prize batches, and each DoShow takes
 * the next batch. DoShow builds a DOTween sequence that places a pooled widget and pooled particle
 * effects for every prize, and it allows reveals only once that sequence ends. Card clicks arrive
 * through the message bus and background clicks through a button; both lead to RevealPrize, which
 * plays effects and sound and shows the exit button once no card is hidden. Closing either cleans
 * up and shows the next queued batch, or hides the menu, runs the finish callback and returns to
 * the last main menu.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.ZombiesWar.Systems.Gacha;
using Zaltanix.ZombiesWar.Ui.Widgets.Gacha;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Utils.Data;
using Zaltanix.Zombies.Views.Gacha;
using zaltanix.tutorial;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    [RequireComponent(typeof(PooledByTypeController))]
    public class GachaOpeningMenu : ZombiesWarBasicMenu
    {
      
        [Header("References")]
        [SerializeField]
        private Transform[] _prizesContainers = null;
        [SerializeField]
        private Button _exitButton;
        [SerializeField]
        private Button _backgroundButton;
        [SerializeField]
        private PoolByType _fxPool = null;

        [Header("Parameters")]
        [SerializeField]
        private float _startDelay;
        [SerializeField]
        private float _openBoxDelay;
        [SerializeField]
        private float _showPrizesDelay;
        [SerializeField]
        private float _betweenPrizesDelay;

        [SerializeField]
        private string _music = null;
        [SerializeField]
        private string _prizeAppearsSound;
        /// <summary>
        /// Pitch step added per card index, so cards sound rising in order; with 0.1, the card at
        /// index 2 plays at 1.2.
        /// </summary>
        [SerializeField]
        private float _prizeAppearsPitch = 0.0f;

        private IMessageBus _messageBus;
        private GachaSystem _gachaSystem;

        private string _gachaId;
        private string _visualBox;
        private string _context;
        private Action _onFinishAction;


                private PooledByTypeController _prizeWidgetsPool = null;
        /// <summary>
        /// Filled slot by slot as each card-appear callback runs; an entry stays null until its
        /// card has appeared.
        /// </summary>
        private IGachaPrizeWidget[] _prizeWidgets = null;

        private Zaltanix.Zombies.Views.Gacha.GachaBoxView _box;
        
        private IEnumerable<string> _previousMusicClips;
        private IEnumerable<AudioSystem.EPlayMode> _previousModesClips;

        /// <summary>
        /// Stays false while the deal sequence runs, so clicks during the animation are ignored.
        /// </summary>
        private bool _canRevealPrizes;

        private List<GameObject> _fxUsed;

        [Inject]
        private IAnalyticsProvider _analyticsProvider;
        /// <summary>
        /// Each element is one batch shown on one DoShow; DoShow dequeues, so at least one batch
        /// must be queued before the menu is shown.
        /// </summary>
        private Queue<GachaPrizeModel[]> prizesQueue = new Queue<GachaPrizeModel[]>();

        [Inject]
        public void InjectDependencies(
            IMessageBus messageBus,
            GachaSystem gachaSystem,
            AudioSystem audioSystem)
        {
            _messageBus = messageBus;
            _gachaSystem = gachaSystem;
            _audioSystem = audioSystem;
        }

        /// <summary>
        /// Adds the batch to whatever is already queued, so repeated calls accumulate batches; id,
        /// box, context and callback are overwritten by the last call.
        /// </summary>
        public void SetupGacha(string id, GachaPrizeModel[] prizes, string visualBox, string context, Action onFinishAction = null)
        {
            _gachaId = id;
            prizesQueue.Enqueue(prizes);
            _visualBox = visualBox;
            _context = context;
            _onFinishAction = onFinishAction;
        }

        /// <summary>
        /// Replaces the queue with the caller's queue object, so later dequeues here also empty the
        /// caller's queue.
        /// </summary>
        public void SetupGacha(string id, Queue<GachaPrizeModel[]> prizes, string visualBox, string context, Action onFinishAction)
        {
            _gachaId = id;
            prizesQueue = prizes;
            _visualBox = visualBox;
            _context = context;
            _onFinishAction = onFinishAction;
        }

        /// <summary>
        /// Also runs again from OnCloseButtonClick for each further batch, after CleanMenu has
        /// removed the listeners and subscription added here, so they are not doubled.
        /// </summary>
        protected override void DoShow()
        {
            _exitButton.onClick.AddListener(OnCloseButtonClick);
            _backgroundButton.onClick.AddListener(OnBackgroundClicked);

            _messageBus.Subscribe<GachaPrizeWidgetCardClickedEvent>(OnGachaPrizeCardClickedEvent);

            _canRevealPrizes = false;

            // Takes the next batch; the slots used and the widget array are sized from it.
            var prizes = prizesQueue.Dequeue();

            // Only the first prizes.Length slots stay active; the rest are hidden for this batch.
            for (var i = 0; i < _prizesContainers.Length; i++)
            {
                _prizesContainers[i].gameObject.SetActive(i < prizes.Length);
            }
            
            var showSequence = DOTween.Sequence();
            showSequence.AppendInterval(_showPrizesDelay);
            
            // Sized for the two effects each appearing card adds; reveals add more and the list
            // grows as needed.
            _fxUsed = new List<GameObject>(prizes.Length * 2);

            _prizeWidgets = new IGachaPrizeWidget[prizes.Length];
            for (var i = 0; i < prizes.Length; i++)
            {
                // Each card step holds a callback plus one _betweenPrizesDelay, and another
                // interval follows it. With 3 prizes, a show delay of 0.5 and a between delay of
                // 0.2, cards appear at 0.5, 0.9 and 1.3, and reveals open at 1.7.
                showSequence.Append(CreateCardAppearsSequence(prizes[i], i, _prizesContainers[i]));
                showSequence.AppendInterval(_betweenPrizesDelay);
            }
            
            // Reveals are enabled only here, after every card callback has run, so every
            // _prizeWidgets entry is set by the time a click is handled.
            showSequence.AppendCallback(() => _canRevealPrizes = true);

            showSequence.Play();
            // The exit button stays hidden until RevealPrize finds no hidden card.
            _exitButton.gameObject.SetActive(false);
            
             _messageBus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.GACHA_OPENED));
        }
        
        public bool ShowMainBarOnHide { get; set; }
        
        /// <summary>
        /// The callback is cleared after it runs, so a later hide without a new SetupGacha does not
        /// call it again.
        /// </summary>
        protected override void DoHide()
        {
            if (_onFinishAction != null)
            {
                _onFinishAction();
            }
            _onFinishAction = null;
            CleanMenu();
        }

        protected override void DoInitialize()
        {
            _prizeWidgetsPool = GetComponent<PooledByTypeController>();
            _fxPool.Initialize();
        }

        /// <summary>
        /// Returns the widgets and every effect recorded in _fxUsed to their pools before disposing
        /// the effect pool, then drops the card-click subscription.
        /// </summary>
        protected void CleanMenu()
        {
            _exitButton.onClick.RemoveListener(OnCloseButtonClick);
            _backgroundButton.onClick.RemoveListener(OnBackgroundClicked);

                            _prizeWidgetsPool.FreeAll();

            //Clean FX
            foreach (var item in _fxUsed)
            {
                _fxPool.Free(item);
            }
            _fxUsed.Clear();
            _fxPool.Dispose();
            
            _messageBus.UnSubscribe<GachaPrizeWidgetCardClickedEvent>(OnGachaPrizeCardClickedEvent);
        }
        
        /// <summary>
        /// Also sends GACHA_CLOSED when it moves on to another batch, not only on the final close.
        /// </summary>
        public override void OnCloseButtonClick()
        {
            
            // More batches remain, so the menu resets and deals the next batch without hiding.
            if (prizesQueue.Count > 0)
            {
                CleanMenu();
                DoShow();
            }
            else
            {
                DoHide();    
                GoToLastMainMenu();
            }
            _messageBus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.GACHA_CLOSED));
         
        }
        
        /// <summary>
        /// Builds the step for one card. The widget, effects and sound are created only when the
        /// callback runs within the parent sequence.
        /// </summary>
        private Sequence CreateCardAppearsSequence(GachaPrizeModel prize, int index, Transform container)
        {
            var cardAppearsSequence = DOTween.Sequence();

            cardAppearsSequence.AppendCallback(() =>
            {
                var prizeWidget = ShowPrize(prize, container);
                _prizeWidgets[index] = prizeWidget;
                prizeWidget.GameObject.SetActive(true);
                
                var fx = _fxPool.Provide("ShowElement").GetComponent<ParticleSystem>();
                fx.transform.SetParent(container);
                fx.transform.localPosition = Vector3.zero;
                fx.Play(true);
                
                _fxUsed.Add(fx.gameObject);
                
                fx = _fxPool.Provide(prizeWidget.Rarity + "Idle").GetComponent<ParticleSystem>();
                fx.transform.SetParent(container);
                fx.transform.localPosition = Vector3.zero;
                fx.Play(true);
                
                _fxUsed.Add(fx.gameObject);
                
                // Pitch grows linearly with index; with _prizeAppearsPitch of 0 every card plays
                // at 1.0.
                float pitch = 1.0f + (_prizeAppearsPitch * index);

                _audioSystem.Play(_prizeAppearsSound, pitch);
            });
            
            cardAppearsSequence.AppendInterval(_betweenPrizesDelay);
            
            // Runs while the sequence is being built in DoShow, so analytics for every prize in
            // the batch are sent before any card appears.
            SendPrizeReceivedAnalytic(prize);
            
            return cardAppearsSequence;
        }
        
        private void DropBox()
        {
            if (_box == null)
            {
                return;
            }
            _box.gameObject.SetActive(true);
            _box.Drop();
        }
        
        private void OpenBox()
        {
            if (_box == null)
            {
                return;
            }
            _box.Open();
        }
        
        /// <summary>
        /// Does nothing when no box view is set.
        /// </summary>
        private void ShakeBox()
        {
            if (_box == null)
            {
                return;
            }
            _box.Shake();
        }
        
        /// <summary>
        /// The pool is keyed by the prize type's name, so each prize type needs a matching pooled
        /// widget entry.
        /// </summary>
        private IGachaPrizeWidget ShowPrize(GachaPrizeModel prize, Transform container)
        {
            var prizeModelName = prize.Type.ToString();
            // The as cast yields null when the pooled object is not an IGachaPrizeWidget, and in
            // that case the method returns null.
            var prizeWidget = _prizeWidgetsPool.Show(prizeModelName, prize) as IGachaPrizeWidget;
            if (prizeWidget == null)
            {
                return null;
            }
            container.gameObject.SetActive(true);
            prizeWidget.GameObject.transform.SetParent(container);
            prizeWidget.GameObject.transform.localPosition = Vector3.zero;
            return prizeWidget;
        }
        
        private Transform FindContainerForPrize(int index)
        {
            if (index < 0)
            {
                return null;
            }
            if (index >= _prizesContainers.Length)
            {
                return null;
            }
            
            return _prizesContainers[index];
        }
        
        /// <summary>
        /// Out-of-range indexes return at once, including the -1 that IndexOfFirstHiden returns
        /// when every card is already revealed.
        /// </summary>
        private void RevealPrize(int prizeIndex)
        {
            if (prizeIndex < 0)
            {
                return;
            }
            if (prizeIndex >= _prizeWidgets.Length)
            {
                return;
            }
            var prizeWidget = _prizeWidgets[prizeIndex];
            // The Reveal and Idle effects below are keyed by the widget's rarity and parented to
            // the card's slot.
            prizeWidget.Reveal();

            ShakeBox();
            
            var revealFx = _fxPool.Provide(prizeWidget.Rarity + "Reveal");
            if (revealFx != null)
            {
                var fx = revealFx.GetComponent<ParticleSystem>();
                fx.transform.SetParent(prizeWidget.GameObject.transform.parent);
                
                fx.transform.localPosition = Vector3.zero;
                fx.Play();

                _fxUsed.Add(revealFx);
            }
            
            var idleFx = _fxPool.Provide(prizeWidget.Rarity + "Idle");
            if (idleFx != null)
            {
                var fx = idleFx.GetComponent<ParticleSystem>();
                fx.transform.SetParent(prizeWidget.GameObject.transform.parent);
                // Places the idle effect first among the slot's children, ahead of the card in
                // sibling order.
                fx.transform.SetAsFirstSibling();

                fx.transform.localPosition = Vector3.zero;
                fx.Play();
                
                _fxUsed.Add(idleFx);
            }

            // The clip name gets a suffix: a resource prize adds its ResourceId, a character prize
            // adds its rarity, and any other widget plays plain "Reveal".
            var soundClip = "Reveal";
            var resourcePrizeWidget = prizeWidget as ResourceGachaPrizeWidget;
            var characterPrizeWidget = prizeWidget as CharacterGachaPrizeWidget;
            if (resourcePrizeWidget != null)
            {
                soundClip += resourcePrizeWidget.Model.ResourceId;
            }else if (prizeWidget is CharacterGachaPrizeWidget)
            {
                soundClip += characterPrizeWidget.Model.Rarity;
            }
            
            _audioSystem.Play(soundClip);
            
            // A result of -1 means this was the last hidden card, so closing is now allowed.
            var index = IndexOfFirstHiden();
            if (index == -1)
            {
                _exitButton.gameObject.SetActive(true);
            }
            
            // Sent after every reveal, not only after the last one.
            _messageBus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.GACHA_FINISHED));

        }
        
        private bool IsRevealed(int prizeIndex)
        {
            if (prizeIndex < 0)
            {
                return false;
            }
            if (prizeIndex >= _prizeWidgets.Length)
            {
                return false;
            }
            
            var prizeWidget = _prizeWidgets[prizeIndex];
            return prizeWidget.IsRevealed;
        }
        
        private int IndexOf(IGachaPrizeWidget prizeWidget)
        {
            for (var i = 0; i < _prizeWidgets.Length; i++)
            {
                if (_prizeWidgets[i] == prizeWidget)
                {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Skips null entries, so slots whose card has not appeared yet never count as hidden.
        /// </summary>
        private int IndexOfFirstHiden()
        {
            for (var i = 0; i < _prizeWidgets.Length; i++)
            {
                if (_prizeWidgets[i] == null)
                {
                    continue;
                }
                if (!_prizeWidgets[i].IsRevealed)
                {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Events for widgets not in this batch give -1 from IndexOf and are ignored.
        /// </summary>
        private void OnGachaPrizeCardClickedEvent(IMessageBusEvent eventData)
        {
            var evt = eventData as GachaPrizeWidgetCardClickedEvent;
            if (evt == null)
            {
                return;
            }
            if (!_canRevealPrizes)
            {
                return;
            }
            var prizeIndex = IndexOf(evt.Widget);
            if (prizeIndex == -1)
            {
                return;
            }
            // Clicking an already revealed card reveals the first hidden one instead; when none is
            // left, RevealPrize receives -1 and does nothing.
            if (IsRevealed(prizeIndex))
            {
                prizeIndex = IndexOfFirstHiden();
            }
            RevealPrize(prizeIndex);
        }
        
        /// <summary>
        /// Each background tap reveals the next hidden card in slot order.
        /// </summary>
        public void OnBackgroundClicked()
        {
            if (!_canRevealPrizes)
            {
                return;
            }
            var prizeIndex = IndexOfFirstHiden();
            if (prizeIndex == -1)
            {
                return;
            }
            RevealPrize(prizeIndex);
        }

        /// <summary>
        /// Picks the analytic by concrete prize model type; a prize of none of the three types
        /// sends nothing.
        /// </summary>
        private void SendPrizeReceivedAnalytic(GachaPrizeModel prize)
        {
            var resourcePrize = prize as ResourceGachaPrizeModel;
            var itemPrize = prize as ItemGachaPrizeModel;
            var characterPrize = prize as CharacterGachaPrizeModel;
            
            
            if (resourcePrize != null)
            {
                SendResourcePrizeAnalytic(resourcePrize);
            }
            else if (itemPrize != null)
            {
                SendItemPrizeAnalytic(itemPrize);
            }
            else if(characterPrize != null)
            {
                SendCharacterPrizeAnalytic(characterPrize);
            }
        }

        private void SendResourcePrizeAnalytic(ResourceGachaPrizeModel prize)
        {
            var evt = new ResourceEvent(ResourceEvent.EType.Gacha, _context, _gachaId,
                    prize.AmountDelta, prize.ResourceId);
            _analyticsProvider.SendEvent(evt);
        }

        private void SendItemPrizeAnalytic(ItemGachaPrizeModel prize)
        {
            // Only newly obtained items count; the core loop analytic is sent only when
            // CompleteStep returns true.
            if (prize.IsNew)
            {
                if (CoreLoopAnalyticHelper.CompleteStep(CoreLoopAnalyticHelper.Step.UpgradeOrUnlock))
                {
                    CoreLoopAnalyticHelper.SendAnalytic(_analyticsProvider);
                }
            }
        }

        private void SendCharacterPrizeAnalytic(CharacterGachaPrizeModel prize)
        {
            if (prize.IsNew)
            {
                if (CoreLoopAnalyticHelper.CompleteStep(CoreLoopAnalyticHelper.Step.UpgradeOrUnlock))
                {
                    CoreLoopAnalyticHelper.SendAnalytic(_analyticsProvider);
                }
            }
        }
    }
}
