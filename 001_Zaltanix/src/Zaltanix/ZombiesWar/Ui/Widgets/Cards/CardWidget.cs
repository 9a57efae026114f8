/*
 * Drives one playable card in the battle hand. Initialize connects the drag, distance-threshold
 * and tap helpers to private handlers, and AssociateWith then binds the card to a character or
 * spell definition and to the plane it is placed on. A card is played either by dragging it past
 * the threshold and releasing, or by tapping, releasing and then clicking the battlefield, which
 * Tick turns into a simulated drag. A successful play sends a spawn or cast RPC to all clients,
 * restarts the cast timer, removes the card from the hand and posts a CardPlayedEvent. Tick must
 * run every frame.
 */
using System;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Ui.Views;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Input;
using DG.Tweening;
using Zenject;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.Messaging;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Cards
{
    public class CardWidget : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, IDisposable, Zenject.IInitializable
    {
        /// <summary>
        /// Base for message-bus events raised by a card; it records which widget raised them.
        /// </summary>
        public abstract class CardWidgetEvent : IMessageBusEvent
        {
            protected CardWidgetEvent(CardWidget widget)
            {
                Widget = widget;
            }

            public CardWidget Widget { get; private set; }
        }

        /// <summary>
        /// Posted through the message bus from OnDragEnd after a successful play, carrying the
        /// definition that was played.
        /// </summary>
        public class CardPlayedEvent : CardWidgetEvent
        {
            public CardPlayedEvent(CardWidget widget, ZombiesWarCharacterStaticModel card) : base(widget)
            {
                Card = card;
            }

            public ZombiesWarCharacterStaticModel Card { get; private set; }
        }

        /// <summary>
        /// Tracks how the current interaction started. OnReleasedEvent proceeds only in Tap mode,
        /// and starting a drag switches to Drag, so releasing after a drag does not also start the
        /// tap-then-click placement.
        /// </summary>
        public enum EMode
        {
            Tap,
            Drag,
        }

        [Header("Parameters")]
        public string CardName;

        [Header("References")]
        [SerializeField] private DraggableWidget _draggableWidget;
        [SerializeField] private TransformWidgetByDistance _transformWidgetByDistance;
        [SerializeField] private TapWidget _tapWidget;
        [SerializeField] private CooldownWidget _cooldownWidget;
        [SerializeField] private ParticleSystem _usableParticles;
        [SerializeField] private CardView _cardView;
        [SerializeField] private Image _blockedIcon;

        [Header("Audio")]
        [SerializeField] private string _onResetSound;
        [SerializeField] private string _onClickSound;

        /// <summary>
        /// Any value set in the inspector is replaced by InjectDependencies.
        /// </summary>
        [Header("Scene References")]
        [SerializeField] private BattleController _battleController;

        [Header("Debug Info")]
        [SerializeField] private EMode _mode;

        /// <summary>
        /// Set whenever CanUseCard fails, which covers a lack of water as well as the cast timer.
        /// </summary>
        public bool IsOnCooldown { get; private set; }

        public bool IsInitialized { get; private set; }
        public System.Action<CardWidget> OnTapped;
        public System.Action<CardWidget> OnReleased;

        private IFaction _faction;
        private IMouseOnPlane _mouseOnPlane;
        private ZombiesWarCharacterStaticModel _cardTemplate;
        /// <summary>
        /// Index into the per-level SightRange and SpellRadius arrays; AssociateWith sets it to 0
        /// when the player has no instance of the card.
        /// </summary>
        private int _level;
        private bool _isUsable;
        /// <summary>
        /// Increased in Tick and reset to 0 on each play; the card is ready once it reaches
        /// CooldownDuration.
        /// </summary>
        private float _elapsedTimeSinceCast;
        /// <summary>
        /// Set after a tap release; the next left mouse-down in Tick starts a simulated drag, which
        /// then runs under _isSimulatingDrag until mouse-up.
        /// </summary>
        private bool _isWaitingClick;
        private bool _isSimulatingDrag;
        private EventTrigger _eventTrigger;
        private AudioSystem _audioSystem;
        private IMessageBus _messageBus;
        /// <summary>
        /// One-shot override: the next deploy or cast uses _forcedPosition, converted into the
        /// plane, and then clears this flag.
        /// </summary>
        private bool _hasToForcePosition;
        private Vector3 _forcedPosition;
        private Sequence _blockIconSequence;

        [Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem, IMessageBus messageBus)
        {
            _battleController = battleController;
            _audioSystem = audioSystem;
            _messageBus = messageBus;
        }

        /// <summary>
        /// Runs once. Each helper gets its handlers before its own Initialize is called. The
        /// blocked icon starts disabled at zero scale so it can later animate in.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }
            _eventTrigger = GetComponentInChildren<EventTrigger>();
            _draggableWidget.OnDragStart = OnDragStart;
            _draggableWidget.OnDragEnd = OnDragEnd;
            _draggableWidget.OnDragged = OnDrag;
            _draggableWidget.Initialize();
            _transformWidgetByDistance.OnPassessThreshold = OnPassessThreshold;
            _transformWidgetByDistance.OnBackInsideThreshold = OnBackInsideThreshold;
            _transformWidgetByDistance.Initialize();
            _tapWidget.OnTap = OnTappedEvent;
            _tapWidget.OnRelease = OnReleasedEvent;
            _tapWidget.Initialize();
            InitializeBlockIcon();
            IsOnCooldown = false;
            IsInitialized = true;
        }

        /// <summary>
        /// Looks up the shared definition and the player's instance by name. An unknown name logs
        /// an error and returns, leaving the previous binding intact. The elapsed time is set equal
        /// to CooldownDuration, so the timer check passes at once. A character places on the
        /// faction's spawn area and a spell on the whole scene plane; any other type keeps the
        /// previous plane.
        /// </summary>
        public void AssociateWith(string cardName, IFaction faction)
        {
            var staticInfo = _battleController.Characters.FindDefinition(cardName);
            var dynamicInfo = _battleController.Characters.FindInstance(cardName);

            if (staticInfo == null)
            {
                Debug.LogError("Failed to associated card with card id " + cardName);
                return;
            }

            CardName = staticInfo.id;
            _cardTemplate = staticInfo;
            _faction = faction;
            _level = dynamicInfo != null ? dynamicInfo.level : 0;
            _elapsedTimeSinceCast = staticInfo.CooldownDuration;
            _cooldownWidget.SetProgress(1f);
            _cardView.UpdateView(staticInfo);

            switch (staticInfo.Type)
            {
                case ECardType.Character:
                    _mouseOnPlane = faction.SpawnArea;
                    break;
                case ECardType.Spell:
                    _mouseOnPlane = _battleController.SceneSettings.ScenePlane;
                    break;
            }

            _tapWidget.IsInteractable = true;
        }

        /// <summary>
        /// Stores a screen point that the next play converts to a point inside the placement plane
        /// instead of using the pointer; the override is used once.
        /// </summary>
        public void ForceNextPlayPosition(Vector3 screenPoint)
        {
            _hasToForcePosition = true;
            _forcedPosition = screenPoint;
        }

        public void ClearForceNextPlayPosition()
        {
            _hasToForcePosition = false;
        }

        public void Tap()
        {
            _mode = EMode.Tap;
            _tapWidget.Tap();
        }

        public void Release()
        {
            _tapWidget.Release();
        }

        /// <summary>
        /// Sends the card back to its hand slot, clears the water highlight, the area and the
        /// indicator, returns to Drag mode and plays the reset sound. It does not re-enable
        /// interaction; OnDragEnd calls EnableInteraction itself after a failed drop.
        /// </summary>
        public void Reset()
        {
            UnHighlightResourcesCost();
            HideCastingArea();
            HideMouseIndicator();
            _tapWidget.Reset();
            _draggableWidget.ResetPosition();
            _mode = EMode.Drag;
            _audioSystem.Play(_onResetSound);
        }

        public void UpdateDragPivot()
        {
            _transformWidgetByDistance.UpdatePivotPosition();
            _draggableWidget.UpdateOriginalPosition();
        }

        /// <summary>
        /// Sends one spawn RPC per horde member. The scatter is 0.4 × HordeCount; with HordeCount
        /// 5, each unit lands at a random x and z within ±2 of the drop point. Every unit faces
        /// from the player's main vehicle toward the enemy's, and its target keeps the drop point's
        /// z. isRoot marks the first unit and isLast the final one.
        /// </summary>
        private void DeployCharacter()
        {
            var position = _mouseOnPlane.PointOnPlane;
            var offset = 0.4f * _cardTemplate.HordeCount;

            if (_hasToForcePosition)
            {
                position = _mouseOnPlane.ConvertToPointInside(_forcedPosition);
                _hasToForcePosition = false;
            }
            for (var i = 0; i < _cardTemplate.HordeCount; i++)
            {
                var selfGuid = _battleController.Characters.GenerateGUID(_battleController.PlayerFaction);
                var factionId = _battleController.PlayerFaction.Id;
                var level = _level;
                var direction = (_battleController.EnemyFaction.MainVehicle.transform.position - _battleController.PlayerFaction.MainVehicle.transform.position).normalized;
                var targetPoint = _battleController.EnemyFaction.MainVehicle.transform.position;
                targetPoint.z = position.z;
                // Spawn times are staggered by 50 ms per unit: unit 0 at NextSafeTime, unit 1 at
                // +0.05 s, unit 4 at +0.2 s.
                var timeCasted = _battleController.Network.NextSafeTime + (i * 50) / 1000f;
                var isLast = i == _cardTemplate.HordeCount - 1;
                var isRoot = i == 0;
                var newPosition = position + new Vector3(UnityEngine.Random.Range(-offset, offset), 0, UnityEngine.Random.Range(-offset, offset));
                _battleController.Network.photonView.RPC("RPCSpawnCharacter", PhotonTargets.All, selfGuid, factionId, CardName, level, newPosition, direction, targetPoint, timeCasted, isLast, isRoot);
            }
        }

        /// <summary>
        /// Sends a single cast RPC from the pointer point or the forced point, with a zero
        /// pre-launch position.
        /// </summary>
        private void CastSpell()
        {
            var prelaunchPosition = Vector3.zero;

            var launchPosition = _mouseOnPlane.PointOnPlane;
            var selfGuid = _battleController.Characters.GenerateGUID(_battleController.PlayerFaction);
            var factionId = _battleController.PlayerFaction.Id;
            var level = _level;
            var timeCasted = _battleController.Network.NextSafeTime;

            if (_hasToForcePosition)
            {
                launchPosition = _mouseOnPlane.ConvertToPointInside(_forcedPosition);
                _hasToForcePosition = false;
            }
            _battleController.Network.photonView.RPC("RPCCastSpell", PhotonTargets.All, selfGuid, timeCasted, CardName, level, prelaunchPosition, launchPosition, factionId, true, true);
        }

        /// <summary>
        /// Usable only when bound to a definition, when enough water is available, and when the
        /// cast timer has reached the cooldown. Fuel cost is not checked here.
        /// </summary>
        private bool CanUseCard()
        {
            if (_cardTemplate == null)
            {
                return false;
            }
            if (!_battleController.Resources.HasWater(_cardTemplate.WaterCost))
            {
                return false;
            }
            if (_elapsedTimeSinceCast < _cardTemplate.CooldownDuration)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The tap helper is disabled for the whole drag so that letting go is not also treated as
        /// a tap.
        /// </summary>
        private void OnDragStart(PointerEventData eventData)
        {
            _mode = EMode.Drag;
            HighlightResourcesCost();
            _tapWidget.IsInteractable = false;
        }

        private void OnDrag(PointerEventData eventData)
        {
            _tapWidget.IsInteractable = false;
        }

        /// <summary>
        /// The card is played only if it was dragged past the distance threshold and the water
        /// check passes; otherwise it snaps back and becomes interactive again. On success the
        /// widget is not reset here. OnClickReleased also routes the simulated drag's release
        /// through this method.
        /// </summary>
        private void OnDragEnd(PointerEventData eventData)
        {
            var enoughResources = _battleController.Resources.HasWaterSafeCheck(_cardTemplate.WaterCost);
            if (_transformWidgetByDistance.IsTransformed && enoughResources)
            {
                switch (_cardTemplate.Type)
                {
                    case ECardType.Character:
                        DeployCharacter();
                        break;
                    case ECardType.Spell:
                        CastSpell();
                        break;
                }
                // Setting the timer to zero makes CanUseCard fail on the next Tick, which puts the
                // card on cooldown.
                _elapsedTimeSinceCast = 0;
                _battleController.Deck.RemoveCardFromHand(_cardTemplate);
                _messageBus.Notify(new CardPlayedEvent(this, _cardTemplate));
            }
            else
            {
                Reset();
                EnableInteraction();
            }
        }

        private void OnPassessThreshold()
        {
            ShowCastingArea();
            ShowMouseIndicator();
        }

        private void OnBackInsideThreshold()
        {
            HideCastingArea();
            HideMouseIndicator();
        }

        private void OnTappedEvent()
        {
            _mode = EMode.Tap;
            if (OnTapped != null)
            {
                OnTapped(this);
            }
        }

        /// <summary>
        /// Only a release that follows a tap continues. It shows the cost, the area and the
        /// indicator, then waits for the next click to place the card.
        /// </summary>
        private void OnReleasedEvent()
        {
            if (_mode != EMode.Tap)
            {
                return;
            }
            if (OnReleased != null)
            {
                OnReleased(this);
            }
            HighlightResourcesCost();
            ShowCastingArea();
            ShowMouseIndicator();
            WaitForClick();
        }

        /// <summary>
        /// Guarded so the particles restart only on a real change; the particle system is optional.
        /// </summary>
        public void AsUsable()
        {
            if (_isUsable)
            {
                return;
            }
            if (_usableParticles != null)
            {
                _usableParticles.gameObject.SetActive(true);
                _usableParticles.Play(true);
            }
            _isUsable = true;
        }

        public void AsNonUsable()
        {
            if (!_isUsable)
            {
                return;
            }
            if (_usableParticles != null)
            {
                _usableParticles.gameObject.SetActive(false);
                _usableParticles.Stop(true);
            }
            _isUsable = false;
        }

        public void EnableInteraction()
        {
            _draggableWidget.IsInteractable = true;
            _tapWidget.IsInteractable = true;
            HideBlockIcon();
        }

        // UI-based blocking effect with icon representing blocked card
        public void DisableInteraction(bool showBlockedIcon = false)
        {
            _draggableWidget.IsInteractable = false;
            _tapWidget.IsInteractable = false;
            if (showBlockedIcon)
            {
                ShowBlockIcon();
            }
        }

        private void InitializeBlockIcon()
        {
            _blockedIcon.enabled = false;
            _blockedIcon.transform.localScale = Vector3.zero;
        }

        /// <summary>
        /// Fades and scales the icon to full size over 0.5 s, in parallel because of Insert at 0,
        /// with an overshooting ease. A previous icon sequence that has not finished is jumped to
        /// its end first, so the two never run at once.
        /// </summary>
        private Sequence ShowBlockIcon()
        {
            var sequence = DOTween.Sequence();
            sequence.AppendCallback(() => _blockedIcon.enabled = true);
            sequence.Append(_blockedIcon.DOFade(1, 0.5f));
            sequence.Insert(0, _blockedIcon.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack));
            if (_blockIconSequence != null && !_blockIconSequence.IsComplete())
            {
                _blockIconSequence.Complete();
            }
            _blockIconSequence = sequence;
            return sequence;
        }

        /// <summary>
        /// Mirror of ShowBlockIcon toward zero. The image is enabled at the start so the fade-out
        /// can be seen.
        /// </summary>
        private Sequence HideBlockIcon()
        {
            var sequence = DOTween.Sequence();
            sequence.AppendCallback(() => _blockedIcon.enabled = true);
            sequence.Append(_blockedIcon.DOFade(0, 0.5f));
            sequence.Insert(0, _blockedIcon.transform.DOScale(0, 0.5f).SetEase(Ease.InBack));
            if (_blockIconSequence != null && !_blockIconSequence.IsComplete())
            {
                _blockIconSequence.Complete();
            }
            _blockIconSequence = sequence;
            return sequence;
        }

        public void EnableTransformation()
        {
            _transformWidgetByDistance.IsTransformable = true;
        }

        public void DisableTransformation()
        {
            _transformWidgetByDistance.IsTransformable = false;
        }

        /// <summary>
        /// Resets the cooldown bar to empty and stops the usable particles; FinishCooldown turns
        /// them back on.
        /// </summary>
        public void StartCooldown()
        {
            IsOnCooldown = true;
            _cooldownWidget.SetProgress(0);
            AsNonUsable();
        }

        public void FinishCooldown()
        {
            IsOnCooldown = false;
            AsUsable();
        }

        private void WaitForClick()
        {
            _isWaitingClick = true;
        }

        /// <summary>
        /// Converts the click to a plane point and cancels with Reset if it lies outside the
        /// plane's vertical area. Otherwise it fakes a drag start at the card's own position, then
        /// a drag to the cursor, so the draggable helper moves the card under the pointer. The flag
        /// set at the end makes Tick keep feeding drag events.
        /// </summary>
        private void OnClickDown(Vector2 mousePosition)
        {
            _isWaitingClick = false;
            _tapWidget.Reset();
            var mouse = _mouseOnPlane.Plane.ConvertToPlanePoint(mousePosition);
            if (!_mouseOnPlane.Plane.IsPointInsideVerticalArea(mouse))
            {
                Reset();
                return;
            }
            var dragEvent = new PointerEventData(EventSystem.current);
            dragEvent.position = transform.position;
            _draggableWidget.OnBeginDrag(dragEvent);
            var dragEvent2 = new PointerEventData(EventSystem.current);
            dragEvent2.position = mousePosition;
            _draggableWidget.OnDrag(dragEvent2);
            _isSimulatingDrag = true;
        }
        /// <summary>
        /// Finishes the simulated drag through OnDragEnd, so the same threshold and water checks as
        /// a real drag apply.
        /// </summary>
        private void OnClickReleased(Vector2 mousePosition)
        {
            _isSimulatingDrag = false;
            var dragEvent = new PointerEventData(EventSystem.current);
            dragEvent.position = mousePosition;
            OnDragEnd(dragEvent);
        }

        private void HighlightResourcesCost()
        {
            _battleController.Resources.HighlightWater(_cardTemplate.WaterCost);
        }

        private void UnHighlightResourcesCost()
        {
            _battleController.Resources.ClearWaterHighlight();
        }

        private void ShowCastingArea()
        {
            _mouseOnPlane.ShowArea();
        }

        private void HideCastingArea()
        {
            _mouseOnPlane.HideArea();
            _mouseOnPlane.HideMouseIndicator();
        }

        /// <summary>
        /// The indicator takes a diameter, so the level's radius is doubled; for example,
        /// SightRange[_level] of 3 draws a 6-unit circle.
        /// </summary>
        private void ShowMouseIndicator()
        {
            switch (_cardTemplate.Type)
            {
                case ECardType.Character:
                    _mouseOnPlane.ShowMouseIndicator(_cardTemplate.SightRange[_level] * 2);
                    break;
                case ECardType.Spell:
                    _mouseOnPlane.ShowMouseIndicator(_cardTemplate.SpellRadius[_level] * 2);
                    break;
            }
        }

        private void HideMouseIndicator()
        {
            _mouseOnPlane.HideMouseIndicator();
        }

        /// <summary>
        /// Does nothing until a card is bound. Cooldown changes only on transitions: it starts when
        /// CanUseCard turns false and finishes when it turns true again. The bar then shows water
        /// progress, and any pending simulated drag advances.
        /// </summary>
        public void Tick(double time, float deltaTime)
        {
            if (_cardTemplate == null)
            {
                return;
            }
            _elapsedTimeSinceCast += deltaTime;
            var canUseCard = CanUseCard();
            if (IsOnCooldown)
            {
                if (canUseCard)
                {
                    FinishCooldown();
                }
            }
            else if (!canUseCard)
            {
                StartCooldown();
            }
            var progress = CalculateResourcesProgress();
            _cooldownWidget.SetProgress(progress);

            HandleSimulatedDrag();
        }

        /// <summary>
        /// While waiting, a left mouse-down starts the simulated drag. While simulating, mouse-up
        /// ends it; otherwise the current mouse position is forwarded as a drag event each frame.
        /// </summary>
        private void HandleSimulatedDrag()
        {
            if (_isWaitingClick)
            {
                if (UnityEngine.Input.GetMouseButtonDown(0))
                {
                    OnClickDown(UnityEngine.Input.mousePosition);
                }
            }
            else if (_isSimulatingDrag)
            {
                if (UnityEngine.Input.GetMouseButtonUp(0))
                {
                    OnClickReleased(UnityEngine.Input.mousePosition);
                }
                else
                {
                    var dragEvent = new PointerEventData(EventSystem.current);
                    dragEvent.position = UnityEngine.Input.mousePosition;
                    _draggableWidget.OnDrag(dragEvent);
                }
            }
        }

        /// <summary>
        /// Computes water × (WaterCost / totalCost) / totalCost. With FuelCost 0 this reduces to
        /// water / WaterCost, so water equal to the cost gives exactly 1. The result is not clamped
        /// here.
        /// </summary>
        private float CalculateResourcesProgress()
        {
            var water = _battleController.Resources.Water.CurrentAmount;
            var waterCost = _cardTemplate.WaterCost;
            var totalCost = _cardTemplate.WaterCost + _cardTemplate.FuelCost;
            var pct = waterCost / totalCost;
            var totalProgress = water * pct;
            var progressUntilCost = totalProgress / totalCost;
            return progressUntilCost;
        }

        /// <summary>
        /// Acts only after Initialize. It disposes the drag and distance helpers and clears both
        /// flags, so Initialize can wire everything up again.
        /// </summary>
        public void Dispose()
        {
            if (!IsInitialized)
            {
                return;
            }
            _draggableWidget.Dispose();
            _transformWidgetByDistance.Dispose();
            IsOnCooldown = false;
            IsInitialized = false;
        }
    }
}
