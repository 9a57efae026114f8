/*
 * Builds a shuffled card library from a DeckModel, keeps a hand array of four entries plus one
 * preview card, and animates pooled widgets into the preview and from the preview into the hand.
 * Initialize must run first to create the hand and lock mask, and Shuffle must run before
 * CreateInitialHand or DrawNextCard, which take cards from the library. DrawNextCard and
 * ShowNextCardFromDeck change the data when called and return DOTween sequences that only animate
 * the result. Building a sequence therefore already moves cards. Per-slot lock state lives in a
 * mask that is reapplied to whatever widget lands in the slot, and RemoveCardFromHand frees the
 * widget and puts the card back into the library.
 */
using System;
using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    public class DeckController : MonoBehaviour, global::Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        #region Fields
        [Header("Parameters")]
        public DeckModel Deck;

        [Header("References")]
        [SerializeField]
        private ObjectPool _cardWidgetsPool;
        [SerializeField]
        private CardContainer[] _cardsInHandContainers;
        [SerializeField]
        private CardContainer _nextCardContainer;

        [Header("Animations")]
        [SerializeField]
        private AnimationSettings _animationSettings;

        [Header("Audio")]
        [SerializeField]
        private string _drawCardSound;
        [SerializeField]
        private string _cardOnHandSound;

        private BattleController _battleController;
        private IGameStaticModel _gameStaticModel;
        private AudioSystem _audioSystem;

        /// <summary>
        /// Draw source: the next card is taken from index 0, and cards removed from the hand are
        /// stored back at a free index.
        /// </summary>
        private FixedArray<ZombiesWarCharacterStaticModel> _cardLibrary;
        /// <summary>
        /// Card in the preview container; the next DrawNextCard moves it into the hand.
        /// </summary>
        private ZombiesWarCharacterStaticModel _nextCard;
        private FixedArray<ZombiesWarCharacterStaticModel> _cardsInHand;
        /// <summary>
        /// Static, so all instances share it; each Shuffle replaces it with a fresh array before
        /// filling it.
        /// </summary>
        private static FixedArray<ZombiesWarCharacterStaticModel> _operationCache;

        /// <summary>
        /// Per-slot lock state, kept apart from the widgets so it outlives the card in the slot.
        /// </summary>
        private CardSlotLockInfo[] _lockMask;
        #endregion Fields

        #region Properties
        public bool IsInitialized { get; private set; }
        public IEnumerable<ZombiesWarCharacterStaticModel> CardsInHand => _cardsInHand;
        #endregion Properties

        #region Lifecycle
        [Inject]
        public void InjectDependencies(BattleController battleController, IGameStaticModel gameStaticModel, AudioSystem audioSystem)
        {
            _battleController = battleController;
            _gameStaticModel = gameStaticModel;
            _audioSystem = audioSystem;
        }

        /// <summary>
        /// Guarded so repeat calls do nothing; every slot starts locked with no lock icon.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized) return;

            _cardsInHand = new FixedArray<ZombiesWarCharacterStaticModel>(4, false);
            _nextCard = null;
            var defaultSlotInfo = new CardSlotLockInfo() { IsLocked = true, ShowLockIcon=false } ;
            // CardSlotLockInfo is a struct, so each element is its own copy of the default and
            // editing one slot leaves the others unchanged.
            _lockMask = new CardSlotLockInfo[]{ defaultSlotInfo, defaultSlotInfo, defaultSlotInfo, defaultSlotInfo};
            _cardWidgetsPool.Initialize();
            IsInitialized = true;
        }
        #endregion Lifecycle

        #region Public
        /// <summary>
        /// Returns the first hand container whose widget shows the given card name, skipping empty
        /// or missing containers, or null if none matches.
        /// </summary>
        public CardContainer FindHandContainer(string card)
        {
            foreach (CardContainer container in _cardsInHandContainers)
            {
                if (container == null) continue;
                if (container.Widget == null) continue;
                if (container.Widget.CardName != card) continue;
                return container;
            }
            return null;
        }

        /// <summary>
        /// Out-of-range indices and empty slots are ignored.
        /// </summary>
        public void ForceNextPlayPosition(int cardIndex, Vector3 worldPosition)
        {
            if (cardIndex < 0) return;
            if (cardIndex >= _cardsInHandContainers.Length) return;

            var container = _cardsInHandContainers[cardIndex];
            if (container.Widget == null) return;

            container.Widget.ForceNextPlayPosition(worldPosition);
        }

        public void ClearForceNextPlayPosition(int cardIndex)
        {
            if (cardIndex < 0) return;
            if (cardIndex >= _cardsInHandContainers.Length) return;

            var container = _cardsInHandContainers[cardIndex];
            if (container.Widget == null) return;

            container.Widget.ClearForceNextPlayPosition();
        }

        public void RemoveCardFromHand(ZombiesWarCharacterStaticModel card)
        {
            RemoveCardFromHand(card, _cardsInHand, _cardLibrary, _cardsInHandContainers, _cardWidgetsPool);
        }

        /// <summary>
        /// The private overload assigns the preview card to a hand slot right away. The returned
        /// sequence animates it there and ends with ShowNextCardFromDeck, whose data changes also
        /// happen while this sequence is being built.
        /// </summary>
        public Sequence DrawNextCard()
        {
            CardContainer container = DrawNextCard(
                _nextCard,
                _cardsInHand,
                _cardsInHandContainers,
                _nextCardContainer,
                _battleController.PlayerFaction);

            CardWidget widget = container.Widget;

            // Slot index of the receiving container, needed by the final callback to read that
            // slot's lock state.
            int index = -1;
            for (int i = 0; i < _cardsInHandContainers.Length; i++)
            {
                CardContainer curContainer = _cardsInHandContainers[i];
                if (curContainer == container)
                {
                    index = i;
                }
            }

            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallback(() =>
            {
                widget.DisableTransformation();
                widget.DisableInteraction(false);
                _audioSystem.Play(_drawCardSound);
            });
            sequence.Append(
                widget.transform.DOLocalMove(Vector3.zero, _animationSettings.CardDrawDuration)
                    .SetEase(Ease.OutBack, _animationSettings.CardDrawOvershoot));
            // Inserted at time 0, so the scale to full size runs alongside the move.
            sequence.Insert(0,
                widget.transform.DOScale(1, _animationSettings.CardDrawDuration)
                    .SetEase(Ease.OutBack, _animationSettings.CardDrawOvershoot));
            // The widget was non-interactive during the flight. This reapplies the slot's recorded
            // lock state, so a slot locked before the draw stays locked.
            sequence.AppendCallback(() =>
            {
                widget.EnableTransformation();
                if (_lockMask[index].IsLocked)
                {
                    LockCardSlot(index, _lockMask[index].ShowLockIcon);
                }
                else
                {
                    UnlockCardSlot(index);
                }
                widget.UpdateDragPivot();
                _audioSystem.Play(_cardOnHandSound);
            });
            sequence.Append(ShowNextCardFromDeck());
            return sequence;
        }

        /// <summary>
        /// Takes the next card from the library and attaches a pooled widget to the preview
        /// container immediately. The sequence then slides it in and scales it to 0.7 of hand size.
        /// </summary>
        public Sequence ShowNextCardFromDeck()
        {
            _nextCard = SelectNextCardDrawFromDeck(_cardLibrary);

            CardContainer container = ShowNextCardDrawFromDeck(
                _nextCard,
                _nextCardContainer,
                _cardWidgetsPool,
                _battleController.PlayerFaction);

            CardWidget widget = container.Widget;

            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallback(() =>
            {
                widget.DisableInteraction(false);
                widget.DisableTransformation();
            });
            sequence.Append(
                widget.transform.DOLocalMove(Vector3.zero, _animationSettings.CardDrawDuration)
                    .SetEase(Ease.OutBack, _animationSettings.CardDrawOvershoot));
            sequence.Insert(0,
                widget.transform.DOScale(0.7f, _animationSettings.CardDrawDuration)
                    .SetEase(Ease.OutBack, _animationSettings.CardDrawOvershoot));
            sequence.AppendCallback(() =>
            {
                widget.UpdateDragPivot();
            });
            return sequence;
        }

        /// <summary>
        /// Takes the card at index 0 and removes it with the flag true, the same form Shuffle uses
        /// on its cache.
        /// </summary>
        private static ZombiesWarCharacterStaticModel SelectNextCardDrawFromDeck(FixedArray<ZombiesWarCharacterStaticModel> cardsLibrary)
        {
            ZombiesWarCharacterStaticModel card = cardsLibrary[0];
            cardsLibrary.Remove(0, true);
            return card;
        }

        /// <summary>
        /// Returns null with nothing changed when no free index is reported or the index is outside
        /// the hand or the container array. Otherwise the preview widget is moved into that slot's
        /// container and the preview container is emptied for the next card.
        /// </summary>
        private CardContainer DrawNextCard(ZombiesWarCharacterStaticModel card, FixedArray<ZombiesWarCharacterStaticModel> cardsInHand, CardContainer[] cardContainers, CardContainer nextCardContainer, IFaction faction)
        {
            //1. Find available hand index
            int index = cardsInHand.FindAvailableIndex();
            if (index < 0)
            {
                return null;
            }
            //2. Check valid range
            if (index >= cardsInHand.Size)
            {
                return null;
            }
            if (index >= cardContainers.Length)
            {
                return null;
            }

            //3. Associate data with card
            cardsInHand[index] = card;
            CardContainer container = cardContainers[index];
            CardWidget widget = nextCardContainer.Widget;
            Associate(card, faction, widget, container);
            // Taps on hand widgets reset the other hand widgets.
            widget.OnTapped = OnCardOnHandTapped;
            widget.OnReleased = OnCardOnHandTapReleased;

            nextCardContainer.Widget = null;

            return container;
        }

        private static CardContainer ShowNextCardDrawFromDeck(ZombiesWarCharacterStaticModel nextCard, CardContainer container, ObjectPool cardWigetsPool, IFaction faction)
        {
            GameObject go = cardWigetsPool.Provide();
            CardWidget widget = go.GetComponent<CardWidget>();
            // The later DOLocalMove to zero animates from this point, because Associate reparents
            // without changing world position.
            go.transform.position = cardWigetsPool.pooledParent.position;

            Associate(nextCard, faction, widget, container);
            widget.DisableInteraction(false);
            widget.DisableTransformation();
            return container;
        }

        /// <summary>
        /// Does nothing if the card is not in the hand. Otherwise it clears the hand entry, returns
        /// the matching widget to the pool and detaches its handlers, then stores the card in the
        /// library at a free index so it can be drawn again.
        /// </summary>
        private static void RemoveCardFromHand(ZombiesWarCharacterStaticModel card, FixedArray<ZombiesWarCharacterStaticModel> cardsInHand, FixedArray<ZombiesWarCharacterStaticModel> cardsLibrary, CardContainer[] cardContainers, ObjectPool widgetsPool)
        {
            //1. Find available hand index
            int index = cardsInHand.IndexOf(card);
            if (index < 0)
            {
                return;
            }
            //2. Check valid range
            if (index >= cardsInHand.Size)
            {
                return;
            }

            //3. Remove card from hand's model
            cardsInHand.Remove(index, false);

            //4. Destroy widget and decouple refs in container
            foreach (CardContainer container in cardContainers)
            {
                if (container.Widget == null) continue;
                // Matches by card id; only the first widget with that id is freed.
                if (container.Widget.CardName != card.id) continue;

                widgetsPool.Free(container.Widget.gameObject);
                container.Widget.Reset();
                container.Widget.OnTapped = null;
                container.Widget.OnReleased = null;
                container.Widget = null;
                break;
            }

            //5. Reassign card value to library
            int libraryIndex = cardsLibrary.FindAvailableIndex();
            cardsLibrary[libraryIndex] = card;
        }

        /// <summary>
        /// Logs an error and changes nothing when the widget or container is null. SetParent keeps
        /// the widget's world position, so the callers' DOLocalMove(Vector3.zero) slides it from
        /// where it was into the container.
        /// </summary>
        private static void Associate(ZombiesWarCharacterStaticModel card, IFaction faction, CardWidget widget, CardContainer container)
        {
            if (widget == null)
            {
                Debug.LogError($"No widget passed for card {card}");
                return;
            }

            if (container == null)
            {
                Debug.LogError($"No container passed for card {card}");
                return;
            }

            widget.transform.SetParent(container.Parent);
            widget.Initialize();
            widget.AssociateWith(card.id, faction);
            widget.UpdateDragPivot();
            container.Widget = widget;
        }
        #endregion Public

        #region Methods
        /// <summary>
        /// Resolves each deck name to a character, skipping empty names and names that don't
        /// resolve, then moves the cards one at a time from the cache to the library in random
        /// order. Example: 8 names with 2 empty give 6 cards at library indices 0 to 5.
        /// </summary>
        public void Shuffle(DeckModel deck)
        {
            Deck = deck;

            _cardLibrary = new FixedArray<ZombiesWarCharacterStaticModel>(deck.CardNames.Length, false);
            _operationCache = new FixedArray<ZombiesWarCharacterStaticModel>(deck.CardNames.Length, false);
            int validItems = 0;
            for (int i = 0; i < deck.CardNames.Length; i++)
            {
                if (string.IsNullOrEmpty(deck.CardNames[i])) continue;

                var card = _gameStaticModel.GetCharacter(deck.CardNames[i]) as ZombiesWarCharacterStaticModel;
                if(card == null) continue;

                // Stored at the deck's own index i rather than packed.
                _operationCache[i] = card;
                validItems++;
            }

            for (int i = 0; i < validItems; i++)
            {
                // The integer form of Random.Range excludes its upper bound, so the index stays
                // below Count.
                int targetInOperation = UnityEngine.Random.Range(0, _operationCache.Count);
                ZombiesWarCharacterStaticModel target = _operationCache[targetInOperation];
                _operationCache.Remove(targetInOperation, true);
                _cardLibrary[i] = target;
            }
        }

        /// <summary>
        /// Same as Shuffle(deck), except the first initialShuffle.Length draws are forced to the
        /// listed card ids in order; later draws are random.
        /// </summary>
        public void Shuffle(DeckModel deck, string[] initialShuffle)
        {
            Deck = deck;

            _cardLibrary = new FixedArray<ZombiesWarCharacterStaticModel>(deck.CardNames.Length, false);
            _operationCache = new FixedArray<ZombiesWarCharacterStaticModel>(deck.CardNames.Length, false);
            int validItems = 0;
            for (int i = 0; i < deck.CardNames.Length; i++)
            {
                if (string.IsNullOrEmpty(deck.CardNames[i])) continue;

                var card = _gameStaticModel.GetCharacter(deck.CardNames[i]) as ZombiesWarCharacterStaticModel;
                if (card == null) continue;

                _operationCache[i] = card;
                validItems++;
            }

            for (int i = 0; i < validItems; i++)
            {
                ZombiesWarCharacterStaticModel target;
                if (i < initialShuffle.Length)
                {
                    string cardType = initialShuffle[i];
                    // The first card whose id matches is taken; a missing id returns null and a
                    // random card is taken instead.
                    target = _operationCache.Find((ZombiesWarCharacterStaticModel element) => element.id == cardType);
                }
                else
                {
                    int targetInOperation = UnityEngine.Random.Range(0, _operationCache.Count);
                    target = _operationCache[targetInOperation];
                }
                if (target == null)
                {
                    target = _operationCache[UnityEngine.Random.Range(0, _operationCache.Count)];
                }
                // If even the random pick is null, library index i stays unassigned and the loop
                // moves on.
                if (target == null) continue;

                _operationCache.Remove(target, true);
                _cardLibrary[i] = target;
            }
        }


        /// <summary>
        /// Building the sequence clears the hand, shows the preview card and draws one card per
        /// container. When played, it locks all slots, waits one draw duration after the preview,
        /// animates the draws one after another and only then unlocks every slot.
        /// </summary>
        public Sequence CreateInitialHand()
        {
            _cardsInHand.Clear();
            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallback(() =>
            {
                for (int i = 0; i < _cardsInHandContainers.Length; i++)
                {
                    LockCardSlot(i);
                }
            });
            sequence.Append(ShowNextCardFromDeck());
            sequence.AppendInterval(_animationSettings.CardDrawDuration);
            for (int i = 0; i < _cardsInHandContainers.Length; i++)
            {
                sequence.Append(DrawNextCard());
            }
            sequence.AppendCallback(() =>
            {
                for (int i = 0; i < _cardsInHandContainers.Length; i++)
                {
                    UnlockCardSlot(i);
                }
            });
            sequence.Play();
            return sequence;
        }

        /// <summary>
        /// The mask is updated even for an empty slot, so a card drawn into it later picks up the
        /// lock in DrawNextCard's final callback.
        /// </summary>
        public void LockCardSlot(int index, bool showLockIcon = false)
        {
            if (index < 0) return;
            if (index >= _cardsInHandContainers.Length) return;

            _lockMask[index].IsLocked = true;
            _lockMask[index].ShowLockIcon = showLockIcon;
            var container = _cardsInHandContainers[index];
            if (container.Widget != null)
            {
                container.Widget.DisableInteraction(showLockIcon);
            }
        }

        /// <summary>
        /// Only IsLocked is cleared; ShowLockIcon keeps its value.
        /// </summary>
        public void UnlockCardSlot(int index)
        {
            if (index < 0) return;
            if (index >= _cardsInHandContainers.Length) return;
            _lockMask[index].IsLocked = false;
            var container = _cardsInHandContainers[index];
            if (container.Widget != null)
            {
                container.Widget.EnableInteraction();
            }
        }

        /// <summary>
        /// Only hand widgets are ticked, not the preview widget.
        /// </summary>
        public void Tick(double time, float deltaTime)
        {
            foreach (CardContainer container in _cardsInHandContainers)
            {
                if (container.Widget == null) continue;

                container.Widget.Tick(time, deltaTime);
            }
        }

        /// <summary>
        /// Resets every other hand widget, leaving the tapped one as it is.
        /// </summary>
        private void OnCardOnHandTapped(CardWidget widget)
        {
            foreach (CardContainer container in _cardsInHandContainers)
            {
                if (container == null) continue;
                if (container.Widget == null) continue;
                if (container.Widget == widget) continue;

                container.Widget.Reset();
            }
        }

        private void OnCardOnHandTapReleased(CardWidget widget)
        {

        }
        #endregion Methods

        #region Inner Types

        [Serializable]
        public struct AnimationSettings
        {
            /// <summary>
            /// Length of the move and scale tweens for draws and previews, and of
            /// CreateInitialHand's pause.
            /// </summary>
            public float CardDrawDuration;
            /// <summary>
            /// Overshoot strength passed to Ease.OutBack.
            /// </summary>
            public float CardDrawOvershoot;
        }

        [Serializable]
        public class CardContainer
        {
            /// <summary>
            /// Widgets are parented here and animate to its local origin.
            /// </summary>
            public Transform Parent;
            public CardWidget Widget;
        }

        /// <summary>
        /// A value type, edited in place through the _lockMask array element.
        /// </summary>
        public struct CardSlotLockInfo
        {
            public bool IsLocked;
            public bool ShowLockIcon;
        }
        #endregion Inner Types
    }
}
